/*
 * Runs timed gameplay effects as coroutines on a single component that the Instance property
 * attaches to the main camera on first use. Each public method starts a coroutine that usually
 * waits one frame and then spreads its work over later frames. The effects are clearing or
 * poisoning mushrooms around a grid cell, mushroom waves and random spawns, explosion rings,
 * delayed bug and centipede releases, grenade damage and larva swarms. Two lists persist across
 * calls: a centipede release queue drained in order by one coroutine, and a capped
 * first-in-first-out list of death explosions played one per frame.
 */
using UnityEngine ;
using System.Collections ;
using System;
using System.Collections.Generic;

public class GenericEffectRoutines : MonoBehaviour
{
	/// <summary>
	/// Lazily created instance, assigned only inside the Instance getter.
	/// </summary>
	private static GenericEffectRoutines ger = null ;
	private bool inEnableCentipedeWithDelayRoutine = false ;
	private static GameObject mExplosionEffect_LM = null;
	private static GameObject mArrowExplosionEffect_LM = null;
	private static GameObject mShadowMapRect_GameObject = null;
	private List<CentipedeDelayPair> centipedeList = new List<CentipedeDelayPair>() ;
	private float timeReference ;
    /// <summary>
    /// Parent objects hidden by grenades, kept so resetObjectDestroyed can reactivate them later.
    /// </summary>
    private static List<GameObject> mObjectDestroyed = new List<GameObject>();
    /// <summary>
    /// Cap on pending death explosions: 1 when CommonData.OptimizeEnemies is set, otherwise 10. It
    /// is read once, when the type is initialized.
    /// </summary>
    public static int explosionQueueSize = CommonData.OptimizeEnemies ? 1 : 10;
    private struct CentipedeDelayPair
    {
        public float delay;
        public GameObject centipede;
    }
    /// <summary>
    /// Adds the component to the main camera's object the first time. On every access it also
    /// reloads whichever of the three shared resources is still null, so a scene without
    /// shadowmaprect repeats that lookup each time.
    /// </summary>
    public static GenericEffectRoutines Instance{
		get{
			if(ger == (GenericEffectRoutines)null) {
				ger = (GenericEffectRoutines)Camera.mainCamera.gameObject.AddComponent(typeof(GenericEffectRoutines)) ;
			}
			
			//Make sure we have loaded Resource files properly.			
			if( (GameObject)null==mExplosionEffect_LM ) {
				mExplosionEffect_LM = Resources.Load("Prefabs/ExplosionEffect_LM") as GameObject;
			}
			if( (GameObject)null==mArrowExplosionEffect_LM ) {
				mArrowExplosionEffect_LM = Resources.Load("Prefabs/ArrowExplosionEFF_LM") as GameObject;
			}
			if( (GameObject)null==mShadowMapRect_GameObject ) {
				mShadowMapRect_GameObject = GameObject.Find("shadowmaprect");
			}
			return ger ;
		}
	}
	
	public void killMushroomsMosquito(int x, int y)
	{
		StartCoroutine(killMushroomsMosquitoRoutine(x,y)) ;
	}

    public void slowDownGamePlayEntities(float speedScale, float time)
    {
        StartCoroutine(SlowDownGamePlayEntitiesRoutine(speedScale, time));
    }

    /// <summary>
    /// Sets the global speed factor, polls each frame until time seconds have passed, then restores
    /// 1. If calls overlap, the first one to finish restores 1 while the later ones are still
    /// waiting.
    /// </summary>
    private IEnumerator SlowDownGamePlayEntitiesRoutine(float speedScale, float time)
    {
        yield return null;
        GameLogic.SpeedScaleFactor = speedScale;
        float startTime = Time.time;
        bool bLoopExit = true;
        while(bLoopExit)
        {
            if (Time.time - startTime < time)
            {
                yield return null;
            }
            else
            {
                bLoopExit = false;
            }
        }
        GameLogic.SpeedScaleFactor = 1f;
    }
	
	private IEnumerator killPlayerFieldMushroomsRoutine()
	{
		
		yield return null ;
		bool flag = true ;
		// Scans rows MoveControl.lowerBound through 21 and columns 4 to 27. The flag toggles on
		// each kill, so the routine yields after every second mushroom.
		for(int j = MoveControl.lowerBound; j<22; j++) {
			for(int i = 4;i<=27;i++) {
				if(Environment.hasMushroom(i,j)) {
					MushroomBehavior.killMushroom(Environment.getBlock(i,j).mushroom[0], true) ;
					flag = !flag ;
					if(flag) yield return null ;
				}
			}
		}
	}
	
	private IEnumerator killMushroomsMosquitoRoutine(int x, int y)
	{
		yield return null ;
		
		
		bool flag = true ;
		for(int i = x -4 ; i<=x+4;i++) {
			for(int j = y-3;j<=y+3;j++) {
				// Keeps the full 7 by 7 block from x-3 to x+3, plus the outer columns x-4 and x+4
				// only on rows y-1 to y+1. For example, (x+4, y+2) is skipped but (x+4, y+1) is
				// cleared.
				if( Mathf.Abs(x-i) > 3 && Math.Abs(y-j)>1 ) continue ;
				if(Environment.hasMushroom(i,j)) {
					MushroomBehavior.killMushroom(Environment.getBlock(i,j).mushroom[0], true) ;
					flag = !flag ;
					if(flag) yield return null ;
				}
			}
		}
	}
	
	public void inchWormPoisonMushrooms(int x, int y, float timeDelay)
	{
		StartCoroutine(inchWormPoisonMushroomsRoutine(x, y, timeDelay)) ;
	}
	
	private IEnumerator inchWormPoisonMushroomsRoutine(int x, int y, float timeDelay)
	{
		yield return null ;
		float start = Time.time ;
		while( (Time.time - start) < timeDelay) yield return null ;
		
		int len = 2 ;
		// Labels the 5 by 5 square centred on (x, y) one cell per frame, so the poison spreads
		// over 25 frames after the initial delay.
		for(int i=x-len;i<=x+len; i++) {
			for(int j=y-len;j<=y+len;j++) {				
				if(!Environment.hasPoisonedMushroom(i,j)) Environment.labelPoisonedMushroom(i, j) ;
				yield return null ;
			}
		}
	}
	
	public void spawMushroomWave(float _percentage)
	{
		StartCoroutine(spawnMushroomWaveRoutine(_percentage)) ;
	}
	
	private IEnumerator spawnMushroomWaveRoutine(float _percentage)
	{
		yield return null ;		
		// The spawn chance comes from the current environment's fMushroomGrowthPercentage.
		float percentage = LevelMetaData.getEnvironment (GameLogic.CurrentLevel, GameLogic.CurrentEnvironment).fMushroomGrowthPercentage;	    

        for (int j = 8; j <= 50; j++)
		{
			for (int i = CommonData.MOST_LEFT_COLUMN_ON_SCREEN; i <= CommonData.MOST_RIGHT_COLUMN_ON_SCREEN; i++)
			{
				// Only empty cells whose block has a nonzero position and is not solid rock can
				// receive a mushroom.
				if ( !Environment.hasMushroom(i, j) && Environment.getBlock(i,j).pos != Vector3.zero &&
					Environment.getBlockTileType(i,j) != E_TILE_TYPE.TILE_SOLID_ROCK )
				{
					float perc = UnityEngine.Random.Range(0, 1.0f) ;
					float addUpProb = 0f ;
					// Rows 30 and up get a small bonus. With a growth percentage of 0.05, row 45
					// spawns when the roll is below 0.07, row 35 below 0.06, and rows 8 to 29
					// below 0.05.
					if(j>=40) {
						addUpProb = 0.02f ;
					} else if (j<40 && j>=30) {
						addUpProb = 0.01f ;
					}
					
					if(perc < percentage+addUpProb) {
						// Each spawn waits 0.05 s first, so a wave of 20 mushrooms takes at least
						// a second.
						yield return new WaitForSeconds(0.05f) ;
						
						GameObject mushroom = MushroomBehavior.dropMushroom(i, j, CommonData.GetQuaternionRotationFacingTowardsCamera()) ;
						yield return null ;
						
						// In environments whose name contains UNDERGROUND, roughly one dropped
						// mushroom in four gets a glowing_ name prefix and is made to glow.
						if(null!= mushroom && LevelMetaData.getEnvironment (GameLogic.CurrentLevel, GameLogic.CurrentEnvironment).environmentName.ToUpper().Contains("UNDERGROUND")) {
							perc = UnityEngine.Random.Range(0, 1.0f) ;
							if(perc< 0.25f) {
								yield return null ;
								mushroom.name = "glowing_"+mushroom.name; ;
								mushroom.GetComponent<MushroomBehavior>().becomeGlowing(true) ;
							}
						}
					}
				}
			}
		}
	}

	public void createExplosion(Vector3 pos, Vector3 right, Vector3 up, float radius, GameObject prefab)
	{
		StartCoroutine(createExplosionRoutine(pos, right, up, radius, prefab)) ;		
	}
	
	private IEnumerator createExplosionRoutine(Vector3 pos, Vector3 right, Vector3 up, float radius, GameObject prefab)
	{
		yield return null ;
		// The ring count is the radius in grid blocks, truncated. Rings sit at 1, 4, 7 and so on
		// blocks out, with four prefabs per ring at 20, 110, 200 and 290 degrees around world up,
		// placed one per frame. A radius of 10 blocks gives 16 instances over 16 frames, and below
		// one block only the central effect spawns.
		int numOfTiles = (int)(radius/Environment.gridBlkSize) ;
		yield return null ;
		// The central effect plays only when its prefab loaded and the shadowmaprect object was
		// found.
		if((bool)mExplosionEffect_LM && (bool)mShadowMapRect_GameObject) {
			GameObject.Instantiate(mExplosionEffect_LM, pos, Quaternion.identity) ;
		}
		
		for(int i=1;i<=numOfTiles;i+=3) {
			float size = Environment.gridBlkSize*i ;
			for(int j=20; j<360; j+= 90) {
				Vector3 vExplodePos =pos + (j==0 ? right*size : Quaternion.AngleAxis(j, Vector3.up)*right*size) ;
				// Each ring instance is lifted by half the up vector.
				vExplodePos = vExplodePos + up*0.5f ;
				GameObject.Instantiate(prefab, vExplodePos, Quaternion.identity) ;
				yield return null ;
			}
		}
		yield return null ;
	}

	public void CreateAreaOfEffect_Burning(Vector3 aPosition, Vector3 aRightVector, Vector3 aUpVector, float aRadius, GameObject aEffectPrefab)
	{
		StartCoroutine(CreateCoRoutineFor_AreaOfEffectBurning(aPosition, aRightVector, aUpVector, aRadius, aEffectPrefab));		
	}
	
	/// <summary>
	/// Uses the same ring layout and per-frame timing as createExplosionRoutine, but with the given
	/// effect prefab.
	/// </summary>
	private IEnumerator CreateCoRoutineFor_AreaOfEffectBurning(Vector3 aPosition, Vector3 aRightVector, Vector3 aUpVector, float aRadius, GameObject aSpecialEffectPrefab)
	{
		yield return null ;
		int aNumOfTiles = (int)(aRadius/Environment.gridBlkSize) ;
		yield return null ;
		if( (bool)mExplosionEffect_LM && (bool)mShadowMapRect_GameObject) {
			GameObject.Instantiate(mExplosionEffect_LM, aPosition, Quaternion.identity) ;
		}

		for(int i = 1; i <= aNumOfTiles; i += 3) 
		{
			float aSize = Environment.gridBlkSize * i ;
			for(int j = 20; j < 360; j += 90) 
			{
				Vector3 aExplodePosition = aPosition + (j == 0 ? aRightVector * aSize : Quaternion.AngleAxis(j, Vector3.up) * aRightVector * aSize) ;
				aExplodePosition = aExplodePosition + aUpVector * 0.5f ;
				GameObject.Instantiate(aSpecialEffectPrefab, aExplodePosition, Quaternion.identity) ;
				yield return null ;
			}
		}
		yield return null ;
	}
	
	public void spawnInsectsWithDelay(GameObject prefab, E_BUG_TYPE type, int n,
	    float betweenSpawnDelay, float initialDelay)
	{
		StartCoroutine(spawnInsectsWithDelayRoutine(prefab,type,n,betweenSpawnDelay,initialDelay)) ;
	}
	
	private IEnumerator spawnInsectsWithDelayRoutine(GameObject prefab, E_BUG_TYPE type, int n,
		float betweenSpawnDelay, float initialDelay)
	{
		// Waits initialDelay, then spawns n insects and waits betweenSpawnDelay after each one,
		// including the last. An n of zero or less spawns none.
		yield return new WaitForSeconds(initialDelay) ;
		for(int i=0;i<n;i++) {
            GameLogic.InternalInstantiate(prefab, type);
            yield return new WaitForSeconds(betweenSpawnDelay);
		}		
	}
	

	/// <summary>
	/// Queues the centipede head in call order and starts the release routine unless the flag shows
	/// it is already running.
	/// </summary>
	public void enableCentipedeWithDelay(GameObject centHead, float initialDelay)
	{
		CentipedeDelayPair newPair = new CentipedeDelayPair() ;
		newPair.delay = initialDelay ;
		newPair.centipede = centHead ;
		centipedeList.Add(newPair) ;
		if(!inEnableCentipedeWithDelayRoutine) StartCoroutine(enableCentipedeWithDelayRoutine());
	}
	
	/// <summary>
	/// Destroys every queued centipede that has not yet been released and empties the queue.
	/// </summary>
	public void stopScheduledCentipedes()
	{
		StopCoroutine("enableCentipedeWithDelayRoutine") ;
		inEnableCentipedeWithDelayRoutine = false ;
		foreach(CentipedeDelayPair pair in centipedeList )
		{
			MoveControl.DestroyCentipedeSequenceObject(pair.centipede);
		}		
		centipedeList.Clear();
	}
	
	/// <summary>
	/// Delays are measured from when this routine starts, not from each enqueue, and only the front
	/// entry is checked, so releases follow queue order. Due entries are released in the same frame
	/// without yielding: with delays 3 and 1 queued together, both enable once 3 seconds pass.
	/// Otherwise the routine rechecks every half second, so a release can lag by up to 0.5 s.
	/// </summary>
	private IEnumerator enableCentipedeWithDelayRoutine()
	{
		yield return null;
		if( centipedeList.Count > 0) {

			timeReference = Time.time ;
			inEnableCentipedeWithDelayRoutine = true ;
			while( centipedeList.Count>0 ) 
			{
				float delay = centipedeList[0].delay;
				if((Time.time - timeReference) > delay) 
				{
					CentipedeDelayPair cdp = centipedeList[0] ;
					centipedeList.RemoveAt(0) ;
					cdp.centipede.GetComponent<CreateCentipede>().enableCentipedes() ;
				}else {
					yield return new WaitForSeconds(0.5f) ;
				}
			}
		}
		inEnableCentipedeWithDelayRoutine = false ;
	}
		
	public void killGrenadeBombObjects(Vector3 pos, float radius, GameObject prefab) 
	{
		StartCoroutine(killGrenadeBombObjectsRoutine(pos, radius, prefab)) ;
	}

    /// <summary>
    /// Reactivates every recorded object that still exists and leaves the list intact.
    /// clearObjectDestroyed reactivates them and then forgets them.
    /// </summary>
    public static void resetObjectDestroyed()
    {
        foreach (GameObject go in mObjectDestroyed)
        {
            if (go != null)
            {
                go.SetActiveRecursively(true);
            }
        }
    }

    public static void clearObjectDestroyed()
    {
        resetObjectDestroyed();
        mObjectDestroyed.Clear();
    }

    private IEnumerator killGrenadeBombObjectsRoutine(Vector3 pos, float radius, GameObject prefab) 
	{
		yield return null ;
		
		// Collects the colliders once. Objects destroyed while the routine spans several frames
		// compare equal to null and are skipped.
		Collider[] cols = Physics.OverlapSphere(pos, radius) ;
		yield return null;
		int count = 0 ;
		foreach( Collider col in cols) {
			if(col==null) continue ;
            if (((Collider)col).tag == CommonData.ENTITY_TAGS[2])
            { // TAG MUSHROOM
                Vector3 apos = (col).gameObject.transform.position;
                // Mushrooms score a fixed 21. Bugs score their own E_BUG_TYPE value, and centipede
                // segments score the head type or the body type.
                GameLogic.sGnomeController.AddScoreToPlayer(21, apos);
                MushroomBehavior.killMushroom((col).gameObject, false);
                GameObject.Instantiate(prefab, apos, Quaternion.identity);
            }
			else if( ((Collider)col).tag==CommonData.ENTITY_TAGS[0]) { // TAG BUG
				Vector3 apos = ((Collider)col).gameObject.transform.position;

				BugsBehavior bb = ((Collider)col).gameObject.GetComponent<BugsBehavior>();
                if (null != bb)
                {
                    E_BUG_TYPE bt = bb.BugType;
					GameLogic.sGnomeController.AddScoreToPlayer((int) bt, apos);
                }

				BugsBehavior.killBug(((Collider)col).gameObject, false) ;
				GameObject.Instantiate(prefab, apos, Quaternion.identity) ;
			}
            else if (((Collider)col).tag == CommonData.ENTITY_TAGS[7])
            { // TAG ARROW
                // Only arrow-tagged colliders whose parent carries ENTITY_TAGS[9] are affected.
                // The parent is deactivated rather than destroyed and is recorded, and the
                // destructible block at its grid cell is removed.
                if (((Collider)col).gameObject.transform.parent != null &&
                    ((Collider)col).gameObject.transform.parent.gameObject.tag == CommonData.ENTITY_TAGS[9])
                {
                    Vector3 apos = ((Collider)col).gameObject.transform.position;

                    ((Collider)col).gameObject.transform.parent.gameObject.SetActiveRecursively(false);
                    mObjectDestroyed.Add(((Collider)col).gameObject.transform.parent.gameObject);

                    Vector2Int aGridPosition = BehaviorStructs.pointToIndexInt(apos);

                    Environment.removeDestructableBlocks(aGridPosition.x, aGridPosition.y);

                    GameObject.Instantiate(prefab, apos, Quaternion.identity);
                }
			}
			else if (((Collider)col).tag==CommonData.ENTITY_TAGS[4]) { //TAG CENTIPEDE

				Vector3 apos = ((Collider)col).gameObject.transform.position;

				MoveControl aMoveController = ((Collider)col).gameObject.GetComponent<MoveControl>();
				if (aMoveController != null)
				{
					if (aMoveController.isHead())
					{
						GameLogic.sGnomeController.AddScoreToPlayer((int)E_BUG_TYPE.BUG_CENTIPEDE_HEAD, apos);
					}
					else if (aMoveController.isBody())
					{
						GameLogic.sGnomeController.AddScoreToPlayer((int)E_BUG_TYPE.BUG_CENTIPEDE, apos);
					}
					else if (aMoveController.isTail())
					{
						GameLogic.sGnomeController.AddScoreToPlayer((int)E_BUG_TYPE.BUG_CENTIPEDE, apos);
					}
				}
                
				MoveControl.killCentipedeSegment(((Collider)col).gameObject, false) ;
				GameObject.Instantiate(prefab, apos, Quaternion.identity) ;
			} else if ( ((Collider)col).tag==CommonData.ENTITY_TAGS[7]) {
				Vector3 apos = ((Collider)col).gameObject.transform.position;
				
				if( col.name == "collision_stalagmite_box_02" ) {
					GameObject.Destroy(GameObject.Find("prop_stalagmite_03"));
				} else if( col.name == "collision_stalagmite_box_03" ) {
					GameObject.Destroy(GameObject.Find("prop_stalagmite_04"));
				} else if( col.name == "collision_stalagmite_box_04" ) {
					GameObject.Destroy(GameObject.Find("prop_stalagmite_01"));
				} else if( col.name == "collision_stalagmite_box_05" ) {
					GameObject.Destroy(GameObject.Find("prop_stalagmite_02"));
				} else if( col.name == "collision_bones_box_02" ) {
					GameObject.Destroy(GameObject.Find("prop_spine_a_01"));
				} else if( col.name == "collision_bones_box_03" ) {
					GameObject.Destroy(GameObject.Find("prop_spine_b_01"));
				}
				
				GameObject.Destroy(col.gameObject) ;
				GameObject.Instantiate(prefab, apos, Quaternion.identity) ;
			}
			
			// Yields after every 22 colliders to spread the work over frames.
			if(count++ > 20) {
				yield return null ;
				count = 0 ;
			}
		}
		
		// Gameplay entities resume only after every collider has been handled.
		GameLogic.resumeGamePlayEntities() ;
	}
	
	//######################## ENEMIES DYING EXPLOSION APPROACH
    //based on fifo , keeping the number of explosions in queue not exceeding explosionQueueSize ;
	private struct ExplosionPair {
        public Vector3 pos;
        public GameObject prefab;
    }
	
	List<ExplosionPair> explosionPairs = new List<ExplosionPair>() ;

	private bool DyingExplosionCoroutineRunning = false;
	private Vector3 normalizedCameraDir;
	
	/// <summary>
	/// Drops the oldest entry when the queue is full. With a cap of 10, twelve calls in one frame
	/// leave only the last ten, and with the cap of 1 only the newest explosion plays.
	/// </summary>
	public void enqueueExplosion(Vector3 position, GameObject prefab) {
        if (explosionPairs.Count >= explosionQueueSize)
        {
            explosionPairs.RemoveAt(0);
        }
		ExplosionPair newPair = new ExplosionPair() ;
		newPair.pos = position ;
		newPair.prefab = prefab;
		explosionPairs.Add(newPair) ;
		if(!DyingExplosionCoroutineRunning) {
			StartCoroutine(enemiesDyingExplosionCoroutine()) ;
		}
	}
	
	/// <summary>
	/// Points from grid cell (15, 50) toward the camera. Until this runs, the direction is zero and
	/// explosions spawn exactly at the queued position.
	/// </summary>
	public void initExplosions() {
		normalizedCameraDir = (Camera.mainCamera.transform.position-BehaviorStructs.getGridPoint(15, 50)).normalized ;
	}
	
	private void createExplosion(int n) {
		for(int i=0;i<n;i++) {
			if(explosionPairs.Count<=0) return ;
			ExplosionPair tempPair = explosionPairs[0] ;
			explosionPairs.RemoveAt(0) ;
			// Nudges each effect half a unit toward the camera.
			tempPair.pos += normalizedCameraDir*0.5f ;
			GameObject.Instantiate(tempPair.prefab, tempPair.pos, Quaternion.identity) ;
			if( (bool)mShadowMapRect_GameObject && (bool)mArrowExplosionEffect_LM ) {
				GameObject.Instantiate(mArrowExplosionEffect_LM, tempPair.pos, Quaternion.identity);
			}
		}
	}
	
	/// <summary>
	/// Plays one queued explosion per frame until the queue is empty. enqueueExplosion starts it
	/// again once the flag is clear.
	/// </summary>
	private IEnumerator enemiesDyingExplosionCoroutine() {
		yield return null ;
		DyingExplosionCoroutineRunning = true ;
        while (explosionPairs.Count > 0)
        {
            createExplosion(1);
            yield return null;
        }
		DyingExplosionCoroutineRunning = false ;
	}
	//###################### END OF ENEMIES DYING EXPLOSION APPROACH
	
	public void SpawnRandomMushroom(){
        StartCoroutine(SpawnRandomMushroomCoroutine());
	}
	
	private IEnumerator SpawnRandomMushroomCoroutine()
	{
		yield return null;
        // Non-air levels try up to 6 random cells, one per frame, and stop at the first mushroom.
        // Air levels try up to 21 cells and stop after 10 mushrooms.
        int mx = 0, my = 0, precaution = 0;
        int maxTrial = 5;
        if (GameLogic.IsAirLevel)
        {
            maxTrial = 20;
        }
        int spawnedMushrooms = 0;
        while (true)
        {
			yield return null ;
            
            if(precaution++ > maxTrial) break ;
            // Integer Random.Range excludes its upper bound, so the rightmost column is never
            // picked. Rows come from 33 to 49, or from MOST_LEFT_COLUMN_ON_SCREEN to 32, with
            // equal chance.
            mx = UnityEngine.Random.Range(CommonData.MOST_LEFT_COLUMN_ON_SCREEN, CommonData.MOST_RIGHT_COLUMN_ON_SCREEN);
			
			if( UnityEngine.Random.Range(0f,1f) < 0.5) {
				my = UnityEngine.Random.Range(33, 50);
			} else {
				my = UnityEngine.Random.Range(CommonData.MOST_LEFT_COLUMN_ON_SCREEN, 33);
			}
			
            if (!Environment.hasMushroom(mx, my) && Environment.getBlock(mx, my).pos != Vector3.zero &&
					Environment.getBlockTileType(mx, my) != E_TILE_TYPE.TILE_SOLID_ROCK)
            {
                GameObject m = MushroomBehavior.dropMushroom(mx, my, CommonData.GetQuaternionRotationFacingTowardsCamera());
                // On non-air levels the new mushroom is poisoned with probability maxPoisoningBugs
                // times 0.05, for example 0.2 when that value is 4.
                if (!GameLogic.IsAirLevel && UnityEngine.Random.Range(0f, 1f) < (MushroomBehavior.maxPoisoningBugs * 0.05))
                {
                    Environment.labelPoisonedMushroom(mx, my, m);
                }
                spawnedMushrooms++;

                if (GameLogic.IsAirLevel)
                {
                    if(spawnedMushrooms >= 10) break;
                }
                else
                {
                    break;
                }
            }
        }
	}
	
	public void spawnLarvaSwarm(int x, int y) {
		StartCoroutine(SpawnLarvasCoroutine(x,y)) ;
	}
	
	/// <summary>
	/// Fills the 3 by 3 cells around the egg, one cell per frame, and skips cells that count as
	/// holes. Larva type follows the offset from the egg: LS at (-1,-1), (-1,+1) and the egg cell;
	/// RS at (+1,-1), (+1,+1) and (0,+1); DS at (0,-1); GS at (-1,0) and (+1,0).
	/// </summary>
	private static IEnumerator SpawnLarvasCoroutine(int bX, int bY) 
	{
		yield return null;
		Vector2Int idx = new Vector2Int();
		idx.x = bX;
		idx.y = bY;
		for (int i = idx.x - 1; i <= idx.x + 1; i++)
		{
			for (int j = idx.y - 1; j <= idx.y + 1; j++)
			{
				if (!BehaviorStructs.isHoleIgnoreMushrooms(i, j, BehaviorStructs.MoveDir.NONE))
				{
                    GameObject larva = GameLogic.InternalInstantiate(GameLogic.sGameLogic.BotflyLarva, E_BUG_TYPE.BUG_BOTFLY_LARVA);
					larva.transform.position = BehaviorStructs.getGridPoint(i, j);
					BotFlyLarva bfl = larva.GetComponent<BotFlyLarva>();
					bfl.initialPosition (i, j);
					bfl.eggX = idx.x;
					bfl.eggY = idx.y;

					if ((i == idx.x - 1 && (j == idx.y - 1 || j == idx.y + 1)) || (i == idx.x && j == idx.y))
						bfl.type = BotFlyLarva.Type.LS;
					else if ((i == idx.x + 1 && (j == idx.y - 1 || j == idx.y + 1)) || (i == idx.x && j == idx.y + 1))
						bfl.type = BotFlyLarva.Type.RS;
					else if (i == idx.x && j == idx.y - 1)
						bfl.type = BotFlyLarva.Type.DS;
					else
						bfl.type = BotFlyLarva.Type.GS;
				}
				yield return null;
			}
		}
	}

}

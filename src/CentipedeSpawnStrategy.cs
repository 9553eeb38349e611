/*
 * Runs centipede waves from the environment's three spawn points. At wave start initCentStrategy
 * builds up to three centipedes, each its own group whose segment count sits in groupindexes, and
 * OnWaveStarted enables them after cumulative delays while summing their segments into
 * numberofCentipedes. OnCentipedeDie lowers that total per dead segment, and updateStrategy raises
 * EndWave once it reaches zero and, after OnCentipedeHitBottom, spawns extra three-segment heads
 * every 20 seconds. The timer, flags and counters are static and shared, and
 * resetStrategyForGameStart works through the last constructed instance.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


/// <summary>
/// The CentipedeSpawnStrategy class spawns centipedes according to the spawn points of the environment.
/// 
/// When a wave starts, the centipedes of the wave are enabled one after
/// another with the delays of the spawn points.
/// 
/// For each interval, the object will call updateStrategy(), which will
/// determine whether the player has killed all the current centipedes.
/// If all of them are dead and the wave is not switching, it's safe to invoke
/// end of wave event.
/// 
/// After a centipede has hit the bottom, extra heads are spawned periodically.
/// </summary>
public class CentipedeSpawnStrategy : BaseStrategy
{
    /// <summary>
    /// First group id, and also the kill total that unlocks each centipede achievement.
    /// </summary>
    private const int kGroupCountStart = 100;
	private static bool extraHeadSpawningStarted = false;
	
	private static CentipedeSpawnStrategy _instance = null;
	private List<SpawnInfo> wavedCentipedes = new List<SpawnInfo>();	// time from last centipede to this centipede.
	private int remainingWaves = 1;
    /// <summary>
    /// Live segments of the current wave plus extra heads; zero or below lets updateStrategy end
    /// the wave.
    /// </summary>
    public static int numberofCentipedes=0;
	private int iGroupCount;
	private class groupInfo
	{
		public int inumbers;
		public groupInfo(int _number)
		{
			inumbers = _number;
		}
	}
	private struct SpawnInfo
	{
		public GameObject centipedeObj;
		public int wave;
		public float time;
	}
    private List<int> diedCentsIds = new List<int>();
	/// <summary>
	/// Maps group id to a groupInfo whose count drops per dead segment; the group counts as killed
	/// when it reaches zero.
	/// </summary>
	private Hashtable groupindexes;
	private static int initialExtraHeads;
	private bool inTriggerEndOfWaveWithDelayRoutine;
	/// <summary>
	/// Time the zero count was first seen; -1 means not yet.
	/// </summary>
	private float delayForEndWave = -1;

	public event CentipedeEventHandler EndWave;

	public CentipedeSpawnStrategy(InsectSpawningStatistics spawningData)
	{
		iGroupCount = kGroupCountStart;
		groupindexes = new Hashtable();
		BugType = E_BUG_TYPE.BUG_CENTIPEDE;
		originStatistics = spawningData;
		// Only the latest instance is reachable from resetStrategyForGameStart, so one must be
		// constructed before that is called.
		_instance = this;
	}

	public override GameObject GetBugPrefab() { return Camera.mainCamera.GetComponent<GameLogic>().CentipedePrefab; }
	
	/// <summary>
	/// When a timed extra head is due; -1 means no timer, and a value 20 s in the past fires on the
	/// next update.
	/// </summary>
	public static float lastExtraHeadTime = -1;

    public static void OnGnomeComeBackToLife()
    {
        extraHeadSpawningStarted = false;
        lastExtraHeadTime = -1;
    }

    public static void onLevelRestarted()
    {
        GenericEffectRoutines.Instance.stopScheduledCentipedes();
    }

	public void OnWaveStarted(System.Object sender, System.EventArgs e)
	{
        initCentStrategy();
        extraHeadSpawningStarted = false;
        lastExtraHeadTime = -1;
        diedCentsIds.Clear();
        // Speed rises per wave and is capped: base 1, increment 0.5 and multiplier 3 would give 1
        // + 6*0.5 = 4 in wave 6, cut to 3.
        CreateCentipede.centipedeSpeed = CreateCentipede.centipedeSpeedConts + GameLogic.sGameLogic.CurrentWave_ID * CreateCentipede.centipedeSpeedIncrement;
        CreateCentipede.centipedeSpeed = Mathf.Min(CreateCentipede.centipedeSpeed, CreateCentipede.centipedeSpeedConts * CommonData.CENTIPEDE_MAX_SPEED_MULTIPLIER);
		float totalTime = 0;
		int numberOfWaves = LevelMetaData.getEnvironment( GameLogic.CurrentLevel, GameLogic.CurrentEnvironment ).iNumberOfWaves;
		if(wavedCentipedes.Count > 0)
		{
			numberofCentipedes = 0;
			// Always reads index 0, so a front entry whose wave differs from GameLogic.CurrentWave
			// stays queued and uses up one of the three passes.
			for(int i = 0; i < 3 && wavedCentipedes.Count > 0; i++) // 3 HEADS!!!!!
			{
                DebugLogger.DEBUG_INFO("Go to next wave");
				SpawnInfo centipedeInfo = wavedCentipedes[0];
				if(centipedeInfo.wave != GameLogic.CurrentWave)
				{
					continue;
				}
				wavedCentipedes.Remove(centipedeInfo);
				GameObject centipedeObj = centipedeInfo.centipedeObj;
				// Delays add up: spawn-point delays of 0, 2000 and 3000 ms enable the centipedes
				// at 0, 2 and 5 s.
				totalTime += centipedeInfo.time;
				GenericEffectRoutines.Instance.enableCentipedeWithDelay(centipedeObj, totalTime / 1000f);
				CreateCentipede cent = centipedeObj.GetComponent<CreateCentipede>();
				numberofCentipedes += cent.numberOfSegments;
			}
			initialExtraHeads = 0;
		}
	  }
	

	public override void updateStrategy()
	{
        // A pending initial extra head is timed from spawn point 2: a delay of 4000 ms sets the
        // timer 16 s back, so the head fires 4 s later.
        if (lastExtraHeadTime == -1 && initialExtraHeads > 0)
            lastExtraHeadTime = Time.time - 20.0f + LevelMetaData.getEnvironment(GameLogic.CurrentLevel, GameLogic.CurrentEnvironment).centipedeSpawnPoint[2].iDelayInMilliseconds / 1000.0f;
		if(numberofCentipedes <= 0 && !Camera.mainCamera.GetComponent<GameLogic>().isSwitchingWave())
		{
			if( EndWave != null )
			{
                extraHeadSpawningStarted = false;
                lastExtraHeadTime = -1;
                // Two-step end: the first zero sighting only records the time, and EndWave fires,
                // passing remainingWaves, on an update more than 0.1 s later; clearing the head
                // timer above keeps the block below from spawning heads.
                if (delayForEndWave > 0)
                {
                    if(Time.time - delayForEndWave > 0.1f)
                    {
                        EndWave(this, new BugEventArgs(remainingWaves));
                        delayForEndWave = -1;
                    }
                }
                else
                {
                    delayForEndWave = Time.time;
                }
			}
            DebugLogger.DEBUG_INFO("Go to next wave: " + wavedCentipedes.Count);
		}

        if (lastExtraHeadTime != -1 && Time.time - lastExtraHeadTime >= 20.0f)
        {
            spawnExtraHead();
            // A head spawned before hit-bottom spawning started clears the timer; otherwise the
            // next one is due in 20 s.
            if (!extraHeadSpawningStarted)
            {
                lastExtraHeadTime = -1;
            }
            else
            {
                lastExtraHeadTime = Time.time;
            }
        }
        else if (lastExtraHeadTime == -1 && extraHeadSpawningStarted)
        {
            lastExtraHeadTime = Time.time;
        }
    }
	
	private IEnumerator triggerEndOfWaveWithDelayRoutine(float delay)
	{
		inTriggerEndOfWaveWithDelayRoutine = true;
		yield return new WaitForSeconds(delay);
		EndWave(this, new BugEventArgs(wavedCentipedes.Count));
		inTriggerEndOfWaveWithDelayRoutine = false;
	}
	
	
	public void DestroyPreInstantiatedCentipedes()
	{
		foreach( SpawnInfo centipede in wavedCentipedes )
		{
			MoveControl.DestroyCentipedeSequenceObject( centipede.centipedeObj );
		}
	}

	public void initCentStrategy()
	{
		DebugLogger.DEBUG_INFO(E_DEBUG_LEVEL.E_DEBUG_INFO, "Centipede strategy initial...");
		numberofCentipedes = 0;
        diedCentsIds.Clear();
		GameLogic gameLogic = Camera.mainCamera.GetComponent<GameLogic>();
		
		int numberOfWaves = LevelMetaData.getEnvironment( GameLogic.CurrentLevel, GameLogic.CurrentEnvironment ).iNumberOfWaves;
		// The wave id wraps around the environment's wave count: with 5 waves, ids 2 and 7 both
		// give effect 2 and remainingWaves 2.
		int effectWaveId = gameLogic.CurrentWave_ID % numberOfWaves;
		remainingWaves = numberOfWaves - effectWaveId - 1;
		for(int i = 0; i < 3; i ++)
		{
			int centipedeSize = LevelMetaData.getEnvironment( GameLogic.CurrentLevel, GameLogic.CurrentEnvironment ).centipedeSpawnPoint[i].iSegments;
            // Points 0 and 1 are skipped without segments; point 2 is skipped only in an effective
            // first wave, otherwise it gains CurrentWave_ID segments, so 0 segments in wave 3
            // yields a 3-segment centipede.
            if ((i == 2 && effectWaveId == 0 && centipedeSize < 1) || (i != 2 && centipedeSize < 1))
            {
                continue;
            }
            if(i == 2)
                centipedeSize += gameLogic.CurrentWave_ID;
            SpawnInfo centipedeSpawnInfo = new SpawnInfo();
			GameObject centipedeObj = (GameObject)spawnBug(true);
			// Each centipede gets a fresh group id tracking its segments, with OnCentipedeDie
			// wired as its death handler.
			groupindexes[iGroupCount] = new groupInfo(centipedeSize);
			centipedeObj.GetComponent<MoveControl>().groupid = iGroupCount;
			centipedeObj.GetComponent<CreateCentipede>().numberOfSegments = centipedeSize;
            centipedeObj.GetComponent<CreateCentipede>().InitialCentipede(iGroupCount++, new MoveControl.DieEventHandler(OnCentipedeDie));
			centipedeSpawnInfo.centipedeObj = centipedeObj;
			centipedeSpawnInfo.time = LevelMetaData.getEnvironment( GameLogic.CurrentLevel, GameLogic.CurrentEnvironment ).centipedeSpawnPoint[i].iDelayInMilliseconds;
			centipedeSpawnInfo.wave = gameLogic.CurrentWave_ID;
			wavedCentipedes.Add(centipedeSpawnInfo);
		}
	}
    public void OnCentipedeDie(GameObject diedCentipede)
    {
        // Instance ids stop one object from being counted twice; the list is cleared at each wave
        // start.
        if(diedCentsIds.Contains(diedCentipede.GetInstanceID()))
        {
            return;
        }
        diedCentsIds.Add(diedCentipede.GetInstanceID());

        int groupid = diedCentipede.GetComponent<MoveControl>().groupid;
		--((groupInfo)groupindexes[groupid]).inumbers;
        // Whole group dead: the kill counters advance once per group.
        if(((groupInfo)groupindexes[groupid]).inumbers <= 0)
        {
            float totalExperience = 0;
            GameLogic.sGameLogic.GenericUserProfile.iCentipedeKilled++;
            if (GameLogic.sGameLogic.GenericUserProfile.iCentipedeKilled >= kGroupCountStart && !AutoSaveManager.Instance.isAchievementAchieved((int)ACHIEVEMENT_TYPES.ACHIEVEMENT_CENTICHIEVEMENT))
            {
                AchievementManager.unlockAchievement(string.Empty, ACHIEVEMENT_TYPES.ACHIEVEMENT_CENTICHIEVEMENT, totalExperience);
                // Experience passed to each unlock grows by 3.335 after every earlier unlock in
                // the same call, e.g. the first gets 0 and an air unlock after it 3.335.
                totalExperience += 3.335f;
            }

            if (GameLogic.IsAirLevel)
            {
                GameLogic.sGameLogic.GenericUserProfile.iAerialCentipedeKilled++;
                if (GameLogic.sGameLogic.GenericUserProfile.iAerialCentipedeKilled >= kGroupCountStart && !AutoSaveManager.Instance.isAchievementAchieved((int)ACHIEVEMENT_TYPES.ACHIEVEMENT_SKYHUNTER))
                {
                    AchievementManager.unlockAchievement(string.Empty, ACHIEVEMENT_TYPES.ACHIEVEMENT_SKYHUNTER, totalExperience);
                    totalExperience += 3.335f;
                }
            }
            else if (GameLogic.IsUndergroundLevel)
            {
                GameLogic.sGameLogic.GenericUserProfile.iSubterraneanCentipedeKilled++;
                if (GameLogic.sGameLogic.GenericUserProfile.iSubterraneanCentipedeKilled >= kGroupCountStart && !AutoSaveManager.Instance.isAchievementAchieved((int)ACHIEVEMENT_TYPES.ACHIEVEMENT_UNDERMINER))
                {
                    AchievementManager.unlockAchievement(string.Empty, ACHIEVEMENT_TYPES.ACHIEVEMENT_UNDERMINER, totalExperience);
                    totalExperience += 3.335f;
                }
            }
        }
		// Decremented for every distinct dead segment, whatever its group.
		numberofCentipedes--;
		DebugLogger.DEBUG_INFO(E_DEBUG_LEVEL.E_DEBUG_INFO, "CentipedeDied: " + numberofCentipedes);
		
	}
    public void OnCentipedeHitBottom(System.Object sender, System.EventArgs e)
    {
        // Starts hit-bottom spawning once, and only when no initial extra heads are pending; the
        // timer set 20 s back makes the first head spawn on the next update.
        if (!CentipedeSpawnStrategy.extraHeadSpawningStarted && CentipedeSpawnStrategy.initialExtraHeads <= 0)
        {
            CentipedeSpawnStrategy.extraHeadSpawningStarted = true;
            CentipedeSpawnStrategy.lastExtraHeadTime = Time.time - 20.0f;
        }
    }
	
	public static CentipedeSpawnStrategy resetStrategyForGameStart()
	{
		// Removes every object tagged centipede, then the queued ones, and resets the shared
		// extra-head and count state.
		GameObject[] centipedeSections = GameObject.FindGameObjectsWithTag( "centipede" );
		for( int i=0; i<centipedeSections.Length; ++i )
		{
			GameObject.Destroy( centipedeSections[i] );
			centipedeSections[i] = null;
		}
		
		_instance.DestroyPreInstantiatedCentipedes();
		extraHeadSpawningStarted = false;
		numberofCentipedes=0;
		lastExtraHeadTime = -1;
		initialExtraHeads = 0;
		return _instance;
	}
	
	/// <summary>
	/// An extra head is its own group, three segments long, and its group dies with its last segment.
	/// </summary>
	public void spawnExtraHead()
	{
		GameObject centipedeObj = (GameObject)spawnBug(true);
		centipedeObj.GetComponent<MoveControl>().groupid = iGroupCount;
		CreateCentipede cent = centipedeObj.GetComponent<CreateCentipede>();
		cent.numberOfSegments = 3;
		groupindexes[iGroupCount] = new groupInfo(cent.numberOfSegments);
		cent.InitialCentipede(iGroupCount++, new MoveControl.DieEventHandler(OnCentipedeDie));
		cent.enableCentipedes();
		// A pending initial head uses up that allowance; any other head adds its 3 segments, so
		// the wave cannot end while it lives.
		if(initialExtraHeads > 0)
		{
			initialExtraHeads--;
		}
		else
		{
			numberofCentipedes += 3;
		}
	}
}

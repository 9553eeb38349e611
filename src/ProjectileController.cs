/*
 * Moves one projectile across the grid, finds what it hits and resets it to its owner. Start
 * caches the owner's GnomeController and the travel direction, and it sets up the lightmap and
 * particle emitter. Each FixedUpdate waits out a reload timer while holding the projectile at its
 * owner, then steps it along the direction and raycasts ahead. A remembered hit goes to
 * ProcessingCollision, which picks a handler by tag. The handler scores and kills, then either
 * calls initialPosition or sets bShouldBeDestroyed. The speed, fire multiplier and the
 * one-shot-kill, no-mushroom-spawn and spider-web switches are static, so all projectiles share
 * them. ProjectileEffController resets the attached particle object and adds up the distance it
 * has travelled.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ProjectileController : MonoBehaviour {

	public bool isGnomeProjectile = true, isAutomaticFire = true;
	public static float ProjectileSpeedConst = 7.2f;
	/// <summary>
	/// Starts equal to ProjectileSpeedConst (7.2). OnScreenController and StopAndHideProjectile
	/// change it for every projectile at once.
	/// </summary>
	public static float fProjectileSpeed 	 = ProjectileSpeedConst;
	public static float fFireTimeMultiplier = 1.0f;
	private string mCurrentProjectileSound;
	public int mProjectileID = 0;
	public bool		mEnabled = false;
	
	public GameObject mProjectileOwnerObject;
	public Vector3 PositionOffset = new Vector3();
	public Vector3 normalizedProjectileDir = new Vector3();
	public Vector3 normalizedNewProjectileDir = new Vector3();
	private float yHeight = 0.5f;
	public Vector3 viewPos;
	private bool bInitilized = false;
	private bool bNeedPlayaShotSound = true;
	private float fHeight;
	public float fTimeToLoadAndShot = 0.1f;
	private float fVelocityY;
	public GameObject ExplosionPrefab;
	public GameObject Explosion_LM_Prefab;
	public GameObject StarExplosionPrefab;

	
	private float upperBoundary;

	private bool bSomeOneHit = false;
	
	public bool bOneShot = false;
	public bool bShouldBeDestroyed = false;

	public event System.EventHandler PositionNeedReset;
	
	private GnomeController mGnomeController = null;

	public Color sArrowLMColor = Color.white;
	public Color sVolatileLMColor = Color.white;

	public GameObject mVolatileExplosionPrefab;
	public GameObject mVolatileSpecialEffectPrefab;

	private GameObject mProjectileEmitterInstance = null;
	private ProjectileEffController	mVolatileSpecialEffectController = null;
	private ArrowEffController mArrowEffectController = null;
	
	public GameObject mDefaultParticleEffectPrefab;
	public bool bNewDir;
	public Vector3 myOnScreenPosition = new Vector3();

	//Lightmap, I dont know but it globes the projectile
	private GameObject mLightmapObj = null;
	private Material mLightmapMat = null;
	private Transform mProjectileTransformObject = null;

	// one-shot kill mode
	public GameObject ProjectilePrefab;


	/// <summary>
	/// One count shared by all projectiles. Every mushroom kill in mushroomCollided adds one.
	/// </summary>
	public static int mushroomKilled = 0;
	private float fBoxRadius = 0;
	/// <summary>
	/// Filled by addCollidedMushroom.
	/// </summary>
	private ArrayList mushroomsCollided = new ArrayList();
	
	private Transform myTranform = null;
	public GameObject oldObject = null;
	
	private static bool mIsOneShotKillEnabled = false;
	
	private static bool mIsDontSpawnMushroomOnKillEnabled = false;
	public static bool mDontSpawnMushroomOnKillEnabledState	{ 
		
		get { return mIsDontSpawnMushroomOnKillEnabled; }
		set { mIsDontSpawnMushroomOnKillEnabled = value; }
		
	}
	
	private static bool mIsKillSpiderWebsEnabled = false;
	public static bool mKillSpiderWebEnabledState { 
		
		get { return mIsKillSpiderWebsEnabled; }
		set { mIsKillSpiderWebsEnabled = value; }
		
	}
	
	public static bool mOneShotKillEnabledState{ 

		get { return mIsOneShotKillEnabled; }
		set { mIsOneShotKillEnabled = value; }
		
	}
	
	public static float FireTimeMultiplier{ 

		get { return fFireTimeMultiplier; }
		set { fFireTimeMultiplier = value; }
		 
	}
	
	public static void RestoreDefaultFireTimeMultiplier ( ) {
		fFireTimeMultiplier = 1.0f;
	}

	private void Awake() {
		mProjectileID = 0;
	}

	float fTimeDelayLoading = 4.0f;
	private bool isShooting;

	Camera mainCamera = null;
	
	private float mPreviousProjectileSpeed = 0.0f;
	
	/// <summary>
	/// Number of physics steps after a reset during which bugs and centipede segments cannot be
	/// killed.
	/// </summary>
	int waitingTime = 2;
	
	int waitBeforeKilling = 2;
	
	private void Start(){

		mainCamera = Camera.mainCamera;

		// The projectile leaves the field when its x + z goes past the x + z of grid point (25,
		// 50).
		upperBoundary = (BehaviorStructs.getGridPoint(25, 50).x
						+ BehaviorStructs.getGridPoint(25, 50).z);
		mCurrentProjectileSound = "Arrow_Fire_12";
		
		GameObject go = GameObject.FindGameObjectWithTag("Player");
		mGnomeController = go.GetComponent<GnomeController>();	
		{ 
				mProjectileTransformObject 								= transform;
				mProjectileTransformObject.localRotation				= Quaternion.Euler( GnomeController.projRot );
				mProjectileTransformObject.localScale					= new Vector3( 1.0f, 1.0f, 0.001f ) * 0.25f;
			
				// The direction from grid point (2,1) to (2,2), which is one row step. Every
				// projectile travels this way unless bNewDir is set.
				normalizedProjectileDir									=  ( BehaviorStructs.getGridPoint( 2, 2 ) - BehaviorStructs.getGridPoint( 2, 1 ) ).normalized;
			
				// Half-diagonal of the collider bounds. initialPosition uses it to place the
				// projectile just ahead of its owner.
				fBoxRadius        = this.collider.bounds.extents.magnitude;
				
				mLightmapObj = transform.FindChild( "lightmap" ).gameObject;
				if ( mLightmapObj && mLightmapObj.GetComponent<Renderer>() )
				{
					mLightmapMat = mLightmapObj.GetComponent<Renderer>().sharedMaterial;
					mLightmapMat.color = sArrowLMColor;
				}				
			
				InitOrSwitchParticleEffect();
				
			// Starts disabled when the owner is the gnome and the gnome is not shooting, or when a
			// non-gnome owner does not fire automatically.
			if ( ( !mGnomeController.isShooting && mProjectileOwnerObject == GameLogic.Gnome ) ||
				( !isAutomaticFire && mProjectileOwnerObject != GameLogic.Gnome ) ) {
				SetEnabled( false );
			}
	
		}
		AudioManager.Instance.LoadEffect(mCurrentProjectileSound);
		AudioManager.Instance.LoadEffect( "CentipedeDie");
		AudioManager.Instance.LoadEffect( "CentipedHit" );
	}

	/// <summary>
	/// Caches the transform before resetting, so initialPosition can work even if Start has not run
	/// yet. Without a cached transform its null check skips all placement.
	/// </summary>
	public void setup() {
		mProjectileTransformObject 								= transform;
		initialPosition( );	
	}
	
	/// <summary>
	/// isGnomeProjectile is false only after becomeGnomeProjectile has registered this projectile
	/// with the gnome controller, so here it is taken off that list.
	/// </summary>
	private void OnDestroy () {
		if ( !isGnomeProjectile ) {
			mGnomeController.removeExternalProjectile ( this );
		}
	}
	
	public void SetEnabled( bool enabled )
	{
		if ( enabled )
		{
			// Registering with MoveControl and setting bNeedPlayaShotSound means the first moving
			// step plays the shot sound and restarts the particles.
			MoveControl.addProjectile( this );
			bNeedPlayaShotSound = true;
			
			isShooting = true;
			renderer.enabled = true;
			mEnabled = true;
			
			if ( mArrowEffectController && mArrowEffectController.gameObject != null )
			{
				mArrowEffectController.gameObject.SetActiveRecursively( true );
			}
		}
		else
		{
			// Disabling does not clear isShooting. Only onPlayerStoppedShooting does that.
			MoveControl.removeProjectile( this );
			{
				renderer.enabled = false;
				mEnabled = false;
				
				if ( mArrowEffectController && mArrowEffectController.gameObject != null )
				{
					mArrowEffectController.gameObject.SetActiveRecursively( false );
				}
			}
		}
	}
	
	void OnEnable()
	{
	}
	void OnDisable()
	{
	}
	
	// Call this after setting the state for projectile: One-shot or normal
	public void InitOrSwitchParticleEffect( )
	{ 
		// Any existing emitter is destroyed first, so calling this again after a mode change
		// builds a fresh emitter for that mode.
		if ( mProjectileEmitterInstance != null )
		{ 
			GameObject.Destroy( mProjectileEmitterInstance );
			mProjectileEmitterInstance = null;
		}
		
		if ( mIsOneShotKillEnabled )
		{
			if ( mVolatileSpecialEffectPrefab && ( mProjectileEmitterInstance == null ) )
			{
				mProjectileEmitterInstance = GameObject.Instantiate( mVolatileSpecialEffectPrefab, new Vector3(0,0,0), Quaternion.identity ) as GameObject;
				// Parented after it is created at the world origin. The controller's Reset then
				// zeroes its local transform so it sits on the projectile.
				mProjectileEmitterInstance.transform.parent = this.transform;
				
				mVolatileSpecialEffectController = mProjectileEmitterInstance.GetComponent<ProjectileEffController>();
				
				if ( mVolatileSpecialEffectController && mLightmapObj )
				{
					mVolatileSpecialEffectController.UpdateLightmap( mLightmapObj );
					
					// bold the lightmap color
					if ( mLightmapMat )
					{
						mLightmapMat.color = sVolatileLMColor;
					}
				}
			} 
		}
		else
		{
			if ( mDefaultParticleEffectPrefab && ( mProjectileEmitterInstance == null ) )
			{
				mProjectileEmitterInstance = GameObject.Instantiate( mDefaultParticleEffectPrefab, new Vector3(0,0,0), Quaternion.identity ) as GameObject;
				mProjectileEmitterInstance.transform.parent = this.transform;
	
				mArrowEffectController = mProjectileEmitterInstance.GetComponent<ArrowEffController>();
				
				if ( mArrowEffectController && mLightmapObj )
				{
					mArrowEffectController.UpdateLightmap( mLightmapObj );
					
					// restore lightmap to default color
					if ( mLightmapMat )
					{
						mLightmapMat.color = sArrowLMColor;
					}
				}
				
				// Skipped when the emitter prefab lacks an ArrowEffController, in which case
				// this reference is null.
				if ( mArrowEffectController )
				{
					mArrowEffectController.Reset();
				}
			}
		}
	}
	
	protected void ResetParticleEffect()
	{
		// The emitter is switched off here and switched on again by StartParticleEffect on the
		// first moving step after enabling.
		if ( mProjectileEmitterInstance )
		{
			mProjectileEmitterInstance.SetActiveRecursively( false );
		}
		
		if ( mIsOneShotKillEnabled )
		{
			if ( mVolatileSpecialEffectController )
			{
				mVolatileSpecialEffectController.Reset();
			}
		}
		else
		{
			if ( mArrowEffectController )
			{
				mArrowEffectController.Reset();
			}
		}
	}
	
	protected void StartParticleEffect()
	{
		if ( mProjectileEmitterInstance )
		{
			mProjectileEmitterInstance.SetActiveRecursively( true );
		}
	}
	
	public static float ProjectileSpeed
	{
		get{ return fProjectileSpeed; }
		set{ fProjectileSpeed = value; }
	}

	public void reset(){
		initialPosition();	
	}
	
	public void SetProjectileID( int aID )
	{
		mProjectileID = aID;
	}
	
	public void SetPosition( Vector3 aPosition ){
	}
	
	public void StopAndHideProjectile()
	{
		// The saved speed is updated only when speed is not zero. Example: at 12.96, the first
		// call saves 12.96 and sets 0, and a second call keeps 12.96 saved. The speed is static,
		// so this stops every projectile.
		if ( ProjectileSpeed != 0 )
		{
			mPreviousProjectileSpeed = ProjectileSpeed;
		}
		ProjectileSpeed = 0;
		reset();
		SetEnabled( false );
	}
	
	public void ResumeAndShowProjectile()
	{
		if ( mPreviousProjectileSpeed != 0 )
		{
			ProjectileSpeed = mPreviousProjectileSpeed;
		}
		reset();
		SetEnabled( true );
	}
	
	/// <summary>
	/// Places the projectile at its owner's x and z, at height yHeight (0.5), pushed forward by
	/// fBoxRadius along the travel direction. It also resets the kill wait, the reload timer and
	/// the remembered hit. Nothing is placed when the owner or cached transform is missing, but the
	/// particle reset at the end still runs.
	/// </summary>
	public void initialPosition()
	{
		// assign this projectile to a behavior controller obj
		// this might be turret or player
		
		if ( mProjectileOwnerObject != null && mProjectileTransformObject != null )
		{	
			PositionOffset = normalizedProjectileDir * fBoxRadius;
			mProjectileTransformObject.position = new Vector3( mProjectileOwnerObject.transform.position.x,
			                                                  yHeight,
				                               				  mProjectileOwnerObject.transform.position.z ) + PositionOffset;
			
			waitBeforeKilling			= waitingTime;
			bInitilized 				= true;
			fHeight						= yHeight;
			
			// reload time for different projectil owner
			fTimeDelayLoading 	= fTimeToLoadAndShot;
			
			// Owners with the tag at index 8 reload with CommonData.kMiniMeTurrentBulletDelays
			// instead of fTimeToLoadAndShot.
			if ( mProjectileOwnerObject.tag == CommonData.ENTITY_TAGS[8] )
			{
				fTimeDelayLoading = CommonData.kMiniMeTurrentBulletDelays;
			}
		
			// A gnome-owned gnome projectile is disabled after each reset and needs
			// SetEnabled(true) to fly again.
			if ( mProjectileOwnerObject == GameLogic.Gnome  && isGnomeProjectile )
			{				
				SetEnabled( false );
			} // eof if 
			else if ( !isShooting && !isGnomeProjectile )
			{
				SetEnabled( false );
				// Returns early, so oldObject is not cleared and the particle effect is not reset
				// on this path.
				return;
			}
				
			oldObject = null;
		} // eof (mProjectileOwner != null )
		
		ResetParticleEffect();
	}
	
	public void onPlayerStoppedShooting () {
		isShooting = false;
	}
	
	/// <summary>
	/// Looks up the player's GnomeController here too, because this can be called before Start has
	/// cached it.
	/// </summary>
	public void becomeGnomeProjectile ( ) {
		if ( mGnomeController == null ) {
			GameObject go = GameObject.FindGameObjectWithTag("Player");
			mGnomeController = go.GetComponent<GnomeController>();	
		}
		mGnomeController.addExternalProjectile( this );
		isGnomeProjectile = false;
	}
	
	private void FixedUpdate()
	{
		if ( !mEnabled )
		{ 
			return;
		}
		
		// Set while ProcessingCollisionCoroutine is waiting one frame, so the projectile neither
		// moves nor checks hits until the collision is handled.
		if ( isProcessing )
		{
			return;
		}
		
		// restart again if player is dead
		if ( GameLogic.sGnomeController.IsDead() )
		{
			// the gnome is dead, stop this to do anything
			initialPosition();
			return;
		}
		
		// Check if we need to reset
		if ( !bInitilized && mProjectileOwnerObject != null )
		{
			initialPosition();
		}
		
		// Inside FixedUpdate, Time.deltaTime returns the fixed step, so the timer drops by one
		// physics step each call.
		fTimeDelayLoading -= Time.deltaTime;
		
		// Counted in steps, not seconds. After a reset, kills are blocked for the next two steps.
		if ( waitBeforeKilling > 0 )
		{
			waitBeforeKilling--;
		}

		if ( fTimeDelayLoading > 0 )
		{
			// While reloading, the projectile sits at the owner's x and z without the forward
			// offset from initialPosition.
			mProjectileTransformObject.position = new Vector3( mProjectileOwnerObject.transform.position.x,
				                               											yHeight,
				                              												mProjectileOwnerObject.transform.position.z );
			return;
		}
		
		// reset it
		fTimeDelayLoading = fTimeToLoadAndShot;
		
		{
			bSomeOneHit 			= false; 
			if ( bNeedPlayaShotSound )
			{
				AudioManager.Instance.RestartEffect(mCurrentProjectileSound);
				bNeedPlayaShotSound = false;
				
				StartParticleEffect();
			}
			
			// Distance per step. Example: 12.96 × 0.02 s × a SpeedScaleFactor of 1 gives 0.2592
			// units.
			float fDelta = fProjectileSpeed *
				Time.fixedDeltaTime * GameLogic.SpeedScaleFactor;
			
			if( bNewDir ) {
				mProjectileTransformObject.position += normalizedNewProjectileDir * fDelta;
			} else {
				mProjectileTransformObject.position += normalizedProjectileDir * fDelta;
			}
			// offset.y
			mProjectileTransformObject.position 						= new Vector3( mProjectileTransformObject.position.x,
				               				  						fHeight,
				               				  						mProjectileTransformObject.position.z );
			
			if ( mIsOneShotKillEnabled && mVolatileSpecialEffectController )
			{
				// Only the one-shot effect keeps track of how far the projectile has travelled.
				mVolatileSpecialEffectController.SetTravelDistDelta( fDelta );
			}
		
			myOnScreenPosition = mainCamera.WorldToScreenPoint( mProjectileTransformObject.position );
			
			if( myTranform == null ) {
				myTranform = transform;
			}
			
			Vector3 position = myTranform.position;
			// Leaving the field fires PositionNeedReset. A one-shot projectile is then flagged for
			// destruction and any other returns to its owner.
			if ( position.x + position.z > upperBoundary )
			{
				if ( PositionNeedReset != null )
				{
					PositionNeedReset ( this.gameObject,  new System.EventArgs()  );
				}
				if ( bOneShot )
				{
					bShouldBeDestroyed = true;
				} else {
					initialPosition();
				}
			}
			
			checkForPhysicsCollision();
		}
	}
	
	public void SetCurrentProjectileSound( string aStringFileName )
	{
		mCurrentProjectileSound = aStringFileName;
	}
	
	public void CreateExplosion(Vector3 pos)
	{
		CreateExplosion ( pos, ExplosionPrefab );
	}
	
	public void CreateExplosion(Vector3 pos, GameObject explosionPrefab) {
		GenericEffectRoutines.Instance.enqueueExplosion ( pos, explosionPrefab );
	}
	
	void AddScoreToPlayer(int targetType, Vector3 pos) {
		AudioManager.Instance.PlayEffect("ScoreCountUp");
		if(mProjectileOwnerObject != null) {
			mGnomeController.AddScoreToPlayer(targetType, pos);
		}
	}

	public void addCollidedMushroom( GameObject mush )
	{
		mushroomsCollided.Add ( mush );
	}
	
	/// <summary>
	/// bSomeOneHit blocks further bug and centipede kills until the next moving step clears it.
	/// bOneShot projectiles are only flagged here, so whatever reads bShouldBeDestroyed does the
	/// removal.
	/// </summary>
	public void ProcessHit(Vector3 hitPosition)
	{
		bSomeOneHit				= true;
		
		if ( bOneShot )
		{
			bShouldBeDestroyed = true;
		} else {
			initialPosition();
		}
		
		CreateExplosion(hitPosition);
	}
	
	public bool isProcessing = false;
	
	/// <summary>
	/// Hides the projectile for one frame before handling the collision, with isProcessing keeping
	/// FixedUpdate idle in between.
	/// </summary>
	IEnumerator ProcessingCollisionCoroutine ( GameObject collider ) {
		isProcessing = true;
		
		// temporarily hide the projectile
		renderer.enabled = false;
		yield return null;
		
		ProcessingCollision ( collider );
		isProcessing = false;
		
	}
	
	/// <summary>
	/// Each hit lowers the mushroom's health. It dies when its health runs out, or on the first hit
	/// when one-shot kill is on. Score type 21 and the hit position come from oldObject, so
	/// oldObject must still be set. ProcessingCollision only clears it after this returns. A
	/// collider without MushroomBehavior just sends the projectile back to its owner.
	/// </summary>
	public void mushroomCollided ( GameObject mushroom ) {
		MushroomBehavior mr = null;
		{
			if ( mushroom != null )
			{
				
				mr = mushroom.GetComponent("MushroomBehavior") as MushroomBehavior;
			}
			if( mr != null ) {
				mr.decreaseHealth ();
				
				AudioManager.Instance.PlayEffect("BugsDie");
				
				
				if( mr.isDead () || mIsOneShotKillEnabled) {
					AddScoreToPlayer(21, oldObject.transform.position);
					MushroomBehavior.killMushroom ( mushroom, true );
					mushroomKilled ++;
					if ( mIsOneShotKillEnabled )
					{
						CreateExplosion( mushroom.transform.position, mVolatileExplosionPrefab );
					}
				}
				ProcessHit( oldObject.transform.position );
				
			} else {
				initialPosition();
			}
		}
	}

	/// <summary>
	/// Picks a handler from the collider's tag. Centipede segments are ignored on air levels, and a
	/// tag with no handler does nothing but clear the remembered hit.
	/// </summary>
	public void ProcessingCollision( GameObject collider ) 
	{
		if(collider.tag == CommonData.ENTITY_TAGS[2]) {
			
			mushroomCollided ( collider );
		
		} else if(collider.tag == CommonData.ENTITY_TAGS[0]) {
			
			bugCollided( collider );
		
		} else if(collider.tag == CommonData.ENTITY_TAGS[7]) {
			// In one-shot mode, the first collider found within 0.05 units of the bomb sets off a
			// grenade kill over a radius of five grid blocks. The hit itself is processed in
			// either mode.
			if ( mIsOneShotKillEnabled )
			{ 
				float fInstallLen = 0.05f;
				float fBombLen = 5.0f;
				float fMagRange = Environment.gridBlkSize * fBombLen;
				
				Collider[] allColliders = Physics.OverlapSphere( collider.transform.position, fInstallLen );
				foreach( Collider c in allColliders ) {
					if ( c != null )
					{
						GenericEffectRoutines.Instance.killGrenadeBombObjects( c.gameObject.transform.position, fMagRange, mVolatileExplosionPrefab );
						break;
					}
				}
				
			}
			
			ProcessHit( collider.transform.position );
		
		} else if( !GameLogic.IsAirLevel && collider.tag == CommonData.ENTITY_TAGS[4] ) {
		
			centipedeCollided(collider);	
		
		} else if ( collider.tag == "ladybug" ) {
			LadyBug lady = collider.GetComponent<LadyBug>();
			if( lady != null ) {
				lady.collidedWithProjectile(this);	
			}

		}

		oldObject = null;
	}
	
	/// <summary>
	/// A hit is found in two steps. The first raycast that hits something stores it in oldObject.
	/// The stored object is processed once a later ray hits an object with a different name or hits
	/// nothing. Physics.Raycast does not report colliders that contain its origin, so this happens
	/// once the projectile has entered or passed the target.
	/// </summary>
	public void checkForPhysicsCollision(){
		
		if ( isProcessing )
		{
			return;
		}
		
		RaycastHit hitInfo;
		if( Physics.Raycast( transform.position, ( bNewDir ) ? normalizedNewProjectileDir : normalizedProjectileDir , out hitInfo)) {
			Debug.DrawRay(transform.position, ( bNewDir ) ? normalizedNewProjectileDir : normalizedProjectileDir, Color.green);
			
			// Objects are compared by name, so two different objects that share a name count as
			// the same target.
			if( oldObject != null && hitInfo.collider.gameObject.name != oldObject.name ) {
				if ( !GameLogic.IsAirLevel || oldObject.tag != CommonData.ENTITY_TAGS[4] )
				{
					ProcessingCollision( oldObject );
				}
			} else {
				oldObject = hitInfo.collider.gameObject;
			}
		} else {
			if( oldObject != null ) {
				
				if ( !GameLogic.IsAirLevel || oldObject.tag != CommonData.ENTITY_TAGS[4] )
				{
					ProcessingCollision( oldObject );
				}
			} else {
				// With nothing hit or remembered, the tile under the projectile is checked, and
				// solid rock stops it like a hit.
				Vector2Int convertedVector = BehaviorStructs.pointToIndexInt ( transform.position );
				Vector2Int pos = convertedVector;
				if ( ( Environment.getBlockTileType( pos.x, pos.y ) == E_TILE_TYPE.TILE_SOLID_ROCK ) )
				{
					ProcessHit ( transform.position );
				}
			}			
		}
	}
	

	
	public void bugCollided(GameObject bug){
		// Kills only after the two-step wait and only once per flight. This path always sets
		// bShouldBeDestroyed, even for a projectile that is not bOneShot.
		if(bug.tag == CommonData.ENTITY_TAGS[0] && ( waitBeforeKilling <= 0 && !bSomeOneHit ) ) {
			bShouldBeDestroyed = true;
			bSomeOneHit = true;
			AddScoreToPlayer((int)bug.GetComponent<BugsBehavior>().BugType, bug.transform.position);
			initialPosition();
			BugsBehavior.killBug( bug, true );
			AudioManager.Instance.PlayEffect("BugsDie");
			
			// Achievement: kill bug types
			if ( mProjectileOwnerObject.tag == CommonData.ENTITY_TAGS[6] && BeamSplitter.sIsCheckingAchieve )
			{
				BeamSplitter.AddKilledBugTypes( bug.GetComponent<BugsBehavior>().BugType );
			}
			else if ( mProjectileOwnerObject.tag != CommonData.ENTITY_TAGS[6] )
			{
				AchievementManager.tryAchievementMasterOfDelegation ( 1 );
			}
		}
	}

	public void centipedeCollided(GameObject segment)
	{		
		bool shouldSpawnMushroomOnKilling = false;
		
		//Magic Mushroom
		//3 segments killed for each shot
		float fKillLen = 0.05f;
		int kMaxKilledSegment = 3;
		int currentKilledSemgent = 0;

		if(segment.tag == "centipede" && ( waitBeforeKilling <= 0 ) && !bSomeOneHit) {
			
			bShouldBeDestroyed = true;
			bSomeOneHit = true;
			// A segment with no leader scores as a head; a segment that has a leader scores as a
			// body segment.
			AddScoreToPlayer(segment.GetComponent<MoveControl>().leader == null ? (int)E_BUG_TYPE.BUG_CENTIPEDE_HEAD : (int) E_BUG_TYPE.BUG_CENTIPEDE, segment.transform.position);
			initialPosition();
			
			if ( mIsDontSpawnMushroomOnKillEnabled )
			{
				shouldSpawnMushroomOnKilling = false;
			}
			else
			{
				shouldSpawnMushroomOnKilling = true;	
			}
			
			// A segment with no leader and no follower is the last piece of its centipede, so it
			// plays the death sound instead of the hit sound.
			if(segment.GetComponent<MoveControl>().leader == null && 
				segment.GetComponent<MoveControl>().follower == null ) {
				AudioManager.Instance.PlayEffect("CentipedeDie");
			} else {
				AudioManager.Instance.PlayEffect("CentipedHit");
			}
							
			if ( mIsOneShotKillEnabled )
			{
				// The counter goes up for every collider visited, centipede or not, and the loop
				// stops after three. Example: a mushroom followed by three segments kills only the
				// first two segments.
				Collider[] allColliders = Physics.OverlapSphere( segment.transform.position, fKillLen );
				foreach( Collider c in allColliders ) { 
					if ( c != null && c.tag == CommonData.ENTITY_TAGS[4] )
					{
						MoveControl.killCentipedeSegment( c.gameObject, shouldSpawnMushroomOnKilling, true );
						CreateExplosion( c.gameObject.transform.position, mVolatileExplosionPrefab );
					}
					
					currentKilledSemgent ++;
					if ( currentKilledSemgent >= kMaxKilledSegment )
					{
						break;
					}
				}
			}
			else
			{
				MoveControl.killCentipedeSegment( segment, shouldSpawnMushroomOnKilling, true );
			}
		
			// Achievement: kill bug types
			if ( mProjectileOwnerObject.tag == CommonData.ENTITY_TAGS[6] && BeamSplitter.sIsCheckingAchieve )
			{
				BeamSplitter.AddKilledBugTypes( (E_BUG_TYPE) ( segment.GetComponent<MoveControl>().leader == null ? 
				                                             (int)E_BUG_TYPE.BUG_CENTIPEDE_HEAD : 
				                                             (int)E_BUG_TYPE.BUG_CENTIPEDE ) );
			}
			else if ( mProjectileOwnerObject.tag != CommonData.ENTITY_TAGS[6] )
			{
				AchievementManager.tryAchievementMasterOfDelegation ( 1 );
			}
		}
	} //eof centipedeCollided
	

	private void OnTriggerExit( Collider other )
	{
			if ( waitBeforeKilling > 0 )
			{
				return;
			}
	}
}

public class ProjectileEffController : MonoBehaviour
{	
	protected float			mfTravelledDist = 0.0f;
	public float			mfTravelDist_LMT = 5.0f;
	
	// Light map - The lightmap for projectile, its controller and the emitter
	public Vector3			mv3LightmapLScale = new Vector3( 1.0f, 2.0f, 1.0f );
	public Vector3			mv3LightmapLPos = new Vector3( 0.0f, 0.0f, 0.0f );

	private void Start ()
	{
	}
	
	private void Update ()
	{
	}
	
	public virtual void UpdateLightmap ( GameObject lightmap )
	{
		if ( lightmap )
		{
			lightmap.transform.localScale = mv3LightmapLScale;
			lightmap.transform.localPosition = mv3LightmapLPos;
		}
	}
	
	public virtual void Reset()
	{
		// restore the particle position and rotation before start as the projectile controller's Tick will cal this API
		// update the position and rotation on every frames, so we just only need to reset it once
		transform.localPosition = new Vector3( 0, 0, 0 );
		transform.localRotation = Quaternion.identity;
		transform.localScale = new Vector3( 1, 1, 1 );
		
		mfTravelledDist = 0.0f;
	}
	
	/// <summary>
	/// Called each moving step in one-shot mode with that step's distance. Reset sets the total
	/// back to zero.
	/// </summary>
	public virtual void SetTravelDistDelta( float distDelta )
	{
		mfTravelledDist += distDelta;
	}
}

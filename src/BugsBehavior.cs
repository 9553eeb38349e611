/*
 * Base behaviour for enemy insects. Each instance moves toward a queue of crumb waypoints, tracks
 * its grid cell and reacts when the cell changes: tile slowdowns, weapon areas, shadows and
 * notification icons. Static state is shared by all bugs: alive counts, a per-type pool of
 * deactivated objects, ladybug-decoy follower lists, clockwork slowdown regions, and weapon area
 * regions with their handlers. Each frame Update moves the bug, checks health, then lets
 * decideNextWaypoints dequeue the next crumb once the current goal is reached, asking subclasses
 * for more through updateGoals. A kill runs killBug, then die and beforeDestroy, then deactivation
 * and addToBugPool; getInactiveBugFromPool hands the object back out and counts it alive again.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public delegate void LevelMessageHandler(string callbackMessageName, MessageParameters aMessageParameters);
public delegate void LevelMessageHandlerCallback(object sender, EventArgs e);
public delegate void LevelMessageHandlerWithArguments(int numArgs, object[] args, object sender, EventArgs e);

public class BugsBehavior : MonoBehaviour, LadyBugDecoyFollowerInterface {
	/// <summary>
	/// Rectangular grid region where ground bugs are slowed. idx is the start cell and dimensions
	/// the width and height in cells. idx together with startTime identifies the entry for removal.
	/// </summary>
	private struct ClockNotWork {
		public Vector2Int idx;
		public Vector2Int dimensions;
		public float startTime;
		public float speedSlowDownFactor;
	}
	
	public GameObject mDieEffect_Prefab; // setting this to zero will not do anything when the insect dies
	public float fSpeed = 1.5f;			// Speed of insect
	/// <summary>
	/// Recomputed on every non-decoy getSpeed call: 1 normally, 0.5 on mud or a spider web.
	/// </summary>
	protected float fPrivateSpeedFac = 1.0f;
	public bool bDebugOutput = true;		// For Output messages for debug
	public float fBugHeight = 0.3f;		// Height of bugs
	
	private bool mIsInsectFrozen;
	private GameObject mFrozenInsectOverlayInstance;
	
	public bool targetOfDragonFly;
	public float mHealth;
	protected GameObject shadow;
	protected MeshRenderer shadowMeshRenderer;
	private static GameObject NotificationIconPrefab = null;
	private GameObject notificationIcon;

	
	protected static Vector3 vPlayerPosOnScreen = new Vector3();
	protected Vector3 vBugPosOnScreen = new Vector3();						// Position of the bug on screen
	protected Vector3 vProjectilePosOnScreen = new Vector3();					// Position of the projectile on screen
	protected float fClampingThreshold = 20.0f;								// If the difference between the bug position on screen and the projectiles position on the screen
														// is lesser than this magnitude the projectile and the bug are supposed to have collided
														// as far as I can see this must be the diagonal of the mesh of the bug
	
	protected static List<BugsBehavior> aliveBugs = new List<BugsBehavior>();
	/// <summary>
	/// Per-type count of alive bugs. Start, getInactiveBugFromPool and beforeDestroy keep it in
	/// step with aliveBugs.
	/// </summary>
	protected static Dictionary<E_BUG_TYPE, int> aliveBugsStats = new Dictionary<E_BUG_TYPE, int>();
	/// <summary>
	/// Deactivated bug objects waiting to be reused, keyed by type. addToBugPool never stores the
	/// same object twice in one list.
	/// </summary>
	protected static Dictionary<E_BUG_TYPE, List<GameObject>> inactiveBugs = new Dictionary<E_BUG_TYPE, List<GameObject>>();
	/// <summary>
	/// Followers per decoy object. List order is the formation order: index 0 follows the decoy
	/// itself, every later index follows the entry before it.
	/// </summary>
	protected static Dictionary<GameObject, List<LadyBugDecoyFollowerInterface>> ladybugDecoyList = new Dictionary<GameObject, List<LadyBugDecoyFollowerInterface>>();
	
	/// <summary>
	/// Active clockwork slowdown regions. SlowDownEnemiesAtLocation adds them,
	/// ResumeEnemySpeedAtLocation removes them, and getClockWorkSpdFac reads them.
	/// </summary>
	private static List<ClockNotWork> lClockNotWork = new List<ClockNotWork>();
	protected Vector2Int startBlock = new Vector2Int();
	
	/// <summary>
	/// Shared by every bug and reassigned from GameLogic.Gnome in each reset.
	/// </summary>
	public static GameObject player = null;
	/// <summary>
	/// Projectiles registered through addProjectile and removeProjectile, scanned in
	/// checkForCollisionWithProjectiles.
	/// </summary>
	private static List<ProjectileController> projectiles = new List<ProjectileController>();
	protected static GnomeController gnomeController = null;
	protected static ProjectileController projectileController = null;
	
	// in order to avoid garbage collection on every frame
	protected static System.Random random = new System.Random();

	public BehaviorStructs.MoveDir movingDir = BehaviorStructs.MoveDir.RIGHT; // Direction the bug has to move
	public BehaviorStructs.MoveDir lastDir = BehaviorStructs.MoveDir.RIGHT; // Direction the bug has already moved (direction of the last waypoint)
	protected Queue<BehaviorStructs.Crumb> wayPointList = new Queue<BehaviorStructs.Crumb>();
	protected BehaviorStructs.Crumb goalCrumb = new BehaviorStructs.Crumb();
	
	protected bool bStartOnLeft;
	public bool bSTOP;					// Logical flag that determines whether the bugs location is updated ; useful if you don't want the bug to move
	protected bool waypointHit;
	
	public static int iPlayerUpperBound; // the bug can hit player if the difference between the y-coordinates of their onscreen positions is <= iPlayerUpperBound.
	
	public bool IsSunflowerFearEffectEnabled;

	protected bool bAnimating;
	protected AnimComp animSpt;
	protected Vector2[] uv;
	protected MeshRenderer myMeshRenderer;
	
	public bool groundMovingBug = false;
	
	protected float fAnimationSpeed = 33f / 1000f;
	
	/// <summary>
	/// Half a grid block; set in Start. The squared copy is compared against sqrMagnitude values,
	/// so no square root is needed per frame.
	/// </summary>
	protected float waypointHitThreshold;
	protected float sqrWaypointHitThreshold;
	
	/// <summary>
	/// Slowdown from the clockwork region holding the bug's current cell; 1 means no slowdown. Only
	/// ground-moving bugs update it, in onGridCellChanged.
	/// </summary>
	protected float clockNotWorkSpeedFac = 1.0f;
	/// <summary>
	/// Empty means the bug has no repeating sound, so onGridCellChanged skips updateSound.
	/// </summary>
	protected string continuedSound = String.Empty;
	private float lastTimePlayedSound = -1;

	protected bool clockNotWorkFlag = false;
	protected bool mudTileFlag = false;

	private bool notificationIconEnabled = false;
	protected Transform myTransform = null;
	private Transform playerTransform = null;
	private Transform projectileTransform = null;
	protected MeshFilter myMeshFilter = null;
	
	protected bool shadowEnabled = false;
	private bool onSpiderWeb = false;
	
    protected bool attractedToLadyBugDecoy;
    protected GameObject ladybugDecoy;
    protected bool bInvisible;
    private float decoySpeed = 1.0f;
	
	[HideInInspector]protected E_BUG_TYPE meBugType;
	public E_BUG_TYPE BugType{ get { return meBugType; } }

	public Vector3 bugPosScr = new Vector3(); // pos of bugs on screen
	public Vector3 beamPosScrt = new Vector3(); // pos of the beam source on screen
	public Vector3 beamEndScrt = new Vector3(); // pos of the beam end on screen
	
	protected static Vector3 flyingOffsetVector;
	/// <summary>
	/// Throttles grid-index recomputation when CommonData.OptimizeEnemies is set.
	/// </summary>
	private int gridPosUpdateCounter = 0;

	public int bugX; // current grid index of x-axis
	public int bugY; // curren grid index of y-axis
	private int updateSoundCounter = 0;
	
    private Camera mainCamera;
	
	/// <summary>
	/// Level-wide speed multiplier, loaded from the environment data in BugsInitialize.
	/// </summary>
	public static float fLevelInsectSpdFac = 1.0f;

	/// <summary>
	/// Icon currently shown. Used to ignore a hide request for a different icon type.
	/// </summary>
	private NotificationIcon.IconType curNotificationIcon = NotificationIcon.IconType.ICON_TYPE_SIZE;
	/// <summary>
	/// Reused every frame for grid index results instead of allocating a new value.
	/// </summary>
	private Vector2Int iidx = new Vector2Int();
	/// <summary>
	/// Unit horizontal direction toward the current goal, computed by setBugGoal and used by
	/// removingFixedUpdate to move.
	/// </summary>
	private Vector3 toGoalNormal = new Vector3();
	
	/// <summary>
	/// One list of active regions per weapon ID. GetSelectedWeaponArrayVariableFrom maps IDs 3, 2,
	/// 18, 5, 6 and 8 to these lists in declaration order.
	/// </summary>
	private static List<SGridRegion> mArrayOfSnapDragonAreaOfEffect = new List<SGridRegion>();
	private static List<SGridRegion> mArrayOfSunFlowerAreaOfEffect = new List<SGridRegion>();
	private static List<SGridRegion> mArrayOfFireTosserAreaOfEffect = new List<SGridRegion>();
	private static List<SGridRegion> mArrayOfSnowPlantAreaOfEffect = new List<SGridRegion>();
	private static List<SGridRegion> mArrayOfGnomBeamAreaOfEffect = new List<SGridRegion>();
	private static List<SGridRegion> mArrayOfMaxiMeAreaOfEffect = new List<SGridRegion>();
	
	
	
	public static Vector3 vertShiftTmp = new Vector3(0f, 0.5f, 0f);
	private Vector3 bugToGoal = new Vector3();
	public static Vector2Int zeroVectorInt = new Vector2Int(0, 0);

	/// <summary>
	/// Weapon area in grid cells. CheckIfNearTurret compares the start column and column count with
	/// grid x, and the start row and row count with grid y. Start row, start column and start time
	/// together identify the entry for EndWeaponEffect.
	/// </summary>
	public struct SGridRegion
	{
		public int mGridStartRowValue;
		public int mGridStartColumnValue;

		public int mTotalRows;
		public int mTotalColumns;

		public float mStartTime;
	}

	/// <summary>
	/// One multicast event per weapon ID. StartWeaponEffect subscribes handlers and EndWeaponEffect
	/// unsubscribes them.
	/// </summary>
	public static event WeaponEventHandler mSnapDragonEventHandler; 
	public static event WeaponEventHandler mSunFlowerEventHandler;
	public static event WeaponEventHandler mFireTosserEventHandler;
	public static event WeaponEventHandler mSnowPlantEventHandler;
	public static event WeaponEventHandler mGnomeBeamEventHandler;
	public static event WeaponEventHandler mMaxiMeEventHandler;
	/// <summary>
	/// Raised in die before the object is deactivated, with the dying bug as sender.
	/// </summary>
	public static event WeaponEventHandler mOnBeforeInsectDead;

	/// <summary>
	/// Awake runs on creation and OnEnable on every activation, so a bug taken from the pool and
	/// reactivated starts again with fresh state.
	/// </summary>
	private void Awake(){
		reset();
	}
	
	private void OnEnable(){
		reset();
	}
	
	/// <summary>
	/// Clears per-life state: health back to 1, no decoy, no slowdowns, not stopped. The decoy list
	/// removal uses the previous ladybugDecoy before the flag is cleared; on a first run that field
	/// is null and the removal does nothing. bugX and bugY are recomputed from the current
	/// position, so the first decideNextWaypoints does not treat spawning as a cell change.
	/// </summary>
	protected virtual void reset(){
		mHealth = 1f;
		targetOfDragonFly = false;
		IsSunflowerFearEffectEnabled = false;

		removeLadyBugDecoyFollower(ladybugDecoy, this);
		attractedToLadyBugDecoy = false;
		lastTimePlayedSound = -1;
		
		clockNotWorkFlag = false;
		mudTileFlag = false;
		
		clockNotWorkSpeedFac = 1.0f;
		bSTOP = false;
		
		if(bAnimating && (animSpt)){
			animSpt.StartAnim(true);
		}

		player = GameLogic.Gnome;
		gnomeController = player.GetComponent<GnomeController>();
		playerTransform = player.transform;
		myTransform = gameObject.transform;
		
		iidx = pointToIndexInt(transform.position);
		bugX = iidx.x; bugY = iidx.y;
	}

	/// <summary>
	/// Returns 0 for a type never counted.
	/// </summary>
	public static int getNumberOfAliveBugs(E_BUG_TYPE t){
		if(aliveBugsStats.ContainsKey(t)){
			return aliveBugsStats[t];
		}
		return 0;
	}
	
	// The following function is called when a clockWork projectile reaches a target
	public static void SlowDownEnemiesAtLocation(int x, int y, int width, int height, float startingTime, float slowDownFactor ){
		// Region covers columns x to x+width-1 and rows y to y+height-1. Overlapping regions are
		// allowed; getClockWorkSpdFac uses the first one that matches.
		ClockNotWork cd;
		cd = new ClockNotWork();
		
		cd.idx.x = x;
		cd.idx.y = y;
		cd.dimensions.x = width;
		cd.dimensions.y = height;
		cd.startTime = startingTime;
		cd.speedSlowDownFactor = slowDownFactor;

		lClockNotWork.Add(cd);
	}
	
	// The following function is called when a clockWork projectile time runs out and the enemies are supposed to resume their speed
	public static void ResumeEnemySpeedAtLocation(int x, int y, float startTime){
		// Removes only the first entry whose start cell and startTime are exactly equal to the
		// arguments, so callers must pass the same float they used when adding. With no match
		// nothing happens.
		for(int i=0; i<lClockNotWork.Count; i++){
			if(lClockNotWork[i].idx.x == x && lClockNotWork[i].idx.y == y && lClockNotWork[i].startTime == startTime){
				lClockNotWork.RemoveAt(i);
				break;
			}
		}
	}
	
    public static void addLadyBugDecoyFollower(GameObject decoy, LadyBugDecoyFollowerInterface lbf)
    {
        // Appends without a duplicate check, so the order of calls sets the formation order.
        if (ladybugDecoyList.ContainsKey(decoy))
        {
            ladybugDecoyList[decoy].Add(lbf);
        }
        else
        {
            List<LadyBugDecoyFollowerInterface> list = new List<LadyBugDecoyFollowerInterface>();
            list.Add(lbf);
            ladybugDecoyList.Add(decoy, list);
        }
    }

    public static void removeLadyBugDecoyFollower(GameObject decoy, LadyBugDecoyFollowerInterface lbf)
    {
        // A null decoy is ignored. An emptied list stays in the dictionary until
        // DetachBugToLadyBugDecoy removes the key.
        if (decoy != null && ladybugDecoyList.ContainsKey(decoy))
        {
            List<LadyBugDecoyFollowerInterface> list = ladybugDecoyList[decoy];
            list.Remove(lbf);
        }
    }
	
    /// <summary>
    /// Binds this bug to the first decoy that reaches it. The decoy's speed replaces the normal
    /// speed formula in getSpeed. Setting waypointHit and clearing the queue makes the next
    /// decideNextWaypoints call plan a goal through followLadyBugDecoy at once.
    /// </summary>
    public void AttachBugToLadyBugDecoy(GameObject aLadyBugTurretGameObject, float decoySpeed)
    {
        if (attractedToLadyBugDecoy)
            return; // may be already attracted by another ladybug turret - ignore

        if (BugType == E_BUG_TYPE.BUG_FLEA || BugType == E_BUG_TYPE.BUG_MOLECRICKET)
            return; // do not attract fleas
		
        this.decoySpeed = decoySpeed;
        attractedToLadyBugDecoy = true;

        ladybugDecoy = aLadyBugTurretGameObject;
		
		onAttractedToLadyBugDecoy();
		
        addLadyBugDecoyFollower(ladybugDecoy, this);
        waypointHit = true;
        wayPointList.Clear();
    }

    public static void DetachBugToLadyBugDecoy(GameObject aLadyBugTurretGameObject)
    {
        // Each follower's detach hook clears only its own flag and decoy field and does not touch
        // this list, so the foreach is not disturbed. The key is then removed entirely.
        if (ladybugDecoyList.ContainsKey(aLadyBugTurretGameObject))
        {
            List<LadyBugDecoyFollowerInterface> list = ladybugDecoyList[aLadyBugTurretGameObject];

            foreach (LadyBugDecoyFollowerInterface ibugsBehaviour in list)
            {
                ibugsBehaviour.onDetachedFromLadyBugDecoyInterface();
			}
            list.Clear();
			list = null;
            ladybugDecoyList.Remove(aLadyBugTurretGameObject);
        }
    }
	
	/// <summary>
	/// The current cell. The next follower in the formation reads it as its anchor.
	/// </summary>
	public Vector2Int getFollowerGoal(){
		return new Vector2Int(bugX, bugY);
	}
	
	public BehaviorStructs.MoveDir getMovingDirection()
	{
		return movingDir;
	}
	
    public void onAttractedToLadyBugDecoyInterface()
    {
		onAttractedToLadyBugDecoy();
	}
	
	public Vector3 followerPosition()
	{
		return transform.position;
	}
	
	protected virtual void onAttractedToLadyBugDecoy(){
	}
    public void onDetachedFromLadyBugDecoyInterface()
    {
		onDetachedFromLadyBugDecoy();
    }
	
	protected virtual void onDetachedFromLadyBugDecoy(){
            ladybugDecoy = null;
            attractedToLadyBugDecoy = false;
	}
	
	public void Start(){
        // Start runs once per component lifetime, unlike reset. For example, with gridBlkSize 1
        // the waypoint threshold is 0.5 and its square 0.25.
        mainCamera = Camera.mainCamera;
		mHealth = 1.0f;
		
		myMeshRenderer = GetComponent<MeshRenderer>();
		myMeshFilter = gameObject.GetComponent<MeshFilter>();
		
		uv = myMeshFilter.mesh.uv;
		
		
		waypointHitThreshold = Environment.gridBlkSize/2.0f;
		sqrWaypointHitThreshold = waypointHitThreshold*waypointHitThreshold;
		
	    // Start runs once per object, so this counts only bugs not yet listed alive. Pool
	    // objects are counted in getInactiveBugFromPool.
	    if (!aliveBugs.Contains(this))
	    {
	        if (aliveBugsStats.ContainsKey(BugType))
	        {
	            aliveBugsStats[BugType]++;
	        } else
	        {
	            aliveBugsStats[BugType] = 1;
	        }
	        aliveBugs.Add(this);
	    }

		
		// Shadows are kept only when enemies are not optimised and the level is not an air level.
		// In every other case the child is destroyed. A kept shadow is toggled later in
		// onGridCellChanged.
		if(!CommonData.OptimizeEnemies){
			Transform shadowTransform = transform.FindChild("shadow");
			if(shadowTransform != null && shadowTransform.gameObject != null){
				if(GameLogic.IsAirLevel){
					Destroy(shadowTransform.gameObject);
				}else{
					shadow = shadowTransform.gameObject;
					shadowMeshRenderer = shadow.GetComponent<MeshRenderer>();
					shadowEnabled = true;
				}
			}
		}else{
			Transform shadowTransform = transform.FindChild("shadow");
			if(shadowTransform != null && shadowTransform.gameObject != null){
				Destroy(shadowTransform.gameObject);
			}
		}

		// Loaded once into the static field and shared by all bugs.
		if(NotificationIconPrefab == null){
			NotificationIconPrefab = Resources.Load("Prefabs/NotificationIcon",typeof(GameObject)) as GameObject;
		}
	}
	
	/// <summary>
	/// Shows or hides the marker above the bug. A hide request for an icon type other than the
	/// current one is ignored, so hiding HEART leaves a STRESSED icon visible. The first call only
	/// creates the icon, hidden, and does not apply the request; later calls apply it. Scale
	/// depends on bug type.
	/// </summary>
	private void showNotificationIcon(bool visible, NotificationIcon.IconType itype) {
		if(!visible && curNotificationIcon != itype){
			// the switch occured
			return;
		}
		
		if(notificationIconEnabled){
			if(visible){
				if(BugType == E_BUG_TYPE.BUG_BEETLE){
					notificationIcon.transform.localScale = new Vector3(0.6f,0.4f,0f);
				}else if(BugType == E_BUG_TYPE.BUG_ASSASSIN_BUG || BugType == E_BUG_TYPE.BUG_EARWIG){
					notificationIcon.transform.localScale = new Vector3(0.5f,0.5f,0f);
				}else{
					notificationIcon.transform.localScale = new Vector3(0.3f,0.4f,0f);
				}

				notificationIcon.GetComponent<NotificationIcon>().setIconType(itype);

				curNotificationIcon = itype;
			}
			notificationIcon.renderer.enabled = visible;
		}else{
			createNotificationIcon();
		}
	}
	
	/// <summary>
	/// Subtracts the raw amount from health that starts at 1, so 0.25 removes a quarter. Health is
	/// clamped at 0; for example 1.0 minus 0.4 three times ends at 0. checkHealth kills the bug on
	/// the next frame.
	/// </summary>
	public void ReduceHealthOfInsect(float aReductionPercentage)
	{
		mHealth -= aReductionPercentage;
		
		if(mHealth < 0.0f)
		{
			mHealth = 0.0f;
		}
	}
	
	// call before destroy or deactive bug
	private void beforeDestroy(){
		// The count drops only when the bug was really in aliveBugs. A second call, such as
		// killBug followed by OnDestroy, leaves the count unchanged. The stat lookup runs only
		// after Remove succeeds.
		if(aliveBugs.Remove(this) && aliveBugsStats [BugType] > 0){
			// stat has to be greater than 0 - otherwise there is a problem with the logic
			aliveBugsStats[BugType]--;
		}
	    // The looping sound stops only when the last bug of this type is gone.
	    if (getNumberOfAliveBugs(BugType) <= 0)
		{
			AudioManager.Instance.StopEffect(continuedSound);
		}
	    removeLadyBugDecoyFollower(ladybugDecoy, this);
	    attractedToLadyBugDecoy = false;
	}
	
	public void OnDestroy(){
		// Drops the alive registration, then releases cached component references.
		beforeDestroy();
		animSpt = null;
		myMeshRenderer = null;
		myTransform = null;
		mainCamera = null;
		uv = null;
		myMeshFilter = null;
	}
	
	public static void ResetAllBugs(bool restoreLarva){
		// FindGameObjectsWithTag returns only active objects, so bugs already pooled are skipped.
		// With restoreLarva, frozen bugs stay where they are. Botfly larvae are sent back to a
		// random column from 10 to 21 (the int Range excludes 22) at row 48 and reset. Every other
		// bug is pooled.
		GameObject[] bugs = GameObject.FindGameObjectsWithTag("enemy"); // size ~ Environment.totalLevelBugs
	    for (int i = 0; i < bugs.Length; i++)
	    {
			if(restoreLarva){
				if(bugs[i].GetComponent<BugsBehavior>().mIsInsectFrozen){ // this is a frozen larva
					continue;
				}
				if(bugs[i].GetComponent<BugsBehavior>().BugType == E_BUG_TYPE.BUG_BOTFLY_LARVA){
					// the botfly larva is the only bug type moving prepositioned waypoints, so this has to be taken into account
					int startx = UnityEngine.Random.Range(10,22);
					bugs[i].GetComponent<BotFlyLarva>().initialPosition(startx, 48);
					bugs[i].transform.position = BehaviorStructs.getGridPoint(startx, 48);
					bugs[i].GetComponent<BotFlyLarva>().reset();
					continue;
				}
			}
			bugs[i].GetComponent<BugsBehavior>().destroyBug();
	    }
	}

	//Event Handlers
	public static void OnWaveStarted(object sender, EventArgs e)
	{
	}
	
	/// <summary>
	/// Per-level setup: clears spider webs and clockwork regions. flyingOffsetVector is a half-unit
	/// vector pointing from grid cell (15,25) toward the main camera. The level's insect speed
	/// factor is loaded here.
	/// </summary>
	public static void BugsInitialize(){
		SpiderWeb.DestroySpiderWebs();
		lClockNotWork.Clear();

		if(GameLogic.IsAirLevel){
			Bee.initializeFlowerTops();
		}

		flyingOffsetVector = (((Vector3)Camera.mainCamera.transform.position) - BehaviorStructs.getGridPoint(15, 25)).normalized*0.5f;
		
		EnvironmentInfo lcEnvironmentInfo = LevelMetaData.getEnvironment(GameLogic.CurrentLevel, GameLogic.CurrentEnvironment);
		fLevelInsectSpdFac = lcEnvironmentInfo.fInsectSpeedMultiplier;
	}
	
	/// <summary>
	/// When attached to a decoy, speed grows with distance to the goal, capped at two blocks. The
	/// factor is 1 + d/(8·blk), so it ranges from 1 to 1.25; at d of one block it is 1.125.
	/// bugToGoal is refreshed in removingFixedUpdate just before this call. Otherwise speed is the
	/// product of the base speed, global and level factors, the mud or web halving, and the
	/// clockwork factor.
	/// </summary>
	protected virtual float getSpeed(){
		if(attractedToLadyBugDecoy){
			return (decoySpeed*GameLogic.SpeedScaleFactor)*(1f + Mathf.Clamp(bugToGoal.magnitude, 0f, 2f*Environment.gridBlkSize)/(8f*Environment.gridBlkSize));
		}
		
		fPrivateSpeedFac = 1f;
		if(mudTileFlag || onSpiderWeb){
			fPrivateSpeedFac = 0.5f;
		}
		
	    return (fSpeed * GameLogic.SpeedScaleFactor * fLevelInsectSpdFac *  fPrivateSpeedFac * clockNotWorkSpeedFac);
	}

	protected void DebugLog(string str){
		if(bDebugOutput){
			DebugLogger.DEBUG_INFO(E_DEBUG_LEVEL.E_DEBUG_INFO, str);
		}
	}
	
	/// <summary>
	/// Pools every active ladybug with no die effect, die call or coin drop.
	/// </summary>
	public static void ResetAllLadybugs()
	{
		GameObject[] bugs = GameObject.FindGameObjectsWithTag("ladybug");
	    for (int i = 0; i < bugs.Length; i++)
	    {
	        killBug(bugs[i], false, false);
	    }
	}
	
	public static void KillAllBugs()
	{
		// Same as ResetAllLadybugs, for every active enemy.
		GameObject[] bugs = GameObject.FindGameObjectsWithTag("enemy");
	    for (int i = 0; i < bugs.Length; i++)
	    {
	        killBug(bugs[i], false, false);
	    }
	}
	
	/// <summary>
	/// Treated as a weapon kill, so effects, die and coin drops apply.
	/// </summary>
	public static void killBug(GameObject bug, bool killedByPlayer)
	{
	    killBug(bug, killedByPlayer, true);
	}

	/// <summary>
	/// Runs in this order: player-kill statistics, the earwig and assassin-bug counter, die effects
	/// and coins for weapon or player kills, then beforeDestroy, deactivation and pooling. The
	/// counter counts only while achievement 8 is not yet achieved, and the unlock call runs once
	/// it reaches 1000.
	/// </summary>
	public static void killBug(GameObject bug, bool killedByPlayer, bool weaponkilled)
	{
		if(bug == null) return;
		
		E_BUG_TYPE lBt;
		BugsBehavior bi = bug.GetComponent<BugsBehavior>();
		lBt = bi.BugType;
		if(killedByPlayer){
			CommonData.AddEnemyKilledByPlayer(lBt);
		}
		
		if(!AutoSaveManager.Instance.isAchievementAchieved(8))
		{
			if(weaponkilled &&( bi.BugType == E_BUG_TYPE.BUG_EARWIG ||bi.BugType == E_BUG_TYPE.BUG_ASSASSIN_BUG))
			{
				GameLogic.sGameLogic.GenericUserProfile.iAntidote ++;
				if(GameLogic.sGameLogic.GenericUserProfile.iAntidote >= 1000)
					AchievementManager.unlockAchievement("", ACHIEVEMENT_TYPES.ACHIEVEMENT_ANTIDOTE, 0f);
			}
		}
	    
		if(bi != null)
		{
			if(weaponkilled || killedByPlayer)
			{
				if (bi.mDieEffect_Prefab)
				{
					GenericEffectRoutines.Instance.enqueueExplosion(bug.transform.position, bi.mDieEffect_Prefab);
				}
				bi.die(killedByPlayer);
				
				// Random.Range(0, 99) returns 0 to 98. A configured percentage of 10 therefore
				// drops a coin on rolls 0 to 9, which is 10 of 99 rolls.
				if(Environment.mCoinDropPercentage.ContainsKey((int)bi.BugType) &&  Environment.mCoinDropPercentage[(int)bi.BugType] > UnityEngine.Random.Range(0, 99))
				{
					DroppingCoinsManager.StartNewCoin(bi.transform.position);
				}
			}
		}
		
		bi.beforeDestroy();
		bug.SetActiveRecursively(false);
	    addToBugPool(bug, lBt);
	}

	/** this function is made so that bug objects are not destroyed */
	public static void sendToInactivePool(GameObject bug, E_BUG_TYPE type)
	{
		// Pools the bug without die effects, die hooks, statistics or coins.
		BugsBehavior bi = bug.GetComponent<BugsBehavior>();
		bi.beforeDestroy();
		bug.SetActiveRecursively(false);
		addToBugPool(bug, type);
	}

	private static void addToBugPool(GameObject obj, E_BUG_TYPE type)
	{
		List<GameObject> bugList;
		if (inactiveBugs.ContainsKey(type))
		{
			bugList = inactiveBugs[type];
		}
		else
		{
			bugList = new List<GameObject>();
			inactiveBugs.Add(type, bugList);
		}
		if(!bugList.Contains(obj))
			bugList.Add(obj);
		
	}
	
	public static int getNumberOfInactiveBugs(E_BUG_TYPE bType){
		List<GameObject> l = null;
		if (inactiveBugs.ContainsKey(bType)){
			l = inactiveBugs[bType];
		}
		if(l != null)
		{
			return l.Count;
		}
		return 0;
	}

	/// <summary>
	/// Returns this bug to the inactive pool; the GameObject itself is not destroyed.
	/// </summary>
	protected void destroyBug()
	{
		sendToInactivePool(gameObject, BugType);
	}
	
	/// <summary>
	/// Destroys every alive and pooled bug and clears all registries. Unity's Destroy is deferred
	/// to the end of the frame, so when OnDestroy later runs beforeDestroy, aliveBugs is already
	/// empty and the counts stay at zero.
	/// </summary>
	public static void DestroyBugPool()
	{
		FleaSpawnStrategy.nullifyFlea();
		MoleCricketSpawnStrategy.nullifyMoleCricket();
		foreach (BugsBehavior lBug in aliveBugs)
		{
			if(lBug.gameObject != null)
			{
				Destroy(lBug.gameObject);
			}
		}
		aliveBugs.Clear();
		aliveBugsStats.Clear();

	    foreach (KeyValuePair<E_BUG_TYPE, List<GameObject>> entry in inactiveBugs)
	    {
	        foreach (GameObject t in entry.Value)
	        {
	            Destroy(t);
	        }
	        entry.Value.Clear();
	    }
	    inactiveBugs.Clear();
	}

	public static void BugPoolStatus()
	{
		foreach (BugsBehavior lBug in aliveBugs)
		{
			if(lBug.gameObject != null)
			{
		        DebugLogger.DEBUG_INFO("AliveBug: " + lBug.BugType);
			}
		}
	    foreach (KeyValuePair<E_BUG_TYPE, List<GameObject>> entry in inactiveBugs)
	    {
	        DebugLogger.DEBUG_INFO("PoolEntry: " + entry.Key + " " + entry.Value.Count);
	    }
	}

	/// <summary>
	/// Takes the oldest pooled object of the type and counts it as alive at once. Returns null when
	/// the pool is empty. The object is still inactive, and the caller activates it, which runs
	/// reset through OnEnable.
	/// </summary>
	public static GameObject getInactiveBugFromPool(E_BUG_TYPE type)
	{
		List<GameObject> bugList = null;
		if (inactiveBugs.ContainsKey(type))
		{
			bugList = inactiveBugs[type];
		}
		else
		{
			bugList = new List<GameObject>();
			inactiveBugs.Add(type, bugList);
			if (bugList.Count > 0)
			{
				DebugLogger.DEBUG_INFO("Count is greater than zero");
			}
		}
		
		GameObject go = null;
		
		if (bugList.Count > 0)
		{
			go = bugList[0];
			bugList.RemoveAt(0);
			if (aliveBugsStats.ContainsKey(type))
			{
				aliveBugsStats[type]++;
			}
			else
			{
				aliveBugsStats[type] = 1;
			}

			if (go != null)
			{
				BugsBehavior bi = go.GetComponent<BugsBehavior>();
				if (bi != null)
				{
					aliveBugs.Add(bi);
				}
				else
				{
					DebugLogger.DEBUG_INFO("---------------Bugsbehaviour is NULL---------------");
				}
			}
			else
			{
				DebugLogger.DEBUG_INFO("---------------go is NULL---------------");
			}
		}
		
		return go;
	}

	// The following function could be used to instantiate n number of bugs of type bType at the start of the level
	public static void PreInstantiateBugs(E_BUG_TYPE bType, GameObject bugPrefab, int num)
	{
		// Tops the pool up to num objects. With num 10 and 4 already pooled, 6 are created; if the
		// pool already holds num or more, nothing is created. New objects are deactivated straight
		// away and never counted as alive.
		int diff = num - getNumberOfInactiveBugs(bType);
		for(int i=0;i<diff;i++){
			GameObject obj = Instantiate(bugPrefab) as GameObject;
			obj.SetActiveRecursively(false);
			addToBugPool(obj, bType);
		}
	}
	
	protected void SetupAnimation()
	{
		// Without an AnimComp the bug is marked not animating and keeps its current material.
		animSpt = GetComponent<AnimComp>();

		if (animSpt == null)
		{
			bAnimating = false;
			return;
		}
		
		Material lMat = animSpt.ApplyNewAnimation(0);

	    if (lMat)
	    {
	        GetComponent<MeshRenderer>().sharedMaterial = lMat;
	    }
		
		animSpt.SetAnimSpeed(fAnimationSpeed);
		animSpt.StartAnim(true);		
	}
	
	/* frozen insect ice cube fuction */
	public void FreezeInsect(GameObject aFrozenInsect_Prefab)
	{
	    // A second call while frozen does nothing. Setting bSTOP halts movement in
	    // removingFixedUpdate. The overlay is placed at the current position facing the camera.
	    // While frozen, onGridCellChanged skips the snow-plant area check.
	    if (!mIsInsectFrozen)
	    {
	        mIsInsectFrozen = true;
	        Quaternion lFacingWRTCamera = CommonData.GetQuaternionRotationFacingTowardsCamera();
	        mFrozenInsectOverlayInstance = Instantiate(aFrozenInsect_Prefab, gameObject.transform.position, lFacingWRTCamera) as GameObject;
	        AudioManager.Instance.PlayEffect("Seed_Explode");
	        bSTOP = true;
	    }
	}

	public void UnFreezeInsect()
	{
	    // Removes the overlay and lets the bug move again; does nothing when not frozen.
	    if (mIsInsectFrozen)
	    {
	        mIsInsectFrozen = false;
	        Destroy(mFrozenInsectOverlayInstance);
	        bSTOP = false;
	    }
	}

	public virtual void die(bool playerKilled){
        // Leaves the decoy formation first. UnFreezeInsect and the before-dead event run only when
        // at least one handler is registered. Deactivating the object afterwards stops further
        // Update calls.
        if (attractedToLadyBugDecoy)
        {
            removeLadyBugDecoyFollower(ladybugDecoy, this);
        }
	    
		if(mOnBeforeInsectDead != null)
		{
			UnFreezeInsect();
			mOnBeforeInsectDead(gameObject, 1);
		}
		
		gameObject.active = false;
	}
	
	public static float getClockWorkSpdFac(int x, int y){
		// Returns the factor of the first region containing the cell, else 1. For example, a
		// region at (4,6) of size 3×2 covers x 4–6 and y 6–7, so (6,7) is slowed and (7,7) is not.
		if(lClockNotWork.Count <= 0) return 1.0f;
		
		foreach(ClockNotWork cd in lClockNotWork){
			if(x >= cd.idx.x && x <= cd.idx.x+cd.dimensions.x -1 && y >= cd.idx.y && y <= cd.idx.y+cd.dimensions.y -1){
				return cd.speedSlowDownFactor;
			}
		}
		return 1.0f;
	}

	private bool checkForCollisionWithProjectiles()
	{
		bool lbBugPosCalCulated = false;
		// Two stages. First a cheap world check compares the squared distance against 5 ×
		// gridBlkSize. Only then does it do a screen-space test with isBugHit, using the screen
		// position stored on the static projectileController. The first hit triggers the collision
		// hook and ends the scan.
		foreach (ProjectileController it in projectiles)
		{
			if(it != null && it.gameObject.active && myTransform != null){
				if(((Vector3)(it.transform.position - myTransform.position)).sqrMagnitude < Environment.gridBlkSize*5.0f){
					vProjectilePosOnScreen = projectileController.myOnScreenPosition;
					if(!lbBugPosCalCulated) {
						vBugPosOnScreen = mainCamera.WorldToScreenPoint(myTransform.position);
					}
					vProjectilePosOnScreen.z = 0;
					vBugPosOnScreen.z = 0;
					
					if(isBugHit(vBugPosOnScreen, vProjectilePosOnScreen)){
						onCollisionWithProjectile(it);
						return true;
					}
				}
			}
		}
		return false;
	}

	public static void addProjectile(ProjectileController p) {
		if(!projectiles.Contains(p)){
			projectiles.Add(p);
		}
	}
	
	public static void removeProjectile(ProjectileController p) {
		projectiles.Remove(p);
	}
	
	public void enqueueCrumbs(params BehaviorStructs.MoveDir[] dirs) {
		// Appends crumbs built from the current goal position and directions, in the order the
		// dirs are given.
		BehaviorStructs.generateCrumbs(goalCrumb.pos, movingDir, lastDir, wayPointList, dirs);
	}
	
	/// <summary>
	/// Hook called when the waypoint queue is empty. Subclasses enqueue new crumbs here; the base
	/// adds none, so the bug stops at its last goal.
	/// </summary>
	protected virtual void updateGoals(int xx, int yy){
		return;
	}
	
	protected virtual void positionUpdated(){
		return;
	}

	protected virtual Vector3 getGridPoint(int x, int y){
		return BehaviorStructs.getGridPoint(x,y);
	}
	
	protected virtual Vector2Int pointToIndexInt(Vector3 v){
		return BehaviorStructs.pointToIndexInt(v);
	}
	
	/// <summary>
	/// Only ground-moving bugs react to tiles: mud and spider webs set the flags that halve speed
	/// in getSpeed. For other bugs the mud flag is cleared and onSpiderWeb keeps its value.
	/// </summary>
	protected virtual void checkForTileEffect(int x, int y){
		mudTileFlag = false;
		if(groundMovingBug){
			if(Environment.getBlockTileType(x,y) == E_TILE_TYPE.TILE_MUD){
				mudTileFlag = true;
			}else{
				mudTileFlag = false;
			}
			
			if(Environment.hasSpiderWeb(x, y)){
				onSpiderWeb = true;	
			}else{
				onSpiderWeb = false;
			}
		}
	}
	
	protected void createExplosion(Vector3 pos){
		if(projectileController != null){
			projectileController.CreateExplosion(pos);
		}
	}
	
	protected virtual void onBugCollision(BugsBehavior bug){
	}
	
	/// <summary>
	/// Runs once per cell change, from decideNextWaypoints. It throttles the repeating sound and
	/// handles shadows. It refreshes the decoy heart icon, forcing a re-plan each cell. It fires
	/// weapon-area handlers for non-ladybugs. For ground bugs it recomputes the clockwork and tile
	/// slowdowns and the stressed icon.
	/// </summary>
	protected virtual void onGridCellChanged(int oldX, int oldY, int newX, int newY){
		if(continuedSound != String.Empty){
			updateSound();
		}
		if(!CommonData.OptimizeEnemies){
			if(!groundMovingBug && !GameLogic.IsAirLevel){
				// A cell counts as having a block when its block position differs from
				// BehaviorStructs.zero. The shadow hides when the bug leaves such a cell and shows
				// when it enters one.
				bool oldBlk = Environment.getBlock(oldX, oldY).pos != BehaviorStructs.zero;
				bool newBlk = Environment.getBlock(newX, newY).pos != BehaviorStructs.zero;
				if(oldBlk && !newBlk){
					if(shadowMeshRenderer != null){
						shadowMeshRenderer.enabled = false;
					}
				}else if(!oldBlk && newBlk){
					if(shadowMeshRenderer != null){
						shadowMeshRenderer.enabled = true;
					}
				}
			}
		}
		if(attractedToLadyBugDecoy){
			showNotificationIcon(true,NotificationIcon.IconType.HEART);
			waypointHit = true;
		}else{
			showNotificationIcon(false,NotificationIcon.IconType.HEART);
		}
        if (meBugType != E_BUG_TYPE.BUG_LADYBUG)
        {
			// Weapon IDs used here: 3, 2, 18, 5, 6 and 8. Each check runs only while
			// WeaponsManager reports that weapon on the field.
			if(WeaponsManager.mIsSnapDragonTurretOnGameField)
	            CheckIfNearTurret(3, newX, newY, gameObject, 1);
			if(WeaponsManager.mIsSunFlowerTurretOnGameField)
	            CheckIfNearTurret(2, newX, newY, gameObject, 1);
			
			if(WeaponsManager.mIsFireTosserBurnEffectOnGameField)
	            CheckIfNearTurret(18, newX, newY, gameObject, 1);
			
			if(!mIsInsectFrozen)
			{
				if(WeaponsManager.mIsSnowPPTurretOnGameField)
		            CheckIfNearTurret(5, newX, newY, gameObject, 1);
			}
			
			if(WeaponsManager.mIsGnomeBeamTurretOnGameField)
	            CheckIfNearTurret(6, newX, newY, gameObject, 1);
			
			if(WeaponsManager.mIsGnomeMaxiMeTurretOnGameField)
	            CheckIfNearTurret(8, newX, newY, gameObject, 1);
        }
		if(groundMovingBug){
			clockNotWorkSpeedFac = getClockWorkSpdFac(newX,newY);
			checkForTileEffect(newX, newY);
			
			// The stressed icon appears only while the bug's own mesh is visible.
			if(onSpiderWeb || mudTileFlag || clockNotWorkSpeedFac < 1.0f){
				showNotificationIcon(myMeshRenderer.enabled, NotificationIcon.IconType.STRESSED);
			}else{
				showNotificationIcon(false, NotificationIcon.IconType.STRESSED);
			}
		}
	}

	/// <summary>
	/// At zero health the bug is killed as not player-killed and pooled. Callers return right away
	/// when this gives true.
	/// </summary>
	private bool checkHealth(){
		if(mHealth <= 0){
			killBug(gameObject, false);
			gameObject.active = false;
			return true;
		}
		return false;
	}

	/** Used for calculating the appropriate index for the follower to to be at
	 * The first one will be in a position to grab the general
	 * The second one will try follow the one a head of it, in a formation.
	 * If there is not one a head, it will attempt to the general.
	 */
	public static Vector2Int getLadyBugDecoyFollowerGoal(GameObject decoy, LadyBugDecoyFollowerInterface lbf) {
        // Index 0 aims at the cell two blocks from the decoy toward the follower. Any later index
        // aims two columns from the goal of the entry before it, +2 when that entry moves RIGHT,
        // else −2; for example a predecessor at (10,5) moving RIGHT gives (12,5). An unlisted
        // follower or decoy yields (0,0).
        if (ladybugDecoyList.ContainsKey(decoy)) {
            List<LadyBugDecoyFollowerInterface> list = ladybugDecoyList[decoy];
			int index = list.IndexOf(lbf);
            if (index == 0)
            {
                //first one.
                return BehaviorStructs.pointToIndexInt(decoy.transform.position + Environment.gridBlkSize*2*(lbf.followerPosition() - decoy.transform.position).normalized);
            }else if(index > 0){
                // not the first one, follow the one a head of it.
				Vector2Int g = list[index-1].getFollowerGoal();
                if (list[index-1].getMovingDirection()==BehaviorStructs.MoveDir.RIGHT)
                {
                    return new Vector2Int(g.x+2,g.y);
                }else{
                    return new Vector2Int(g.x-2,g.y);
                }
            }
        }
        return zeroVectorInt;
    }

    /// <summary>
    /// Enqueues one crumb toward the formation goal, using the current cell when the goal is (0,0).
    /// The move direction comes from comparing goal and current columns, and an equal column keeps
    /// the current direction.
    /// </summary>
    protected void followLadyBugDecoy()
    {
        if(ladybugDecoyList.ContainsKey(ladybugDecoy)){
			Vector2Int gInt = getLadyBugDecoyFollowerGoal(ladybugDecoy, this);
			if(gInt.x == zeroVectorInt.x && gInt.y == zeroVectorInt.y)
			{
				// first time setting up, as this is not enough room to identify it by the position of the leobug
				gInt.x = bugX;
				gInt.y = bugY;
			}
            BehaviorStructs.Crumb c = new BehaviorStructs.Crumb();
            c.pos = BehaviorStructs.getGridPoint(gInt.x, gInt.y);
            c.lastDir = movingDir;
			
            if (gInt.x == bugX)
            {
                c.movingDir = movingDir;
            }else if(gInt.x > bugX){
                c.movingDir = BehaviorStructs.MoveDir.RIGHT;
            }else{
                c.movingDir = BehaviorStructs.MoveDir.LEFT;
            }
			wayPointList.Enqueue(c);
            waypointHit = true;

        }
    }
    
	/// <summary>
	/// Under OptimizeEnemies the grid index is recomputed only when the post-incremented counter
	/// exceeds 2, which is every fourth call; otherwise the cached bugX and bugY are reused. The
	/// goal test ignores height. A goal is taken when it is reached or when waypointHit forces it.
	/// </summary>
	protected virtual void decideNextWaypoints(Vector3 mypos) {
		if(checkHealth()){
			return;
		}
		iidx.x = bugX; iidx.y = bugY;
		if(CommonData.OptimizeEnemies){
			if(gridPosUpdateCounter++ > 2){
				gridPosUpdateCounter = 0;
				iidx = pointToIndexInt(mypos);
			}
		}else{
			iidx = pointToIndexInt(mypos);
		}
		
		if(bugX != iidx.x || bugY != iidx.y){
			// onGridCellChanged sets a flag so that side effects of moving between cells are handled e.g. energy draining
			onGridCellChanged(bugX, bugY, iidx.x, iidx.y);
		}
		bugX = iidx.x; bugY = iidx.y;
		
		/*
		 * Determine if bug is close to the goal by the squared distance from this position to the goal
		 */
		Vector3 diff = goalCrumb.pos - mypos;
		diff.y = 0.0f;		
		float sqrMag = diff.sqrMagnitude;

		if(waypointHit || sqrMag < sqrWaypointHitThreshold){
			if(BugType == E_BUG_TYPE.BUG_TYPE_START){
				int cnt = getNumberOfAliveBugs(BugType);
				// For BUG_TYPE_START the animation speed factor is twice the number alive, so 3
				// alive gives 6.
				if(animSpt != null){
					animSpt.setSpeedFactor(cnt*2);
				}
			}
			
			if(wayPointList.Count < 1){ // If the Dequeue is empty
				// The refill uses the cell of the goal just reached, not the bug's own cell.
				iidx = pointToIndexInt(goalCrumb.pos);
				if(attractedToLadyBugDecoy)
                {
                    followLadyBugDecoy();
                }else{
                	updateGoals(iidx.x, iidx.y);
				}
			}
			if(wayPointList.Count > 0){
				waypointHit = false;

				BehaviorStructs.Crumb c = wayPointList.Dequeue();

				// set goal to dequeued crumb
				goalCrumb = c;
				
				// The direction is computed before the goal's height is replaced with fBugHeight.
				setBugGoal(goalCrumb.pos);

				goalCrumb.pos.y = fBugHeight;

				// set walking direction to dequeued crumb
				movingDir = goalCrumb.movingDir;
				
				lastDir = goalCrumb.lastDir;
			}
		}
	}
	
	protected virtual void updateMaterial(){
	}

	private void UpdateAnimation(){
	}
	
	
	/// <summary>
	/// Stores the goal and the flattened unit direction to it from the current position. A goal
	/// directly above or below the bug gives a zero vector.
	/// </summary>
	protected void setBugGoal(Vector3 goal){
		toGoalNormal = goal - transform.position;
		toGoalNormal.y = 0.0f;
		toGoalNormal = toGoalNormal.normalized;
		goalCrumb.pos = goal;
	}
	
	/// <summary>
	/// Plays at most once per bug per interval of period × ceil(alive/3). For example, 7 alive with
	/// period 2 gives 2 × 3 = 6 seconds. Under OptimizeEnemies only every fourth call gets as far
	/// as the timing check.
	/// </summary>
	private void updateSound(){
		if(CommonData.OptimizeEnemies){
			if(updateSoundCounter++ < 3){
				return;
			}
			updateSoundCounter = 0;
		}
		int iNumBugsAlive = BugsBehavior.getNumberOfAliveBugs(BugType);
		if(iNumBugsAlive <= 0)
			return;
		
		float period = 2.0f;
		if(BugType == E_BUG_TYPE.BUG_TYPE_START){
			period = 0.3f;
		}
		if(Time.time - lastTimePlayedSound > period*Mathf.CeilToInt(iNumBugsAlive/3f)){
			AudioManager.Instance.PlayEffect(continuedSound, false);
			lastTimePlayedSound = Time.time;
		}
	}
	
	/// <summary>
	/// Moves along toGoalNormal at speed × deltaTime, clamped to the remaining distance so the bug
	/// never overshoots. Inside the waypoint threshold it stops moving and leaves the next step to
	/// decideNextWaypoints. When bSTOP is set, neither the move nor positionUpdated runs.
	/// </summary>
	private void removingFixedUpdate(){
		Vector3 mypos = transform.position;
		if(bSTOP) return;
		bugToGoal = ((Vector3)goalCrumb.pos - mypos);
		bugToGoal.y = 0.0f;
		
		Vector3 fMove = bugToGoal;
		fMove = (toGoalNormal * Time.deltaTime * getSpeed());
		float sqrMagBug = bugToGoal.sqrMagnitude;
		
		if(sqrMagBug >= sqrWaypointHitThreshold){
			if(fMove.sqrMagnitude > bugToGoal.sqrMagnitude){
				fMove = bugToGoal;
			}
			transform.Translate(fMove,Space.World);
		}
		
		positionUpdated();
	}
	
	protected virtual void onCollisionWithPlayer(GnomeController gc){
		if(gc != null){
			CommonData.skEndLevelStatistics.mBugKilledPlayer = BugType;
			gc.die();
		}
	}
	
	/// <summary>
	/// Axis-aligned box test in screen pixels: both x and y must differ by less than
	/// fClampingThreshold.
	/// </summary>
	protected virtual bool isBugHit(Vector3 bugPosOnScr, Vector3 projPosOnScr) {
		return (Math.Abs(projPosOnScr.x - bugPosOnScr.x) < fClampingThreshold && Math.Abs(projPosOnScr.y - bugPosOnScr.y) < fClampingThreshold);
	}
	
	protected virtual void onCollisionWithProjectile(ProjectileController pc){
		if(pc != null){
			pc.bugCollided(gameObject);
		}
	}

	/// <summary>
	/// Order matters: move first, then kill if health is gone, so a dead bug plans no waypoints.
	/// Player collision is skipped once the player has no lives left.
	/// </summary>
	private void Update(){
		
		removingFixedUpdate();
		if(checkHealth()){
			return;
		}
		Vector3 mypos = transform.position;
		decideNextWaypoints(mypos); // Bug behavior of deciding the waypoints
		updateMaterial(); // handles the rotation use

		if(gnomeController.mPlayerLifeCount <= 0) {
			return;
		}
		
		if( checkCollisionWithPlayer(playerTransform.position, mypos)){
			AudioManager.Instance.PlayEffect("BugsHittingPlayer");
			onCollisionWithPlayer(gnomeController);
		}
	}
	
	/// <summary>
	/// Update passes world positions here. The squared distance is compared with gridBlkSize; with
	/// gridBlkSize 1 a hit needs the bug within 1 unit of the player.
	/// </summary>
	protected virtual bool checkCollisionWithPlayer(Vector3 onScreenPosInsect, Vector3 onScreenPosPlayer){
		if(((Vector3)(onScreenPosInsect - onScreenPosPlayer)).sqrMagnitude < Environment.gridBlkSize) return true;
		
		return false;
	}
	
	/// <summary>
	/// Adds the handler to the before-dead event raised in die.
	/// </summary>
	public static void RegisterCallbackForInsectDieEvent(float aStartingTime,WeaponEventHandler aEventHandler, int aWeaponID)
	{
		mOnBeforeInsectDead += aEventHandler;
	}
	
	/// <summary>
	/// Records the region in the weapon's list and subscribes the handler to its event. An unknown
	/// weapon ID stores nothing.
	/// </summary>
	public static void StartWeaponEffect(int aStartRow, int aStartColumn, int aRows, int aColumns, float aStartingTime, WeaponEventHandler aEventHandler, int aWeaponID)
	{
		SGridRegion lAreaOfEffect;
		lAreaOfEffect = new SGridRegion();
		
		lAreaOfEffect.mGridStartRowValue = aStartRow;
		lAreaOfEffect.mGridStartColumnValue = aStartColumn;
		
		lAreaOfEffect.mTotalRows = aRows;
		lAreaOfEffect.mTotalColumns = aColumns;
		
		lAreaOfEffect.mStartTime = aStartingTime;

		List<SGridRegion> lpSelectedArrayList = null;
		WeaponEventHandler lpEventHandlerClassObject = null;
		
		GetSelectedWeaponArrayVariableFrom(aWeaponID, ref lpSelectedArrayList, ref lpEventHandlerClassObject);

		switch(aWeaponID)
		{
			case 3:
	            mArrayOfSnapDragonAreaOfEffect.Add(lAreaOfEffect);
	            mSnapDragonEventHandler += aEventHandler;
				break;
			case 2:
	            mArrayOfSunFlowerAreaOfEffect.Add(lAreaOfEffect);
	            mSunFlowerEventHandler += aEventHandler;
				break;

			case 18:
	            mArrayOfFireTosserAreaOfEffect.Add(lAreaOfEffect);
	            mFireTosserEventHandler += aEventHandler;
				break;

			case 5:
	            mArrayOfSnowPlantAreaOfEffect.Add(lAreaOfEffect);
	            mSnowPlantEventHandler += aEventHandler;
				break;
			case 6:
	            mArrayOfGnomBeamAreaOfEffect.Add(lAreaOfEffect);
	            mGnomeBeamEventHandler += aEventHandler;
				break;
			case 8:
	            mArrayOfMaxiMeAreaOfEffect.Add(lAreaOfEffect);
	            mMaxiMeEventHandler += aEventHandler;
				break;
			default:
				break;
		}
	}
	
	/** End the weapon including the grid area and the event handler which get being used when the timer runs out.*/
	public static void EndWeaponEffect(int aStartRow, int aStartColumn, float aStartingTime, WeaponEventHandler aEventHandler, int aWeaponID)
	{
		List<SGridRegion> lpSelectedArrayList = null;
		WeaponEventHandler lpEventHandlerClassObject = null;
		
		GetSelectedWeaponArrayVariableFrom(aWeaponID, ref lpSelectedArrayList, ref lpEventHandlerClassObject);

		for(int i = 0; i < lpSelectedArrayList.Count; i++)
		{
	        if (lpSelectedArrayList[i].mGridStartRowValue == aStartRow && lpSelectedArrayList[i].mGridStartColumnValue == aStartColumn && lpSelectedArrayList[i].mStartTime == aStartingTime)
	        {
	            lpSelectedArrayList.RemoveAt(i);
				
				switch(aWeaponID)
				{
					case 3:
						mSnapDragonEventHandler -= aEventHandler;
						break;
					case 2:
						mSunFlowerEventHandler -= aEventHandler;
						break;

					case 18:
						mFireTosserEventHandler -= aEventHandler;
						break;

					case 5:
						mSnowPlantEventHandler -= aEventHandler;
						break;
					case 6:
						mGnomeBeamEventHandler -= aEventHandler;
						break;
					case 8:
						mMaxiMeEventHandler -= aEventHandler;
						break;
					default:
						break;
				}
				
			    break;
	        }
		}
	}
	
	/// <summary>
	/// Invokes the weapon's handler at most once per call, even when several regions overlap. A
	/// region starting at row 4, column 10 with 3 rows and 2 columns covers x 10–11 and y 4–6.
	/// </summary>
	public static void CheckIfNearTurret(int aWeaponID, int aGridPositionX, int aGridPositionY, GameObject aGameObject, int aEventGeneratorID)
	{
		WeaponEventHandler lpEventHandlerClassObject = null;
		List<SGridRegion> lpSelectedArrayList = null;
		
		GetSelectedWeaponArrayVariableFrom(aWeaponID, ref lpSelectedArrayList, ref lpEventHandlerClassObject);

		if(lpSelectedArrayList.Count <= 0)
		{
			return; //no weapon found
		}

		foreach(SGridRegion lCurrentGridRegion in lpSelectedArrayList)
		{
            if (aGridPositionX >= lCurrentGridRegion.mGridStartColumnValue && aGridPositionX <= lCurrentGridRegion.mGridStartColumnValue + lCurrentGridRegion.mTotalColumns -1 && aGridPositionY >= lCurrentGridRegion.mGridStartRowValue && aGridPositionY <= lCurrentGridRegion.mGridStartRowValue + lCurrentGridRegion.mTotalRows - 1)
            {
                lpEventHandlerClassObject(aGameObject, aEventGeneratorID);
                break;
            }
		}
	}

	/// <summary>
	/// Returns a weapon's region list and a snapshot of its event delegate through the ref
	/// parameters. Unknown IDs leave both unchanged.
	/// </summary>
	private static void GetSelectedWeaponArrayVariableFrom(int aWeaponID, ref List<SGridRegion> aSelectedArrayList, ref WeaponEventHandler aEventHandlerClassObject)
	{
		switch(aWeaponID)
		{
			case 3:
				aSelectedArrayList = mArrayOfSnapDragonAreaOfEffect;
				aEventHandlerClassObject = mSnapDragonEventHandler;
				break;
			case 2:
				aSelectedArrayList = mArrayOfSunFlowerAreaOfEffect;
				aEventHandlerClassObject = mSunFlowerEventHandler;
				break;

			case 18:
				aSelectedArrayList = mArrayOfFireTosserAreaOfEffect;
				aEventHandlerClassObject = mFireTosserEventHandler;
				break;

			case 5:
				aSelectedArrayList = mArrayOfSnowPlantAreaOfEffect;
				aEventHandlerClassObject = mSnowPlantEventHandler;
				break;
			case 6:
				aSelectedArrayList = mArrayOfGnomBeamAreaOfEffect;
				aEventHandlerClassObject = mGnomeBeamEventHandler;
				break;
			case 8:
				aSelectedArrayList = mArrayOfMaxiMeAreaOfEffect;
				aEventHandlerClassObject = mMaxiMeEventHandler;
				break;
			default:
				break;
		}
	}

	/// <summary>
	/// Creates the icon once, parented to the bug at a fixed local offset and hidden. From then on
	/// showNotificationIcon only changes its type, scale and visibility.
	/// </summary>
	private void createNotificationIcon(){
		if(notificationIcon == null && NotificationIconPrefab != null){
			notificationIconEnabled = true;

		    notificationIcon = Instantiate(NotificationIconPrefab, transform.position, transform.rotation) as GameObject;
		    notificationIcon.transform.parent = transform;
		    notificationIcon.transform.localPosition = new Vector3(-0.21f, 0.65f, 0);
		    notificationIcon.GetComponent<MeshRenderer>().enabled = false;
		}
	}

	/// <summary>
	/// Maps each type to its own power of two; centipede head and body share 1. This lets values be
	/// OR-combined into one mask. Unlisted types give 0.
	/// </summary>
	public static int GetBugTypeBitwise(E_BUG_TYPE type)
	{
	    int lTypeValueForAchievement = 0;
		switch(type)
		{
		case E_BUG_TYPE.BUG_CENTIPEDE_HEAD:
		case E_BUG_TYPE.BUG_CENTIPEDE:
            lTypeValueForAchievement = 1;
			break;
		case E_BUG_TYPE.BUG_TYPE_START:
			lTypeValueForAchievement = 2;
			break;
		case E_BUG_TYPE.BUG_FLEA:
			lTypeValueForAchievement = 4;
			break;
		case E_BUG_TYPE.BUG_BEETLE:
			lTypeValueForAchievement = 8;
			break;
		case E_BUG_TYPE.BUG_ASSASSIN_BUG:
			lTypeValueForAchievement = 16;
			break;
		case E_BUG_TYPE.BUG_MOSQUITO:
			lTypeValueForAchievement = 32;
			break;
		case E_BUG_TYPE.BUG_BOTFLY:
			lTypeValueForAchievement = 64;
			break;
		case E_BUG_TYPE.BUG_BOTFLY_LARVA:
			lTypeValueForAchievement = 128;
			break;
		case E_BUG_TYPE.BUG_INCHWORM:
			lTypeValueForAchievement = 256;
			break;
		case E_BUG_TYPE.BUG_MOLECRICKET:
			lTypeValueForAchievement = 512;
			break;
		case E_BUG_TYPE.BUG_EARWIG:
			lTypeValueForAchievement = 1024;
			break;
		case E_BUG_TYPE.BUG_BEE:
			lTypeValueForAchievement = 2048;
			break;
		case E_BUG_TYPE.BUG_FLY:
			lTypeValueForAchievement = 4096;
			break;
		case E_BUG_TYPE.BUG_DRAGONFLY:
			lTypeValueForAchievement = 8192;
			break;
		case E_BUG_TYPE.BUG_LADYBUG:
			lTypeValueForAchievement = 16384;
			break;
		case E_BUG_TYPE.BUG_BOTFLY_EGG:
			lTypeValueForAchievement = 32768;
			break;
		default:
	        return 0;
		}

	    return lTypeValueForAchievement;
	}
	

}

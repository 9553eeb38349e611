using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One centipede segment. A head (a segment with no leader) finds its own way along the grid: it
/// walks sideways until the screen edge, a mushroom, a hole or an object blocks it, then steps one
/// row down and walks back the other way. Once it has reached the bottom row it turns back up and
/// winds between the bottom and the top of the player field. Every other segment walks the crumbs
/// its leader leaves, one cell behind it. Killing a segment splits the chain there, and the
/// segment that followed it becomes a head.
/// </summary>
public class MoveControl : MonoBehaviour, LadyBugDecoyFollowerInterface
{
	public delegate void DieEventHandler(GameObject aCentipedeSegment);

	/// <summary>
	/// Raised each time a head steps down onto the bottom row (lowerBound).
	/// </summary>
	public static event EventHandler BottomHit;

	public static GameObject player = null;
	/// <summary>
	/// Scale every segment takes; zero until OnScreenController sets it, and then the prefab
	/// scale is kept.
	/// </summary>
	public static Vector3 universalScale;
	public static bool mushroomColumnCreated = false;

	// Level bounds, read from the environment at every level load (clearSpawnPoints).
	public static int leftBound;
	public static int rightBound;
	public static int upperBound;
	public static int lowerBound;

	public int groupid;
	public bool mIsCentipedeStopped;
	public MoveControl leader;
	public MoveControl follower;

	// Segments walk at the height of the mushrooms, so a shot that reaches a mushroom row also
	// reaches the segments in it.
	private const float kSegmentHeight = 0.42f;
	private const float kHitThresholdOnScreen = 20.0f;
	private const int kSunFlowerClimbRows = 8;
	private const int kSunFlowerTopRow = 48;

	private static List<Vector2Int> sSpawnPoints = new List<Vector2Int>();
	private static int sNextSpawnPoint = 0;
	private static bool sNextFacesLeft = false;
	private static List<ProjectileController> sProjectiles = new List<ProjectileController>();
	private static List<MoveControl> sSegments = new List<MoveControl>();
	private static GnomeController sPlayerController = null;

	private DieEventHandler mDieHandler;
	private bool mIsPlaced;
	private bool mIsDead;
	private Vector2Int mCell;
	// The crumb that brought this segment into mCell; it is handed on to the follower when the
	// segment leaves the cell.
	private BehaviorStructs.Crumb mLastCrumb;
	private BehaviorStructs.Crumb mGoal;
	private bool mGoalFromTrail;
	private Queue<BehaviorStructs.Crumb> mTrail = new Queue<BehaviorStructs.Crumb>();
	private BehaviorStructs.MoveDir mHorizontalDir = BehaviorStructs.MoveDir.RIGHT;
	private BehaviorStructs.MoveDir mVerticalDir = BehaviorStructs.MoveDir.DOWN;
	private bool mIsDiving;
	private int mFearRowsLeft;
	private float mClockNotWorkSpeedFac = 1.0f;
	private GameObject mFrozenOverlay;
	private GameObject ladybugDecoy;
	private float decoySpeed = 1.0f;

#region static level set-up
	/// <summary>
	/// Forgets the spawn points of the last level and reads the bounds of the current one.
	/// </summary>
	public static void clearSpawnPoints()
	{
		sSpawnPoints.Clear();
		sNextSpawnPoint = 0;
		sNextFacesLeft = false;

		EnvironmentInfo env = LevelMetaData.getEnvironment(GameLogic.CurrentLevel, GameLogic.CurrentEnvironment);
		leftBound = env.leftBound;
		rightBound = env.rightBound;
		upperBound = env.upperBound;
		lowerBound = env.lowerBound;
	}

	/// <summary>
	/// A restart reads the level file twice, so a point already known is not added again.
	/// </summary>
	public static void addSpawnPoint(int x, int y)
	{
		foreach (Vector2Int p in sSpawnPoints)
		{
			if (p.x == x && p.y == y)
			{
				return;
			}
		}
		sSpawnPoints.Add(new Vector2Int(x, y));
	}

	/// <summary>
	/// The spawn points are taken in turn. A level without spawn tiles uses its CentipedeStart
	/// ("x_y").
	/// </summary>
	internal static Vector2Int nextSpawnPoint()
	{
		if (sSpawnPoints.Count == 0)
		{
			string[] start = LevelMetaData.getEnvironment(GameLogic.CurrentLevel, GameLogic.CurrentEnvironment).CentipedeStart.Split('_');
			return new Vector2Int(int.Parse(start[0]), int.Parse(start[1]));
		}
		Vector2Int point = sSpawnPoints[sNextSpawnPoint % sSpawnPoints.Count];
		sNextSpawnPoint++;
		return point;
	}

	public static void DrawCrumbs()
	{
		if (!CommonData.DEBUG_CRUMB_ON_WAYPOINT)
		{
			return;
		}
		foreach (Vector2Int p in sSpawnPoints)
		{
			DebugDropCrumb("SpawnPointCrumb", cellPosition(p.x, p.y), Quaternion.identity, Color.green);
		}
	}

	/// <summary>
	/// Marks a point with a grid cell quad in the given colour; the caller destroys it.
	/// </summary>
	public static GameObject DebugDropCrumb(string name, Vector3 pos, Quaternion rot, Color color)
	{
		GameObject crumb = Instantiate(Resources.Load("Prefabs/GridCell"), pos, rot) as GameObject;
		crumb.name = name;
		crumb.renderer.material.color = color;
		return crumb;
	}
#endregion

#region projectiles
	public static void addProjectile(ProjectileController p)
	{
		if (!sProjectiles.Contains(p))
		{
			sProjectiles.Add(p);
		}
	}

	public static void removeProjectile(ProjectileController p)
	{
		sProjectiles.Remove(p);
	}

	/// <summary>
	/// On air levels the shot's own raycast passes over the segments, so each segment looks for
	/// a shot close to it on screen, the way BugsBehavior does.
	/// </summary>
	private bool checkForCollisionWithProjectiles()
	{
		Vector3 myPos = transform.position;
		Vector3 myPosOnScreen = Vector3.zero;
		bool onScreenKnown = false;
		for (int i = 0; i < sProjectiles.Count; i++)
		{
			ProjectileController p = sProjectiles[i];
			if (p == null || !p.gameObject.active)
			{
				continue;
			}
			if ((p.transform.position - myPos).sqrMagnitude >= Environment.gridBlkSize * 5.0f)
			{
				continue;
			}
			if (!onScreenKnown)
			{
				myPosOnScreen = Camera.mainCamera.WorldToScreenPoint(myPos);
				onScreenKnown = true;
			}
			Vector3 projectileOnScreen = p.myOnScreenPosition;
			if (Mathf.Abs(projectileOnScreen.x - myPosOnScreen.x) < kHitThresholdOnScreen &&
				Mathf.Abs(projectileOnScreen.y - myPosOnScreen.y) < kHitThresholdOnScreen)
			{
				p.centipedeCollided(gameObject);
				return true;
			}
		}
		return false;
	}
#endregion

#region chain
	/// <summary>
	/// Called by CreateCentipede for every segment of a new group.
	/// </summary>
	internal void joinGroup(int groupId, DieEventHandler dieHandler, int index)
	{
		groupid = groupId;
		mDieHandler = dieHandler;
		name = "centipede_" + groupId + "_" + index;
		if (!sSegments.Contains(this))
		{
			sSegments.Add(this);
		}
	}

	/// <summary>
	/// Puts the head and all its followers on one cell. The followers leave the cell one by one
	/// as the head moves on. Chains set down one after another face right and left in turn, so
	/// two of them on the same spawn point take different ways.
	/// </summary>
	internal static void placeChain(MoveControl head, Vector2Int cell)
	{
		BehaviorStructs.MoveDir facing = sNextFacesLeft ? BehaviorStructs.MoveDir.LEFT : BehaviorStructs.MoveDir.RIGHT;
		sNextFacesLeft = !sNextFacesLeft;
		BehaviorStructs.Crumb start = new BehaviorStructs.Crumb();
		start.x = cell.x;
		start.y = cell.y;
		start.pos = cellPosition(cell.x, cell.y);
		start.movingDir = facing;
		start.lastDir = facing;

		for (MoveControl mc = head; mc != null; mc = mc.follower)
		{
			mc.UnFreezeCentipedeSegementToNormal();
			if (mc.ladybugDecoy != null)
			{
				BugsBehavior.removeLadyBugDecoyFollower(mc.ladybugDecoy, mc);
				mc.ladybugDecoy = null;
			}
			mc.mCell = cell;
			mc.mLastCrumb = start;
			mc.mGoal = null;
			mc.mTrail.Clear();
			mc.mHorizontalDir = facing;
			mc.mVerticalDir = BehaviorStructs.MoveDir.DOWN;
			mc.mIsDiving = false;
			mc.mFearRowsLeft = 0;
			mc.mClockNotWorkSpeedFac = 1.0f;
			mc.mIsCentipedeStopped = false;
			mc.transform.position = start.pos;
			mc.mIsPlaced = true;
		}
	}

	private MoveControl chainHead()
	{
		MoveControl head = this;
		while (head.leader != null)
		{
			head = head.leader;
		}
		return head;
	}

	public bool isHead()
	{
		return leader == null;
	}

	public bool isBody()
	{
		return leader != null && follower != null;
	}

	public bool isTail()
	{
		return leader != null && follower == null;
	}

	/// <summary>
	/// Destroys a whole group, head first, without raising its die handler.
	/// </summary>
	public static void DestroyCentipedeSequenceObject(GameObject centipedeHead)
	{
		if (centipedeHead == null)
		{
			return;
		}
		MoveControl mc = centipedeHead.GetComponent<MoveControl>();
		while (mc != null)
		{
			MoveControl next = mc.follower;
			mc.mIsDead = true;
			Destroy(mc.gameObject);
			mc = next;
		}
	}

	public static void killCentipedeSegment(GameObject segment, bool spawnMushroom)
	{
		killCentipedeSegment(segment, spawnMushroom, false);
	}

	/// <summary>
	/// Kills one segment: it may leave a mushroom on its cell, the chain splits there and the
	/// follower becomes a head, and the group's die handler is told. A segment already dead is
	/// left alone, so several weapons may hit it in the same frame.
	/// </summary>
	public static void killCentipedeSegment(GameObject segment, bool spawnMushroom, bool killedByPlayer)
	{
		if (segment == null)
		{
			return;
		}
		MoveControl mc = segment.GetComponent<MoveControl>();
		if (mc == null || mc.mIsDead)
		{
			return;
		}
		mc.mIsDead = true;

		Vector3 pos = segment.transform.position;
		if (spawnMushroom)
		{
			Vector2Int cell = mc.occupiedCell();
			MushroomBehavior.dropMushroom(cell.x, cell.y, CommonData.GetQuaternionRotationFacingTowardsCamera());
		}
		if (killedByPlayer)
		{
			CommonData.AddEnemyKilledByPlayer(E_BUG_TYPE.BUG_CENTIPEDE);
		}
		// Coins drop as for the other insects, with the centipede's share from the level file.
		int bugType = (int)E_BUG_TYPE.BUG_CENTIPEDE;
		if (Environment.mCoinDropPercentage.ContainsKey(bugType) && Environment.mCoinDropPercentage[bugType] > UnityEngine.Random.Range(0, 99))
		{
			DroppingCoinsManager.StartNewCoin(pos);
		}

		// The dead segment keeps its own links, so callers can still tell what it was.
		if (mc.leader != null)
		{
			mc.leader.follower = null;
		}
		if (mc.follower != null)
		{
			mc.follower.leader = null;
			mc.follower.mTrail.Clear();
		}

		if (mc.mDieHandler != null)
		{
			mc.mDieHandler(segment);
		}
		Destroy(segment);
	}

	/// <summary>
	/// The cell the segment is nearer to on its way from mCell to its goal.
	/// </summary>
	private Vector2Int occupiedCell()
	{
		if (mGoal != null &&
			(mGoal.pos - transform.position).sqrMagnitude < (cellPosition(mCell.x, mCell.y) - transform.position).sqrMagnitude)
		{
			return new Vector2Int(mGoal.x, mGoal.y);
		}
		return mCell;
	}

	/// <summary>
	/// After the gnome comes back, every centipede still alive enters again from a spawn point.
	/// </summary>
	public static void OnGnomeComeBackToLife(object sender, EventArgs e)
	{
		List<MoveControl> heads = new List<MoveControl>();
		foreach (MoveControl mc in sSegments)
		{
			if (mc != null && !mc.mIsDead && mc.mIsPlaced && mc.leader == null && mc.gameObject.active)
			{
				heads.Add(mc);
			}
		}
		foreach (MoveControl head in heads)
		{
			placeChain(head, nextSpawnPoint());
		}
	}
#endregion

#region effects
	/// <summary>
	/// The sunflower scares the whole centipede: its head climbs up to kSunFlowerClimbRows rows.
	/// </summary>
	public void ApplySunFlowerEffect()
	{
		MoveControl head = chainHead();
		if (head.mFearRowsLeft <= 0)
		{
			head.mFearRowsLeft = kSunFlowerClimbRows;
			head.mIsDiving = false;
		}
	}

	/// <summary>
	/// The decoy lures the whole centipede: its head walks after the decoy until the decoy is
	/// gone. A decoy that still holds the head is kept.
	/// </summary>
	public void AttachBugToLadyBugDecoy(GameObject aLadyBugTurretGameObject, float aDecoySpeed)
	{
		MoveControl head = chainHead();
		if (head.ladybugDecoy != null)
		{
			return;
		}
		head.ladybugDecoy = aLadyBugTurretGameObject;
		head.decoySpeed = aDecoySpeed;
		head.onAttractedToLadyBugDecoyInterface();
		BugsBehavior.addLadyBugDecoyFollower(aLadyBugTurretGameObject, head);
	}

	/// <summary>
	/// A frozen segment stops; the segments behind it stop when they reach it.
	/// </summary>
	public void FreezeCentipedeSegementToCrystal(GameObject aFrozenInsect_Prefab)
	{
		if (mFrozenOverlay != null)
		{
			return;
		}
		mFrozenOverlay = Instantiate(aFrozenInsect_Prefab, transform.position, CommonData.GetQuaternionRotationFacingTowardsCamera()) as GameObject;
		AudioManager.Instance.PlayEffect("Seed_Explode");
		mIsCentipedeStopped = true;
	}

	public void UnFreezeCentipedeSegementToNormal()
	{
		if (mFrozenOverlay == null)
		{
			return;
		}
		Destroy(mFrozenOverlay);
		mFrozenOverlay = null;
		mIsCentipedeStopped = false;
	}

	public void onAttractedToLadyBugDecoyInterface()
	{
		// The decoy wins over fear and over a dive.
		mFearRowsLeft = 0;
		mIsDiving = false;
	}

	public void onDetachedFromLadyBugDecoyInterface()
	{
		ladybugDecoy = null;
	}

	public Vector2Int getFollowerGoal()
	{
		return new Vector2Int(mCell.x, mCell.y);
	}

	public BehaviorStructs.MoveDir getMovingDirection()
	{
		return mHorizontalDir;
	}

	public Vector3 followerPosition()
	{
		return transform.position;
	}
#endregion

#region movement
	private static Vector3 cellPosition(int x, int y)
	{
		Vector3 pos = BehaviorStructs.getGridPoint(x, y);
		pos.y = kSegmentHeight;
		return pos;
	}

	/// <summary>
	/// The screen edges count as mushrooms, but only for a step outward, so a segment that starts
	/// beyond an edge can walk in.
	/// </summary>
	public bool isMushroom(int x, int y)
	{
		if (x < CommonData.MOST_LEFT_COLUMN_ON_SCREEN && x < mCell.x)
		{
			return true;
		}
		if (x > CommonData.MOST_RIGHT_COLUMN_ON_SCREEN && x > mCell.x)
		{
			return true;
		}
		return Environment.hasMushroom(x, y);
	}

	/// <summary>
	/// Every segment of a chain walks at its head's speed, so the one-cell spacing holds.
	/// </summary>
	private float getSpeed()
	{
		MoveControl head = chainHead();
		float speed = (head.ladybugDecoy != null) ? head.decoySpeed : CreateCentipede.centipedeSpeed;
		return speed * GameLogic.SpeedScaleFactor * head.mClockNotWorkSpeedFac;
	}

	private void Update()
	{
		if (!mIsPlaced || mIsDead)
		{
			return;
		}
		if (universalScale != Vector3.zero)
		{
			transform.localScale = universalScale;
		}
		if (!mIsCentipedeStopped)
		{
			move(getSpeed() * Time.deltaTime);
		}
		if (mIsDead)
		{
			return;
		}
		if (GameLogic.IsAirLevel && checkForCollisionWithProjectiles())
		{
			return;
		}
		checkCollisionWithPlayer();
	}

	/// <summary>
	/// Walks step world units along the goals, taking the next goal as soon as one is reached.
	/// </summary>
	private void move(float step)
	{
		while (!mIsDead)
		{
			if (mGoal == null)
			{
				pickNextGoal();
				if (mGoal == null)
				{
					return;
				}
			}
			Vector3 toGoal = mGoal.pos - transform.position;
			float distance = toGoal.magnitude;
			if (distance > step)
			{
				transform.position = transform.position + toGoal * (step / distance);
				return;
			}
			transform.position = mGoal.pos;
			step -= distance;
			arrive();
			if (step <= 0.0f)
			{
				return;
			}
		}
	}

	/// <summary>
	/// A head decides its next cell; any other segment takes the next crumb of its leader, or
	/// waits until there is one.
	/// </summary>
	private void pickNextGoal()
	{
		if (leader == null)
		{
			BehaviorStructs.MoveDir dir = decideHeadMove(mCell.x, mCell.y);
			if (dir != BehaviorStructs.MoveDir.NONE)
			{
				Vector2Int next = BehaviorStructs.getIndex(mCell.x, mCell.y, dir);
				BehaviorStructs.Crumb c = new BehaviorStructs.Crumb();
				c.x = next.x;
				c.y = next.y;
				c.pos = cellPosition(next.x, next.y);
				c.movingDir = dir;
				c.lastDir = mHorizontalDir;
				c.poisoned = mIsDiving;
				setGoal(c);
				mGoalFromTrail = false;
			}
		}
		else if (mTrail.Count > 0)
		{
			setGoal(mTrail.Dequeue());
			mGoalFromTrail = true;
		}
	}

	private void setGoal(BehaviorStructs.Crumb c)
	{
		if (follower != null && (c.x != mCell.x || c.y != mCell.y))
		{
			follower.mTrail.Enqueue(mLastCrumb);
		}
		mGoal = c;
	}

	/// <summary>
	/// A crumb of the leader's trail hands over the leader's state, so a follower that becomes a
	/// head goes on the way its leader would have. A head keeps the state it decided itself.
	/// </summary>
	private void arrive()
	{
		bool cellChanged = (mGoal.x != mCell.x || mGoal.y != mCell.y);
		mCell = new Vector2Int(mGoal.x, mGoal.y);
		mLastCrumb = mGoal;
		mGoal = null;
		if (mGoalFromTrail)
		{
			mHorizontalDir = mLastCrumb.lastDir;
			if (mLastCrumb.movingDir == BehaviorStructs.MoveDir.UP || mLastCrumb.movingDir == BehaviorStructs.MoveDir.DOWN)
			{
				mVerticalDir = mLastCrumb.movingDir;
			}
			mIsDiving = mLastCrumb.poisoned;
		}
		if (leader == null && mLastCrumb.movingDir == BehaviorStructs.MoveDir.DOWN && mCell.y <= lowerBound)
		{
			raiseBottomHit();
		}
		if (cellChanged)
		{
			onGridCellChanged(mCell.x, mCell.y);
		}
	}

	/// <summary>
	/// Order: lured by a decoy, scared by a sunflower, diving after a poisoned mushroom, and
	/// otherwise the usual sideways walk that turns a row when blocked.
	/// </summary>
	private BehaviorStructs.MoveDir decideHeadMove(int x, int y)
	{
		if (ladybugDecoy != null)
		{
			return decideDecoyMove(x, y);
		}

		if (mFearRowsLeft > 0)
		{
			if (y < kSunFlowerTopRow && y < upperBound && !Environment.centIsOccupied(x, y + 1, false, this))
			{
				mFearRowsLeft--;
				return BehaviorStructs.MoveDir.UP;
			}
			mFearRowsLeft = 0;
		}

		if (mIsDiving)
		{
			if (y > lowerBound && !Environment.centIsOccupied(x, y - 1, false, this))
			{
				return BehaviorStructs.MoveDir.DOWN;
			}
			mIsDiving = false;
			if (y <= lowerBound)
			{
				mVerticalDir = BehaviorStructs.MoveDir.UP;
			}
		}

		Vector2Int next = BehaviorStructs.getIndex(x, y, mHorizontalDir);
		if (!Environment.centIsOccupied(next.x, next.y, true, this))
		{
			return mHorizontalDir;
		}
		// A poisoned mushroom sends the centipede straight down to the bottom.
		if (Environment.hasPoisonedMushroom(next.x, next.y))
		{
			mIsDiving = true;
			mVerticalDir = BehaviorStructs.MoveDir.DOWN;
		}
		return turn(x, y);
	}

	/// <summary>
	/// Steps one row down (up once the bottom has been reached) and reverses. When that row is
	/// a hole it only reverses.
	/// </summary>
	private BehaviorStructs.MoveDir turn(int x, int y)
	{
		if (mVerticalDir == BehaviorStructs.MoveDir.DOWN && y <= lowerBound)
		{
			mVerticalDir = BehaviorStructs.MoveDir.UP;
		}
		else if (mVerticalDir == BehaviorStructs.MoveDir.UP && (y >= BugsBehavior.iPlayerUpperBound || y >= upperBound))
		{
			mVerticalDir = BehaviorStructs.MoveDir.DOWN;
		}
		mHorizontalDir = BehaviorStructs.oppositeDir(mHorizontalDir);

		int nextRow = (mVerticalDir == BehaviorStructs.MoveDir.UP) ? y + 1 : y - 1;
		if (Environment.centIsOccupied(x, nextRow, false, this))
		{
			return BehaviorStructs.MoveDir.NONE;
		}
		return mVerticalDir;
	}

	/// <summary>
	/// Heads for the cell the decoy gives this follower: sideways first, then up or down. Waits
	/// when there or when the way is blocked.
	/// </summary>
	private BehaviorStructs.MoveDir decideDecoyMove(int x, int y)
	{
		Vector2Int goal = BugsBehavior.getLadyBugDecoyFollowerGoal(ladybugDecoy, this);
		if (goal.x == 0 && goal.y == 0)
		{
			goal = BehaviorStructs.pointToIndexInt(ladybugDecoy.transform.position);
		}
		if (goal.x != x)
		{
			BehaviorStructs.MoveDir dir = (goal.x > x) ? BehaviorStructs.MoveDir.RIGHT : BehaviorStructs.MoveDir.LEFT;
			Vector2Int next = BehaviorStructs.getIndex(x, y, dir);
			if (!Environment.centIsOccupied(next.x, next.y, true, this))
			{
				mHorizontalDir = dir;
				return dir;
			}
		}
		if (goal.y != y)
		{
			int nextRow = (goal.y > y) ? y + 1 : y - 1;
			if (nextRow >= lowerBound && nextRow <= upperBound && !Environment.centIsOccupied(x, nextRow, false, this))
			{
				return (goal.y > y) ? BehaviorStructs.MoveDir.UP : BehaviorStructs.MoveDir.DOWN;
			}
		}
		return BehaviorStructs.MoveDir.NONE;
	}

	private void raiseBottomHit()
	{
		if (BottomHit != null)
		{
			BottomHit(gameObject, EventArgs.Empty);
		}
	}

	/// <summary>
	/// Runs once per cell entered: the clockwork slowdown and the turret areas, which may freeze,
	/// scare or kill the segment.
	/// </summary>
	private void onGridCellChanged(int x, int y)
	{
		mClockNotWorkSpeedFac = BugsBehavior.getClockWorkSpdFac(x, y);

		int generatorId = CommonData.kEVENT_GENERATOR_ID_CENTIPEDE;
		if (WeaponsManager.mIsSnapDragonTurretOnGameField)
			BugsBehavior.CheckIfNearTurret(3, x, y, gameObject, generatorId);
		if (!mIsDead && WeaponsManager.mIsSunFlowerTurretOnGameField)
			BugsBehavior.CheckIfNearTurret(2, x, y, gameObject, generatorId);
		if (!mIsDead && WeaponsManager.mIsFireTosserBurnEffectOnGameField)
			BugsBehavior.CheckIfNearTurret(18, x, y, gameObject, generatorId);
		if (!mIsDead && mFrozenOverlay == null && WeaponsManager.mIsSnowPPTurretOnGameField)
			BugsBehavior.CheckIfNearTurret(5, x, y, gameObject, generatorId);
		if (!mIsDead && WeaponsManager.mIsGnomeBeamTurretOnGameField)
			BugsBehavior.CheckIfNearTurret(6, x, y, gameObject, generatorId);
		if (!mIsDead && WeaponsManager.mIsGnomeMaxiMeTurretOnGameField)
			BugsBehavior.CheckIfNearTurret(8, x, y, gameObject, generatorId);
	}

	/// <summary>
	/// A segment within one cell of the living gnome kills it.
	/// </summary>
	private void checkCollisionWithPlayer()
	{
		if (player == null)
		{
			return;
		}
		if (sPlayerController == null || sPlayerController.gameObject != player)
		{
			sPlayerController = player.GetComponent<GnomeController>();
		}
		if (sPlayerController.mPlayerLifeCount <= 0 || sPlayerController.IsDead())
		{
			return;
		}
		Vector3 diff = player.transform.position - transform.position;
		diff.y = 0.0f;
		if (diff.sqrMagnitude < Environment.gridBlkSize * Environment.gridBlkSize)
		{
			CommonData.skEndLevelStatistics.mBugKilledPlayer = E_BUG_TYPE.BUG_CENTIPEDE;
			AudioManager.Instance.PlayEffect("BugsHittingPlayer");
			sPlayerController.die();
		}
	}

	private void OnDestroy()
	{
		sSegments.Remove(this);
		if (mFrozenOverlay != null)
		{
			Destroy(mFrozenOverlay);
		}
		if (ladybugDecoy != null)
		{
			BugsBehavior.removeLadyBugDecoyFollower(ladybugDecoy, this);
		}
	}
#endregion
}

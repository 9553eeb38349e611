/*
 * Shared grid and movement helpers for bugs: a MoveDir enum with a table of unit vectors, a Crumb
 * waypoint record, conversions between world positions and 1-based grid cells, neighbour and
 * occupancy queries forwarded to Environment, and builders that chain crumbs step by step. The
 * grid is rotated 45° on the XZ plane: grid "up" is world (1,0,1) normalized and grid "right" is
 * world (1,0,-1) normalized, so every conversion projects onto those two axes. initialize must run
 * before any conversion, since nDir and the half-block step vectors are only filled there;
 * doInitialize forces a refresh.
 */
using System.Collections.Generic;
using UnityEngine;

public class BehaviorStructs : MonoBehaviour
{
	/// <summary>
	/// Values index nDir directly; NONE is the last member, so nDir holds nine entries.
	/// </summary>
	public enum MoveDir
	{
		LEFT,
		RIGHT,
		L_DOWN,
		R_DOWN,
		L_UP,
		R_UP,
		DOWN,
		UP,
		NONE
	}

	/// <summary>
	/// Waypoint record used by bug movement; x and y are not set by the crumb builders here, so
	/// they stay 0 unless a caller fills them.
	/// </summary>
	[System.Serializable]
	public class Crumb
	{
		public Vector3 pos;
		public MoveDir lastDir;
		public MoveDir movingDir;
		public float distFromLastCrumb;
		public float scaleFactor;
		public bool visible;
		public int x;
		public int y;
		public bool mudTile;
		public bool poisoned;

		public Crumb()
		{
		}

		/// <summary>
		/// Copies every field one by one; the ref parameter is only read.
		/// </summary>
		public Crumb(ref Crumb c)
		{
			pos = c.pos;
			lastDir = c.lastDir;
			movingDir = c.movingDir;
			distFromLastCrumb = c.distFromLastCrumb;
			scaleFactor = c.scaleFactor;
			visible = c.visible;
			x = c.x;
			y = c.y;
			mudTile = c.mudTile;
			poisoned = c.poisoned;
		}
	};

	/// <summary>
	/// World-space unit vectors indexed by (int)MoveDir; the array is null until initialize runs,
	/// so any conversion called earlier throws.
	/// </summary>
	public static Vector3[] nDir;
	private static Vector3 toLeft;
	private static Vector3 toRight;
	private static Vector3 toUp;
	private static Vector3 toDown;
	/// <summary>
	/// Public and mutable; initialize zeroes it again before storing it as the NONE vector, and the
	/// occupancy checks compare block positions against it.
	/// </summary>
	public static Vector3 zero = new Vector3();

	/// <summary>
	/// Makes repeated initialize calls no-ops until doInitialize clears it.
	/// </summary>
	private static bool initialized = false;

	public static void initialize()
	{
		if (initialized) { return; }
		initialized = true;
		zero.x = 0;
		zero.y = 0;
		zero.z = 0;
		nDir = new Vector3[9];
		Vector3 leftup = new Vector3(-1, 0, 1);
		Vector3 rightdown = -leftup;
		Vector3 left = new Vector3(-1, 0, 0);
		Vector3 down = new Vector3(0, 0, -1);
		Vector3 up = new Vector3(0, 0, 1);
		Vector3 right = new Vector3(1, 0, 0);
		Vector3 leftdown = new Vector3(-1, 0, -1);
		Vector3 rightup = new Vector3(1, 0, 1);
		// The table does not follow the enum names literally: LEFT and RIGHT get world (-1,0,1)
		// and (1,0,-1), UP and DOWN get (1,0,1) and (-1,0,-1), and the four diagonal members get
		// world axes, e.g. R_UP is (1,0,0). On the rotated grid a world axis is a cell diagonal,
		// which matches the offsets in getIndex.
		nDir.SetValue(leftup.normalized, (int)MoveDir.LEFT);
		nDir.SetValue(rightdown.normalized, (int)MoveDir.RIGHT);
		nDir.SetValue(left.normalized, (int)MoveDir.L_DOWN);
		nDir.SetValue(down.normalized, (int)MoveDir.R_DOWN);
		nDir.SetValue(up.normalized, (int)MoveDir.L_UP);
		nDir.SetValue(right.normalized, (int)MoveDir.R_UP);
		nDir.SetValue(leftdown.normalized, (int)MoveDir.DOWN);
		nDir.SetValue(rightup.normalized, (int)MoveDir.UP);
		nDir.SetValue(zero, (int)MoveDir.NONE);
		// Per-level tuning is copied into other classes' statics here, so rerunning doInitialize
		// is what refreshes them for a new level or environment.
		EnvironmentInfo env = LevelMetaData.getEnvironment(GameLogic.CurrentLevel, GameLogic.CurrentEnvironment);
		BugsBehavior.iPlayerUpperBound = env.playerUpperBound;
		CreateCentipede.centipedeSpeedConts = env.centipedeInitialSpeed;
		CreateCentipede.centipedeSpeedIncrement = env.centipedeSpeedIncrement;
		// Half-block steps along the four grid axes, used by nextMapPoint for cardinal moves; they
		// keep the block size read at this moment.
		float bShort = Environment.gridBlkSize / 2;
		toRight = nDir[(int)MoveDir.RIGHT] * bShort;
		toLeft = nDir[(int)MoveDir.LEFT] * bShort;
		toUp = nDir[(int)MoveDir.UP] * bShort;
		toDown = nDir[(int)MoveDir.DOWN] * bShort;
	}

	/// <summary>
	/// Maps a world point to its cell with pointToIndexInt, registers the mushroom there and
	/// returns that cell.
	/// </summary>
	public static Vector2Int addMushroomToMap(Vector3 pos, GameObject mush)
	{
		Vector2Int arrayIndex = BehaviorStructs.pointToIndexInt(pos);
		Environment.addMushroom(arrayIndex.x, arrayIndex.y, mush);
		return arrayIndex;
	}
	public static bool hasMushroom(Vector3 pos)
	{
		Vector2Int arrayIndex = BehaviorStructs.pointToIndexInt(pos);
		return Environment.hasMushroom(arrayIndex.x, arrayIndex.y);
	}
	public static bool hasMushroom(int x, int y) { return Environment.hasMushroom(x, y); }
	/// <summary>
	/// Returns the cell one step from (x,y) in grid terms: RIGHT/LEFT change x, UP/DOWN change y,
	/// the four diagonals change both, and NONE returns (x,y) unchanged.
	/// </summary>
	public static Vector2Int getIndex(int x, int y, MoveDir dir)
	{
		Vector2Int index = new Vector2Int();
		index.x = x;
		index.y = y;
		int offsetX = 0, offsetY = 0;
		switch (dir)
		{
			case MoveDir.RIGHT:
				offsetX = 1;
				break;
			case MoveDir.LEFT:
				offsetX = -1;
				break;
			case MoveDir.UP:
				offsetY = 1;
				break;
			case MoveDir.DOWN:
				offsetY = -1;
				break;
			case MoveDir.L_DOWN:
				offsetX = -1;
				offsetY = -1;
				break;
			case MoveDir.R_DOWN:
				offsetX = 1;
				offsetY = -1;
				break;
			case MoveDir.R_UP:
				offsetY = 1;
				offsetX = 1;
				break;
			case MoveDir.L_UP:
				offsetY = 1;
				offsetX = -1;
				break;
		}
		index.x += offsetX;
		index.y += offsetY;
		return index;
	}
	/// <summary>
	/// isHole counts a neighbour as blocked if its block has a zero position, is flagged occupied,
	/// or holds a mushroom; isHoleIgnoreMushrooms and both isGap overloads check only the zero
	/// position.
	/// </summary>
	public static bool isHoleIgnoreMushrooms(int x, int y, MoveDir dir)
	{
		return isOccupied(x, y, dir, false);
	}
	public static bool isHole(int x, int y, MoveDir dir)
	{
		return isOccupied(x, y, dir, true);
	}
	public static bool isGap(int x, int y)
	{
		return isOccupied(x, y, MoveDir.NONE, false);
	}
	/// <summary>
	/// True only when the neighbour's tile type is solid rock; occupancy and mushrooms are not
	/// considered.
	/// </summary>
	public static bool isSolidRock(int x, int y, MoveDir dir)
	{
		Vector2Int index = getIndex(x, y, dir);
		if (Environment.getBlock(index.x, index.y).meTileType == E_TILE_TYPE.TILE_SOLID_ROCK)
		{
			return true;
		}
		return false;
	}
	public static bool isGap(int x, int y, MoveDir dir)
	{
		return isOccupied(x, y, dir, false);
	}
	/// <summary>
	/// Unlike isOccupied, the occupied flag counts on its own here and mushrooms are not looked up.
	/// </summary>
	public static bool hasObject(int x, int y, MoveDir dir)
	{
		Vector2Int index = getIndex(x, y, dir);
		if (Environment.getBlock(index.x, index.y).pos == zero || Environment.getBlock(index.x, index.y).occupied)
		{
			return true;
		}
		return false;
	}
	/// <summary>
	/// A block whose position equals zero counts as blocked in every mode; with considerMushrooms
	/// false the occupied flag and mushrooms are both ignored.
	/// </summary>
	public static bool isOccupied(int x, int y, MoveDir dir, bool considerMushrooms)
	{
		Vector2Int index = getIndex(x, y, dir);
		if (Environment.getBlock(index.x, index.y).pos == zero ||
			(Environment.getBlock(index.x, index.y).occupied && considerMushrooms) ||
			(considerMushrooms && (hasMushroom(index.x, index.y))))
			return true;
		return false;
	}

	/// <summary>
	/// Clears the guard so initialize rebuilds the tables and rereads level data.
	/// </summary>
	public static void doInitialize()
	{
		initialized = false;
		initialize();
	}

	/// <summary>
	/// Snaps a world point to the grid point of the cell it falls in.
	/// </summary>
	public static Vector3 getBlock(Vector3 p)
	{
		Vector2Int cell = BehaviorStructs.pointToIndexInt(p);
		return BehaviorStructs.getGridPoint(cell.x, cell.y);
	}

	public static EnvironmentBlock getBlock(int x, int y)
	{
		EnvironmentBlock cell = Environment.getBlock(x, y);
		return cell;
	}

	/// <summary>
	/// Gives fractional cell coordinates by projecting the offset from the shifted origin onto the
	/// grid right and up axes and dividing by the block size.
	/// </summary>
	public static Vector2 pointToIndex(Vector3 v)
	{
		Vector3 origin = Environment.blkOrig; //origin = A grid corner point
		// The half-block shift in world x places each grid point about 0.354 of a cell inside its
		// own cell on both axes, so ceiling maps it back to its index.
		origin.x -= (Environment.gridBlkSize / 2);

		Vector3 point = v - origin;

		Vector3 vUp = BehaviorStructs.nDir[(int)MoveDir.UP];
		Vector3 vRight = nDir[(int)MoveDir.RIGHT];

		float comboUp = vUp.x * point.x + vUp.z * point.z;
		float comboRight = vRight.x * point.x + vRight.z * point.z;

		return new Vector2(comboRight / Environment.gridBlkSize, comboUp / Environment.gridBlkSize);
	}

	public static Vector2Int pointToIndexInt(Vector3 v)
	{
		Vector3 origin = Environment.blkOrig; //origin = A grid corner point
		origin.x -= (Environment.gridBlkSize / 2);

		Vector3 point = v - origin;


		Vector3 vUp = BehaviorStructs.nDir[(int)MoveDir.UP];
		Vector3 vRight = BehaviorStructs.nDir[(int)MoveDir.RIGHT];

		float comboUp = vUp.x * point.x + vUp.z * point.z;
		float comboRight = vRight.x * point.x + vRight.z * point.z;
		Vector2 coord = new Vector2(comboRight / Environment.gridBlkSize, comboUp / Environment.gridBlkSize); ;

		// Ceiling makes indices 1-based: a coordinate in (0,1] becomes 1. Worked:
		// getGridPoint(3,2) projects to about (2.354, 1.354), which ceils back to (3,2).
		Vector2Int intIndex = new Vector2Int
		{
			x = Mathf.CeilToInt(coord.x),
			y = Mathf.CeilToInt(coord.y)
		};

		return intIndex;
	}

	/// <summary>
	/// Splits each cell into divisionFactor parts: floor(coord)*d plus ceil(fraction*d) plus 1.
	/// With coord.x 2.4 and d 2 this is 4 + ceil(0.8) + 1 = 6; an exact 2.0 gives 4 + 0 + 1 = 5.
	/// </summary>
	public static Vector2Int pointToSubIndexInt(Vector3 v, int divisionFactor)
	{
		Vector2 coord = pointToIndex(v);
		Vector2Int subIndex = new Vector2Int();
		subIndex.x = Mathf.FloorToInt(coord.x)*divisionFactor;
		subIndex.y = Mathf.FloorToInt(coord.y)*divisionFactor;
		subIndex.x += Mathf.CeilToInt((coord.x - Mathf.Floor(coord.x))/(1.0f/divisionFactor));
		subIndex.y += Mathf.CeilToInt((coord.y - Mathf.Floor(coord.y))/(1.0f/divisionFactor));
		subIndex.x++;
		subIndex.y++;
		return subIndex;
	}

	/// <summary>
	/// True when v is at least threshold away from the position stored in its cell's block.
	/// </summary>
	public static bool isBoundaryPoint(Vector3 v, float threshold)
	{
		Vector2Int index = BehaviorStructs.pointToIndexInt(v);
		Vector3 fFMidPt = BehaviorStructs.getBlock(index.x, index.y).pos;

		if ((fFMidPt - v).magnitude < threshold)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Reverses a direction, pairing L_DOWN with R_UP and R_DOWN with L_UP; NONE gives NONE.
	/// </summary>
	public static MoveDir oppositeDir(MoveDir dir)
	{
		MoveDir opp = MoveDir.NONE;
		if (dir == MoveDir.RIGHT) { opp = MoveDir.LEFT; }
		else if (dir == MoveDir.LEFT) { opp = MoveDir.RIGHT; }
		else if (dir == MoveDir.L_DOWN) { opp = MoveDir.R_UP; }
		else if (dir == MoveDir.R_DOWN) { opp = MoveDir.L_UP; }
		else if (dir == MoveDir.L_UP) { opp = MoveDir.R_DOWN; }
		else if (dir == MoveDir.R_UP) { opp = MoveDir.L_DOWN; }
		else if (dir == MoveDir.UP) { opp = MoveDir.DOWN; }
		else if (dir == MoveDir.DOWN) { opp = MoveDir.UP; }
		return opp;
	}

	/// <summary>
	/// Table lookup of which moves count as sharing a component with dir; for example RIGHT accepts
	/// RIGHT, R_DOWN and R_UP. NONE as dir, or any comp outside the listed set, gives false.
	/// </summary>
	public static bool hasComponent(MoveDir dir, MoveDir comp)
	{
		if (dir == MoveDir.RIGHT)
		{
			if (comp == MoveDir.RIGHT || comp == MoveDir.R_DOWN || comp == MoveDir.R_UP)
				return true;
		}
		else if (dir == MoveDir.LEFT)
		{
			if (comp == MoveDir.LEFT || comp == MoveDir.L_DOWN || comp == MoveDir.L_UP)
				return true;
		}
		else if (dir == MoveDir.L_DOWN)
		{
			if (comp == MoveDir.L_UP || comp == MoveDir.LEFT || comp == MoveDir.L_DOWN || comp == MoveDir.DOWN)
				return true;
		}
		else if (dir == MoveDir.R_DOWN)
		{
			if (comp == MoveDir.R_UP || comp == MoveDir.RIGHT || comp == MoveDir.R_DOWN || comp == MoveDir.DOWN)
				return true;
		}
		else if (dir == MoveDir.L_UP)
		{
			if (comp == MoveDir.L_UP || comp == MoveDir.UP || comp == MoveDir.L_DOWN || comp == MoveDir.DOWN)
				return true;
		}
		else if (dir == MoveDir.R_UP)
		{
			if (comp == MoveDir.L_UP || comp == MoveDir.UP || comp == MoveDir.R_UP || comp == MoveDir.RIGHT)
				return true;
		}
		else if (dir == MoveDir.UP)
		{
			if (comp == MoveDir.UP || comp == MoveDir.L_UP || comp == MoveDir.R_UP)
				return true;
		}
		else if (dir == MoveDir.DOWN)
		{
			if (comp == MoveDir.L_DOWN || comp == MoveDir.R_DOWN || comp == MoveDir.DOWN)
				return true;
		}
		return false;
	}

	// Not to use with points: board corner and environment
	public static Vector3 getGridPoint(int x, int y)
	{
		// Indexes start from 1... ( at least for now :) )
		if (x <= 0)
		{
			// Indices below 1 log and return Vector3.zero instead of throwing.
			DebugLogger.DEBUG_INFO("ERROR: Y value cannot be ZERO or lesser");
			return Vector3.zero;
		}
		if (y <= 0)
		{
			DebugLogger.DEBUG_INFO("ERROR: Y value cannot be ZERO or lesser");
			return Vector3.zero;
		}

		Vector3 returnVec = new Vector3();
		Vector3 point = new Vector3();

		Vector3 origin = Environment.blkOrig; //origin = A grid corner point

		Vector3 vUp = BehaviorStructs.nDir[(int)MoveDir.UP];
		Vector3 vRight = nDir[(int)MoveDir.RIGHT];
		// Grid point (1,1) is blkOrig itself; each further index adds one block along grid up or
		// right, with no half-block shift.
		point = vUp * ((y - 1) * Environment.gridBlkSize) + vRight * ((x - 1) * Environment.gridBlkSize);

		returnVec = point + origin;
		return returnVec;
	}


	/// <summary>
	/// These four group the three moves that have a right, left, up or down part; NONE belongs to
	/// none of them.
	/// </summary>
	public static bool rightDir(MoveDir dir)
	{
		if (dir == MoveDir.RIGHT || dir == MoveDir.R_UP || dir == MoveDir.R_DOWN)
		{
			return true;
		}
		return false;
	}
	public static bool leftDir(MoveDir dir)
	{
		if (dir == MoveDir.LEFT || dir == MoveDir.L_UP || dir == MoveDir.L_DOWN)
		{
			return true;
		}
		return false;
	}
	public static bool upDir(MoveDir dir)
	{
		if (dir == MoveDir.L_UP || dir == MoveDir.UP || dir == MoveDir.R_UP)
		{
			return true;
		}
		return false;
	}
	public static bool downDir(MoveDir dir)
	{
		if (dir == MoveDir.L_DOWN || dir == MoveDir.DOWN || dir == MoveDir.R_DOWN)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Cardinal moves step half a block along a grid axis using the precomputed vectors; the other
	/// members step 0.7 block along their nDir vector, and NONE does not move. The step is scaled
	/// by factor, so RIGHT with factor 2 advances one full block.
	/// </summary>
	public static Vector3 nextMapPoint(Vector3 point, MoveDir dir, float factor)
	{
		Vector3 fNextPointOut = new Vector3(); // out
		Vector3 bugMovingDirection = fNextPointOut;

		switch (dir)
		{
			case MoveDir.RIGHT:
				bugMovingDirection = BehaviorStructs.toRight;
				break;
			case MoveDir.LEFT:
				bugMovingDirection = BehaviorStructs.toLeft;
				break;
			case MoveDir.DOWN:
				bugMovingDirection = BehaviorStructs.toDown;
				break;
			case MoveDir.UP:
				bugMovingDirection = BehaviorStructs.toUp;
				break;
			default:
				bugMovingDirection =
					BehaviorStructs.nDir[(int)dir] * Environment.gridBlkSize * 0.7f; // A bit less than grid size
				break;
		}

		bugMovingDirection.x *= factor;
		bugMovingDirection.y *= factor;
		bugMovingDirection.z *= factor;

		fNextPointOut.x = point.x + bugMovingDirection.x;
		fNextPointOut.y = point.y + bugMovingDirection.y;
		fNextPointOut.z = point.z + bugMovingDirection.z;

		return fNextPointOut;
	}

	/// <summary>
	/// Only pos and the two directions are set; pos is one nextMapPoint step from the given
	/// position in pointDir.
	/// </summary>
	public static Crumb createCrumb(Vector3 pos, MoveDir pointDir, MoveDir mDir, MoveDir lDir)
	{
		Crumb c = new Crumb();
		c.pos = BehaviorStructs.nextMapPoint(pos, pointDir, 1);
		c.lastDir = lDir;
		c.movingDir = mDir;
		return c;
	}

	/// <summary>
	/// Each crumb starts where the previous one ended. The first takes mDir and lDir as given;
	/// after that, keeping the previous moving direction inherits its lastDir, while a turn makes
	/// the previous moving direction the new lastDir. Example: mDir RIGHT, lDir DOWN and dirs
	/// RIGHT, RIGHT, UP give (movingDir,lastDir) of (RIGHT,DOWN), (RIGHT,DOWN), (UP,RIGHT).
	/// </summary>
	public static void generateCrumbs(Vector3 pos, MoveDir mDir, MoveDir lDir, Queue<Crumb> q, params MoveDir[] dirs)
	{
		if (dirs.Length <= 0) return;
		Crumb c = BehaviorStructs.createCrumb(pos, dirs[0], mDir, lDir);
		q.Enqueue(c);

		for (int i = 1; i < dirs.Length; i++)
		{
			c = BehaviorStructs.createCrumb(c.pos, dirs[i], dirs[i] == c.movingDir ? c.movingDir : dirs[i], dirs[i] == c.movingDir ? c.lastDir : c.movingDir);
			q.Enqueue(c);
		}
	}
	/// <summary>
	/// Fills existing Crumb objects in reverse: the first step lands in q[n-1] and the last in
	/// q[0], so q needs n non-null entries. With three directions q[2], q[1], q[0] come from
	/// dirs[0], dirs[1], dirs[2]. Returns n-1, the index of the first step, or -1 for no
	/// directions.
	/// </summary>
	public static int generateCrumbs(Vector3 pos, MoveDir mDir, MoveDir lDir, Crumb[] q, params MoveDir[] dirs)
	{
		if (dirs.Length <= 0) return -1;

		int i = dirs.Length - 1;
		q[i].pos = BehaviorStructs.nextMapPoint(pos, dirs[0], 1);
		q[i].lastDir = lDir;
		q[i].movingDir = mDir;
		i--;
		for (; i >= 0; i--)
		{
			Crumb prev = q[i + 1];
			q[i].pos = BehaviorStructs.nextMapPoint(prev.pos, dirs[dirs.Length - i - 1], 1);
			q[i].lastDir = dirs[dirs.Length - i - 1] == prev.movingDir ? prev.lastDir : prev.movingDir;
			q[i].movingDir = dirs[dirs.Length - i - 1];
		}
		return dirs.Length - 1;
	}

	///Returns index of the last crumb
	public static int generateCrumbsOneCell(Vector3 pos, MoveDir mDir, MoveDir lDir, Crumb[] q, params MoveDir[] dirs)
	{
		// Uses only even-indexed directions, each stepping with factor 2, and needs at least two.
		// With six directions q[2], q[1] and q[0] come from dirs[0], dirs[2] and dirs[4], and 2 is
		// returned. Here the first crumb's movingDir is dirs[0], and its lastDir follows the same
		// turn rule against mDir and lDir.
		if (dirs.Length <= 0) return -1;

		int i = dirs.Length;
		q[i / 2 - 1].pos = BehaviorStructs.nextMapPoint(pos, dirs[0], 2);
		q[i / 2 - 1].lastDir = mDir == dirs[0] ? lDir : mDir;
		q[i / 2 - 1].movingDir = dirs[0];
		i -= 2;
		for (; i >= 2; i -= 2)
		{
			Crumb prev = q[(i + 2) / 2 - 1];
			q[i / 2 - 1].pos = BehaviorStructs.nextMapPoint(prev.pos, dirs[dirs.Length - i], 2);
			q[i / 2 - 1].lastDir = dirs[dirs.Length - i] == prev.movingDir ? prev.lastDir : prev.movingDir;
			q[i / 2 - 1].movingDir = dirs[dirs.Length - i];
		}
		return dirs.Length / 2 - 1;
	}
}

/*
 * Moves a spider bug across a band of grid rows between the screen's edge columns, and removes it
 * once it leaves that band sideways. reset reads the level's spider area, then fixes the rows to
 * 2..20 and the columns to the on-screen edges. It turns them into world bounds on x+z (rows) and
 * on x−z or z−x (columns), picks a start block near one edge and builds four diagonal unit
 * vectors. Each time updateGoals is reached it queues one waypoint, alternating between up and
 * down moves, vertical or diagonal toward the spider's current side. The side can flip toward the
 * player. positionUpdated runs the sunflower fear escape, web laying and a small position jitter.
 * Web laying pauses movement until a web prefab is spawned.
 */
using UnityEngine;

public class Spider : BugsBehavior
{
	/// <summary>
	/// Static, so every Spider shares these bounds, and each reset rewrites them. Rows are measured
	/// on x+z and columns on x−z or z−x.
	/// </summary>
	public static float lowerBoundary;
	public static float upperBoundary;
	public static float leftBoundary;
	public static float rightBoundary;

	public static Vector2Int lowerLeft;
	public static Vector2Int upperRight;
	private int upRow;
	private int botRow;
	
	public float verticalMoveProb = 0.5f;
	public float directionChangeProb = 0.2f;
	public float fullMoveProb = 0.5f;
	
	public float layWebProb = 0.02f;
	public GameObject SpiderWebPrefab;
	public float webLayTime = 0.0f;  // how long does it take to lay a web.
	/// <summary>
	/// -1 means no web is being laid. A positive value is the time laying started.
	/// </summary>
	private float lastWebTime = -1;
	private float lastTimeWebCheck = -1f;
	private bool layingWeb;
	
	public float diagonalMoveAngle = 60.0f;
	/// <summary>
	/// Filled in reset: index 0 is R_UP, 1 is L_DOWN, 2 is L_UP and 3 is R_DOWN, and NextMove and
	/// computeDiagMoveLength pick entries in that order.
	/// </summary>
	private Vector3[] diagMove = new Vector3[4];
	private Vector3 temp = new Vector3();
	
	/// <summary>
	/// Current pulse factor applied to origScale, kept between minimumScale and 1 by
	/// updateMaterial.
	/// </summary>
	private float scaleFac = 1f;
	private float scaleStep = 0.07f;
	private float minimumScale = 0.8f;
	private Vector3 origScale;
	private float lastScaleAnim;
	
	/// <summary>
	/// Last waypoint built by nextMoveOnGrid.
	/// </summary>
	public BehaviorStructs.Crumb c;
	
	protected override void reset ()
	{
		base.reset ();		
		meBugType = E_BUG_TYPE.BUG_TYPE_START;

		EnvironmentInfo currEnv = LevelMetaData.getEnvironment(GameLogic.CurrentLevel, GameLogic.CurrentEnvironment);
		// The area string holds four integers separated by '_': lower-left column and row, then
		// upper-right column and row.
		string[] bdData = currEnv.spiderLowerLeftUpperRight.Split('_');
		Vector3 pos = Environment.getBlock(int.Parse(bdData[0]), int.Parse(bdData[1])).pos;
		Vector3 pos2 = Environment.getBlock(int.Parse(bdData[2]), int.Parse(bdData[3])).pos;
		lowerBoundary = Mathf.CeilToInt(pos.x + pos.z);
		upperBoundary = Mathf.FloorToInt(pos2.x + pos2.z);
		leftBoundary = Mathf.FloorToInt(pos.z - pos.x);
		rightBoundary = Mathf.FloorToInt(pos2.x - pos2.z);

		lowerLeft.x = int.Parse(bdData[0]);
		lowerLeft.y = int.Parse(bdData[1]);
		upperRight.x = int.Parse(bdData[2]);
		upperRight.y = int.Parse(bdData[3]);
		// Rows are fixed to 2..20 and columns to the on-screen edge constants, and the bounds
		// below are taken from these grid points.
		botRow = lowerLeft.y =2;
		lowerLeft.x = CommonData.MOST_LEFT_COLUMN_ON_SCREEN;
		upRow = upperRight.y = 20;
		upperRight.x = CommonData.MOST_RIGHT_COLUMN_ON_SCREEN;
		pos =  BehaviorStructs.getGridPoint(lowerLeft.x, lowerLeft.y);
		pos2 = BehaviorStructs.getGridPoint(upperRight.x, upperRight.y);
		lowerBoundary =  pos.x + pos.z;
		upperBoundary = pos2.x + pos2.z;
		leftBoundary = pos.z - pos.x;
		rightBoundary = pos2.x - pos2.z;
		
		initialPosition();
					
		// Columns up to 15 count as the left side. The first heading is a 50/50 choice between the
		// two diagonals going away from that side.
		bStartOnLeft = startBlock.x <= 15;
		if (bStartOnLeft)
		{
			if (random.Next(100) < 50)
			{			
				movingDir = BehaviorStructs.MoveDir.R_DOWN;
			} else
			{
				movingDir = BehaviorStructs.MoveDir.R_UP;
			}
		} else
		{
			if (random.Next(100) < 50)
			{
				movingDir = BehaviorStructs.MoveDir.L_DOWN;
			} else {
				movingDir = BehaviorStructs.MoveDir.L_UP;
			}
		}
		
		transform.position = BehaviorStructs.getGridPoint(startBlock.x, startBlock.y);
		Vector3 p = transform.position;
		// Grid points are snapped back to the bug's travel height.
		p.y = fBugHeight;
		transform.position = p;

		BehaviorStructs.Crumb goal = new BehaviorStructs.Crumb();
		goal.pos = transform.position;
		// The first goal is the spider's own position.
		goalCrumb = goal;
		setBugGoal(goalCrumb.pos);

		bSTOP = false;	
		
		
		// With the default diagonalMoveAngle of 60, the angle is 15°, so diagMove[0] is about
		// (0.966, 0, 0.259). That raises x+z by about 1.22 and x−z by about 0.71 per unit. Entry 2
		// swaps x and z, so x+z still rises but x−z falls. Entries 1 and 3 are their negations.
		diagMove[0].x = Mathf.Cos((diagonalMoveAngle - 45f) * Mathf.Deg2Rad);
		diagMove[0].z = Mathf.Sin((diagonalMoveAngle - 45f) * Mathf.Deg2Rad);
		diagMove[0].y = 0;
		diagMove[1] = -1 * diagMove[0];
		diagMove[2].x = diagMove[0].z;
		diagMove[2].z = diagMove[0].x;
		diagMove[2].y = 0;
		diagMove[3] = -1 * diagMove[2];
		
		if (animSpt != null)
		{
			animSpt.StartAnim(true);
		}
	}

	
	private void initialPosition()
	{
		bool bValid = true;
		// The loop only ends once a block with a non-zero position is found. Random.Range(1, 3)
		// gives column offsets of 1 or 2 from the edge. With rows 2 and 20, the start row is
		// 2..19.
		if (random.Next(100) < 50)
		{
			while (bValid)
			{
				startBlock.x = lowerLeft.x + Random.Range(1, 3);
				startBlock.y = lowerLeft.y + random.Next(upperRight.y - lowerLeft.y);
				if (Environment.getBlock(startBlock.x, startBlock.y).pos != BehaviorStructs.zero)
					bValid = false;
			}
		} else
		{
			while (bValid)
			{
				startBlock.x = upperRight.x - Random.Range(1, 3);
				startBlock.y = lowerLeft.y + random.Next(upperRight.y - lowerLeft.y);
				if (Environment.getBlock(startBlock.x, startBlock.y).pos != BehaviorStructs.zero)
					bValid = false;
			}
		}
	}
	
	// Use this for initialization
	void Start ()
	{
		continuedSound = "Spider";
		base.Start();
		groundMovingBug = true;
		fClampingThreshold = 35;
		bAnimating = true;
		fAnimationSpeed = 0.066f;
		SetupAnimation();
		
		origScale = transform.localScale;
		// Random step size and floor make spiders pulse out of step with each other.
		scaleStep = Random.Range(0.001f, 0.01f);
		minimumScale = Random.Range(0.8f, 0.9f);
	}
	
	protected override void updateMaterial()
	{
		base.updateMaterial();
		// Runs at most every 0.05 s. The step flips sign when the next value would reach 1 or fall
		// to minimumScale. It is weighted by current speed over base speed, so a stopped spider
		// holds its size. Example: scaleFac 0.995 with step 0.008 would give 1.003, so the step
		// becomes -0.008.
		if (!CommonData.OptimizeEnemies && Time.time - lastScaleAnim > 0.05f) {
			lastScaleAnim = Time.time;
			if (scaleFac + scaleStep >= 1f || scaleFac + scaleStep <= minimumScale) {
				scaleStep *= -1f;
			}
			scaleFac += scaleStep * (getSpeed() / fSpeed);
			transform.localScale = scaleFac * origScale;
		}
	}
	
	/// <summary>
	/// Returns true while a web is in progress, including the call that spawns it. The call that
	/// starts a web returns false, and the next call returns true.
	/// </summary>
	private bool checkLayingWeb()
	{
		if (lastWebTime > 0)
		{
			layingWeb = true;
			if (Time.time - lastWebTime > webLayTime)
			{
				Instantiate(SpiderWebPrefab, transform.position, transform.rotation);
				lastWebTime = -1f;
			}
			return true;
		}
		
		layingWeb = false;
		// At most one roll per second. With layWebProb 0.02, the values 0..20 start a web, which
		// is 21 of 1000. Webs start only on rows 9..15 and not on a hole.
		if (Time.time - lastTimeWebCheck > 1.0f)
		{
			lastTimeWebCheck = Time.time;
			int num = random.Next(1000);
			if (num <= layWebProb * 1000)
			{
				// In grid.
				Vector2Int bBlk = BehaviorStructs.pointToIndexInt(transform.position);
				
				if (BehaviorStructs.isHole(bBlk.x, bBlk.y, BehaviorStructs.MoveDir.NONE) || bBlk.y < 9 || bBlk.y > 15)
				{
					return false;
				} else
				{
					layingWeb = true;
					lastWebTime = Time.time;
					// Marks the current waypoint as reached.
					waypointHit = true;
				}
			}
		}
		
		return false;
	}
	
	private float lastCollideTime = -1f;
	/// <summary>
	/// Gives the distance from the spider to where a diagonal walk in dir stops. The walk takes
	/// steps of one block, or two if the starting block is a gap. It stops when the x+z bound for
	/// that direction is crossed or when the next step would land in a gap, so it ends on the last
	/// solid point. The point is snapped to its block, and that block's x+z is kept.
	/// </summary>
	private float computeDiagMoveLength(int x, int y, BehaviorStructs.MoveDir dir)
	{
		int dirIdx = 0;
		float goalPointValue = 0f;
		Vector3 goalPoint;
		float movLength = Environment.gridBlkSize;
		Vector3 currPoint = transform.position;
		if (BehaviorStructs.isGap(x, y))
		{
			movLength = 2 * Environment.gridBlkSize;
		}
		if (dir == BehaviorStructs.MoveDir.R_UP)
		{
			dirIdx = 0;
			int num = 0;
			goalPoint = currPoint;
			num = 0;
			while (currPoint.x + currPoint.z < upperBoundary)
			{
				goalPoint += movLength * diagMove[0];
				// The gap test uses the stepped point before it is taken, so the walk stops on the
				// last solid point, not inside the gap.
				Vector2Int checkBlk = BehaviorStructs.pointToIndexInt(goalPoint);
				if (BehaviorStructs.isGap(checkBlk.x, checkBlk.y))
				{
					break;
				}
				
				currPoint = goalPoint;
				num++;
			}
			goalPointValue = currPoint.z + currPoint.x;
		} else if (dir == BehaviorStructs.MoveDir.L_DOWN)
		{
			dirIdx = 1;
			int num = 0;
			goalPoint = currPoint;
			num = 0;
			while (currPoint.x + currPoint.z > lowerBoundary)
			{
				goalPoint += movLength * diagMove[1];
				Vector2Int checkBlk = BehaviorStructs.pointToIndexInt(goalPoint);
				if (BehaviorStructs.isGap(checkBlk.x, checkBlk.y))
				{
					break;	
				}
				currPoint = goalPoint;
				num++;
			}
			goalPointValue = currPoint.z + currPoint.x;
		} else if (dir == BehaviorStructs.MoveDir.L_UP)
		{
			dirIdx = 2;
			int num = 0;
			goalPoint = currPoint;
			num = 0;
			while (currPoint.x + currPoint.z < upperBoundary)
			{
				goalPoint += movLength * diagMove[2];
				Vector2Int checkBlk = BehaviorStructs.pointToIndexInt(goalPoint);
				if (BehaviorStructs.isGap(checkBlk.x, checkBlk.y))
				{
					break;	
				}
				currPoint = goalPoint;
				num++;
			}
			goalPointValue = currPoint.x + currPoint.z;
		} else if (dir == BehaviorStructs.MoveDir.R_DOWN)
		{
			dirIdx = 3;
			int num = 0;
			goalPoint = currPoint;
			num = 0;
			while (currPoint.x + currPoint.z > lowerBoundary)
			{
				goalPoint += movLength * diagMove[3];
				Vector2Int checkBlk = BehaviorStructs.pointToIndexInt(goalPoint);
				if (BehaviorStructs.isGap(checkBlk.x, checkBlk.y))
				{
					break;	
				}
				currPoint = goalPoint;
				num++;
			}
			goalPointValue = currPoint.x + currPoint.z;
		}
		currPoint = BehaviorStructs.getBlock(currPoint);
		
		goalPointValue = currPoint.x + currPoint.z;
		
		// Intersects the line from the current position along diagMove[dirIdx] with the plane x+z
		// = goalPointValue. Solving (px + t·dx) + (pz + t·dz) = G for t and substituting gives
		// this x. z then follows from the plane.
		temp.x = ((goalPointValue - transform.position.z) * diagMove[dirIdx].x + diagMove[dirIdx].z * transform.position.x) / (diagMove[dirIdx].x + diagMove[dirIdx].z);
		temp.z = goalPointValue - temp.x;
		temp.y = transform.position.y;
		
		return (transform.position - temp).magnitude;
	}
	
	/// <summary>
	/// Returns how far x+z changes for a straight move along the column. DOWN scans rows below y
	/// while the row number stays above 5, and UP scans rows above y while it stays below 20.
	/// Either scan stops early at a gap or at the x+z bound. The result is the x+z difference
	/// between the current position and the last row reached before the stop. Any other dir returns
	/// 0.
	/// </summary>
	private float fixVerticalMoveLength(int x, int y, BehaviorStructs.MoveDir dir)
	{
		Vector3 currPoint = transform.position;
		if (dir == BehaviorStructs.MoveDir.DOWN)
		{
			int num = y - 1;
			// The increment sets currPoint to the row just checked before moving num on, so the
			// bound test uses the previous row.
			for (; num > 5 && currPoint.x + currPoint.z > lowerBoundary; currPoint = BehaviorStructs.getGridPoint(x, num), num--)
			{
				if (BehaviorStructs.isGap(x, num))
				{				
					break;
				}
			}
			if (num < y)
			{
				currPoint = BehaviorStructs.getGridPoint(x, num + 1);
			}
			return -(currPoint.z + currPoint.x) + (transform.position.x + transform.position.z);
			
		} else if (dir == BehaviorStructs.MoveDir.UP)
		{
			int num = y + 1;
			for (; num < 20 && currPoint.x + currPoint.z < upperBoundary; currPoint = BehaviorStructs.getGridPoint(x, num), num++)
			{
				if (BehaviorStructs.isGap(x, num))
				{				
					break;
				}
			}
			if (num > y)
			{
				currPoint = BehaviorStructs.getGridPoint(x, num - 1);
			}
			return +(currPoint.z + currPoint.x) - (transform.position.x + transform.position.z);
			
		}
		
		return 0f;
	}
	
	Vector2Int spiderIdx = new Vector2Int();
	Vector2Int playerIdx = new Vector2Int();
	bool randomDirChange = true;
	private Vector3 posOffset = new Vector3();
	
	/// <summary>
	/// Queues one waypoint from the block the spider is on. Headings alternate: after an upward
	/// move it goes down, after a downward move it goes up. verticalMoveProb chooses a straight
	/// move over a diagonal toward the current side. Any other heading, such as a diagonal of the
	/// side just left, gives UP.
	/// </summary>
	void nextMoveOnGrid(int bX, int bY)
	{
		spiderIdx.x = bX;
		spiderIdx.y = bY;
		if (gnomeController == null)
		{
			gnomeController = GameLogic.sGnomeController as GnomeController;
		}
		
		playerIdx = gnomeController.gnomeGridPos;
		c = new BehaviorStructs.Crumb();
		c.lastDir = movingDir;
		c.pos = transform.position;

		// The side flips with chance directionChangeProb, but only when the player is past the
		// spider on the side it is heading from, or on a further 10% roll.
		if ((bStartOnLeft && playerIdx.x < spiderIdx.x || !bStartOnLeft && playerIdx.x > spiderIdx.x || Random.Range(0f, 1f) < 0.1f) && Random.Range(0f, 1f) < directionChangeProb)
		{
			bStartOnLeft = !bStartOnLeft;
		}
		if (bStartOnLeft)
		{
			if (movingDir == BehaviorStructs.MoveDir.UP || movingDir == BehaviorStructs.MoveDir.R_UP)
			{				
				if (Random.Range(0f, 1f) < verticalMoveProb)
				{
					c.movingDir = BehaviorStructs.MoveDir.DOWN;
				} else
				{
					c.movingDir = BehaviorStructs.MoveDir.R_DOWN;
				}
			} else if (movingDir == BehaviorStructs.MoveDir.DOWN || movingDir == BehaviorStructs.MoveDir.R_DOWN)
			{
				if (Random.Range(0f, 1f) < verticalMoveProb)
				{
					c.movingDir = BehaviorStructs.MoveDir.UP;
				} else
				{
					c.movingDir = BehaviorStructs.MoveDir.R_UP;
				}
			} else
			{
				c.movingDir = BehaviorStructs.MoveDir.UP;
			}
		} else
		{
			if (movingDir == BehaviorStructs.MoveDir.UP || movingDir == BehaviorStructs.MoveDir.L_UP)
			{
				if (Random.Range(0f, 1f) < verticalMoveProb)
				{
					c.movingDir = BehaviorStructs.MoveDir.DOWN;
				} else
				{
					c.movingDir = BehaviorStructs.MoveDir.L_DOWN;
				}
			} else if (movingDir == BehaviorStructs.MoveDir.DOWN || movingDir == BehaviorStructs.MoveDir.L_DOWN)
			{
				if (Random.Range(0f, 1f) < verticalMoveProb)
				{
					c.movingDir = BehaviorStructs.MoveDir.UP;
				} else
				{
					c.movingDir = BehaviorStructs.MoveDir.L_UP;
				}
			} else
			{
				c.movingDir = BehaviorStructs.MoveDir.UP;
			}
		}
		
		if (c.movingDir == BehaviorStructs.MoveDir.UP)
		{
			int row = 0;
			// Random.Range with ints excludes upRow, so the target row is bugY..upRow-1. The walk
			// stops on the row before a gap, or one past maxRow if there is none. Example: bugY 5
			// and maxRow 8 with no gaps ends on row 9.
			int maxRow = Random.Range(bugY, upRow);
			row = bugY;
			for (; row <= maxRow; row++)
			{
				if (BehaviorStructs.isGap(bugX, row + 1))
				{
					break;
				}
			}
			c.pos = BehaviorStructs.getGridPoint(bugX, row);
		} else if (c.movingDir == BehaviorStructs.MoveDir.DOWN)
		{
			int row = 0;
			// Mirror of the upward case: the target row is botRow..bugY-1, and the walk stops
			// above a gap or one below minRow.
			int minRow = Random.Range(botRow, bugY);
			row = bugY;
			for (; row >= minRow; row--)
			{
				if (BehaviorStructs.isGap(bugX, row - 1))
				{
					break;
				}
			}
			c.pos = BehaviorStructs.getGridPoint(bugX, row);
		} else
		{
			Vector2Int diagMoveDest = getNextDiagMove(c.movingDir);
			c.pos = BehaviorStructs.getGridPoint(diagMoveDest.x, diagMoveDest.y);
		}
		wayPointList.Enqueue(c);
	}
	
	/// <summary>
	/// Sweeps four ray angles in 20° steps, shifted by -45° to match the grid's rotation in world
	/// space. For R_UP the angles are 70, 50, 30 and 10, which become 25, 5, -15 and -35. Each ray
	/// marches until a gap, a row at or beyond botRow or upRow, or a 5% random stop, then steps
	/// back once. The first ray that ends outside the spider's own block wins. If none does, the
	/// spider's block is returned.
	/// </summary>
	Vector2Int getNextDiagMove(BehaviorStructs.MoveDir dir)
	{
		float startA = 0f; 
		float endA = 0f;
		float angleStep = 0f;
		float angle;
		if (dir == BehaviorStructs.MoveDir.R_UP)
		{
			startA = 70f;
			endA = 0f;
			angleStep = -20f;
		} else if (dir == BehaviorStructs.MoveDir.L_UP)
		{
			startA = 110f;
			endA = 180f;
			angleStep = 20f;
		} else if (dir == BehaviorStructs.MoveDir.R_DOWN)
		{
			startA = 290f;
			endA = 360f;
			angleStep = 20f;
		} else if (dir == BehaviorStructs.MoveDir.L_DOWN)
		{
			startA = 250f;
			endA = 180f;
			angleStep = -20f;
		}

		startA -= 45f;
		endA -= 45f;
		
		angle = startA;
		while ((angleStep > 0) ? (angle <= endA) : (angle >= endA))
		{
			Vector3 rayDir = new Vector3(Mathf.Cos(Mathf.Deg2Rad * angle), 0f, Mathf.Sin(Mathf.Deg2Rad * angle));
			// Coarse steps of two blocks when enemies are optimised, otherwise half a block.
			float step = CommonData.OptimizeEnemies ? 2 * Environment.gridBlkSize : Environment.gridBlkSize / 2;
			Vector3 rayPoint = transform.position;
			bool goOn = true;
			while (goOn)
			{
				rayPoint += step * rayDir;
				Vector2Int blk = BehaviorStructs.pointToIndexInt(rayPoint);
				if (BehaviorStructs.isGap(blk.x, blk.y) || blk.y <= botRow || blk.y >= upRow || Random.Range(0f, 1f) < 0.05f)
				{
					goOn = false;
					rayPoint -= step * rayDir;
				}
			}
			Vector2Int rayPointBlock = BehaviorStructs.pointToIndexInt(rayPoint);
			if (rayPointBlock.x != bugX || rayPointBlock.y != bugY)
			{
				return rayPointBlock;
			}
			angle = angle + angleStep;
		}
		return new Vector2Int(bugX, bugY);
	}

	/// <summary>
	/// Builds a waypoint by distance rather than by target row. The lengths from
	/// fixVerticalMoveLength and computeDiagMoveLength are cut by a random factor. With
	/// fullMoveProb 0.5, vertical moves use 0.5 plus 0..0.49, so 0.5..0.99. Diagonal moves halve it
	/// first, giving 0.25..0.99. If the heading is a diagonal of the other side, the crumb keeps
	/// its default position and direction.
	/// </summary>
	void NextMove()
	{	
		int z = Mathf.FloorToInt(verticalMoveProb * 100f);
		float fullMoveProbability = fullMoveProb;
		int num2 = random.Next(100);
		
		BehaviorStructs.Crumb crumb = new BehaviorStructs.Crumb();
		crumb.pos = transform.position;
		crumb.movingDir = (!bStartOnLeft) ? BehaviorStructs.MoveDir.R_DOWN : BehaviorStructs.MoveDir.L_DOWN;
		crumb.lastDir = movingDir;
		
		Vector2Int boundingBlock = BehaviorStructs.pointToIndexInt(gameObject.transform.position);
		
		// After a flip the heading is treated as UP and num2 is rerolled, so the next branch
		// chooses between down moves.
		if (randomDirChange && num2 < Mathf.CeilToInt(directionChangeProb * 100f))
		{
			Vector2Int playerX = BehaviorStructs.pointToIndexInt(player.transform.position);
			if (bStartOnLeft && playerX.x < boundingBlock.x)
			{
				bStartOnLeft = !bStartOnLeft;
				movingDir = BehaviorStructs.MoveDir.UP;
				num2 = random.Next(100);
			} else if (!bStartOnLeft && playerX.x > boundingBlock.x)
			{
				bStartOnLeft = !bStartOnLeft;
				movingDir = BehaviorStructs.MoveDir.UP;
				num2 = random.Next(100);
			}								
		}
		
		if (!randomDirChange)
		{
			randomDirChange = true;
		}
		
		if (bStartOnLeft)
		{
			if (movingDir == BehaviorStructs.MoveDir.UP || movingDir == BehaviorStructs.MoveDir.R_UP)
			{
				if (num2 < z)
				{
					crumb.movingDir = BehaviorStructs.MoveDir.DOWN;
					float len = fixVerticalMoveLength(boundingBlock.x, boundingBlock.y, BehaviorStructs.MoveDir.DOWN);
					len *= fullMoveProbability + (random.Next(Mathf.FloorToInt((1 - fullMoveProbability) * 100)) * 0.01f);
					crumb.pos = transform.position;
					// A change of len in x+z is split equally between x and z.
					crumb.pos.x -= len / 2;
					crumb.pos.z -= len / 2;
				} else
				{
					fullMoveProbability /= 2.0f;
					crumb.movingDir = BehaviorStructs.MoveDir.R_DOWN;
					float diagLength = computeDiagMoveLength(boundingBlock.x, boundingBlock.y, crumb.movingDir);
					diagLength *= fullMoveProbability + (random.Next(Mathf.FloorToInt((1 - fullMoveProbability) * 100)) * 0.01f);
					crumb.pos = transform.position + diagLength * diagMove[3];
				}
			} else if (movingDir == BehaviorStructs.MoveDir.DOWN || movingDir == BehaviorStructs.MoveDir.R_DOWN)
			{				
				if (num2 < z)
				{
					crumb.movingDir = BehaviorStructs.MoveDir.UP;
					float len = fixVerticalMoveLength(boundingBlock.x, boundingBlock.y, BehaviorStructs.MoveDir.UP);
					len *= fullMoveProbability + (random.Next(Mathf.FloorToInt((1 - fullMoveProbability) * 100)) * 0.01f);
					crumb.pos = transform.position;
					crumb.pos.x += len / 2;
					crumb.pos.z += len / 2;
				} else
				{
					fullMoveProbability /= 2.0f;
					crumb.movingDir = BehaviorStructs.MoveDir.R_UP;
					float diagLength = computeDiagMoveLength(boundingBlock.x, boundingBlock.y, crumb.movingDir);
					diagLength *= fullMoveProbability + (random.Next(Mathf.FloorToInt((1 - fullMoveProbability) * 100)) * 0.01f);
					crumb.pos = transform.position + diagLength * diagMove[0];
				}
			}
		} else
		{
			if (movingDir == BehaviorStructs.MoveDir.UP || movingDir == BehaviorStructs.MoveDir.L_UP)
			{
				if (num2 < z)
				{
					crumb.movingDir = BehaviorStructs.MoveDir.DOWN;
					float len = fixVerticalMoveLength(boundingBlock.x, boundingBlock.y, BehaviorStructs.MoveDir.DOWN);
					len *= fullMoveProbability + (random.Next(Mathf.FloorToInt((1 - fullMoveProbability) * 100)) * 0.01f);
					crumb.pos = transform.position;
					crumb.pos.x -= len / 2;
					crumb.pos.z -= len / 2;
				} else
				{
					fullMoveProbability /= 2;
					crumb.movingDir = BehaviorStructs.MoveDir.L_DOWN;
					float diagLength = computeDiagMoveLength(boundingBlock.x, boundingBlock.y, crumb.movingDir);
					diagLength *= fullMoveProbability + (random.Next(Mathf.FloorToInt((1 - fullMoveProbability) * 100)) * 0.01f);
					crumb.pos = transform.position + diagLength * diagMove[1];
				}
			} else if (movingDir == BehaviorStructs.MoveDir.L_DOWN || movingDir == BehaviorStructs.MoveDir.DOWN)
			{
				if (num2 < z)
				{
					crumb.movingDir = BehaviorStructs.MoveDir.UP;
					float len = fixVerticalMoveLength(boundingBlock.x, boundingBlock.y, BehaviorStructs.MoveDir.UP);
					len *= fullMoveProbability + (random.Next(Mathf.FloorToInt((1 - fullMoveProbability) * 100)) * 0.01f);
					crumb.pos = transform.position;
					crumb.pos.x += len / 2;
					crumb.pos.z += len / 2;
				} else
				{
					fullMoveProbability /= 2;
					crumb.movingDir = BehaviorStructs.MoveDir.L_UP;
					float diagLength = computeDiagMoveLength(boundingBlock.x, boundingBlock.y, crumb.movingDir);
					diagLength *= fullMoveProbability + (random.Next(Mathf.FloorToInt((1 - fullMoveProbability) * 100)) * 0.01f);
					crumb.pos = transform.position + diagLength * diagMove[2];
				}			
			}			
		}
		wayPointList.Enqueue(crumb);
	}
	
	protected override void updateGoals(int x, int y)
	{
		// While a web is being laid, no new waypoint is queued.
		if (layingWeb)
		{
			checkLayingWeb();
			return;
		}
		
		bSTOP = false;
		// Leaving the column band on either side removes the spider instead of giving it another
		// move.
		if ((transform.position.x - transform.position.z > rightBoundary) || (transform.position.z - transform.position.x > leftBoundary))
		{
			destroyBug();
			gameObject.active = false;
		} else
		{
			nextMoveOnGrid(x, y);
		}
	}

	protected override void positionUpdated()
	{
		// Runs once per fear trigger. It clears the queue and sends the spider 8 blocks along
		// nDir: up-right from columns below 10, up-left above 20, straight up otherwise. The
		// stored heading is then set to the up diagonal of the spider's side, which can differ
		// from the direction actually travelled.
		if (IsSunflowerFearEffectEnabled)
		{
			wayPointList.Clear();
			BehaviorStructs.Crumb nextPos = new BehaviorStructs.Crumb();
			if (bugX < 10)
			{
				nextPos.movingDir = BehaviorStructs.MoveDir.R_UP;
			} else if (bugX > 20)
			{
				nextPos.movingDir = BehaviorStructs.MoveDir.L_UP;
			} else
			{
				nextPos.movingDir = BehaviorStructs.MoveDir.UP;
			}
			nextPos.pos = transform.position + BehaviorStructs.nDir[(int)nextPos.movingDir].normalized * 8f * Environment.gridBlkSize;
			if (bStartOnLeft)
			{
				nextPos.movingDir = BehaviorStructs.MoveDir.R_UP;
			} else
			{
				nextPos.movingDir = BehaviorStructs.MoveDir.L_UP;
			}
			wayPointList.Enqueue(nextPos);
			waypointHit = true;
			IsSunflowerFearEffectEnabled = false;
		}
		
		if (checkLayingWeb())
		{
			bSTOP = true;
		}
		
		if (!CommonData.OptimizeEnemies)
		{
			// Adds a jitter of up to ±0.005 on x and z when enemies are not optimised.
			posOffset.x = Random.Range(-0.005f, 0.005f);
			posOffset.z = Random.Range(-0.005f, 0.005f);
			transform.position += posOffset;
		}
	}
	
	protected override void onBugCollision(BugsBehavior bug)
	{
		// Collisions are ignored during the fear escape and within 0.5 s of the last handled one.
		if (IsSunflowerFearEffectEnabled || Time.time - lastCollideTime < 0.5f)
		{
			return;
		}

		lastCollideTime = Time.time;
		waypointHit = true;
		wayPointList.Clear();
		Vector3 diff = goalCrumb.pos - transform.position;
		// The goal moves to one unit behind the spider, opposite its old goal. Example: a goal 3
		// units ahead on +x becomes a point 1 unit away on -x.
		goalCrumb.pos = transform.position - diff.normalized;
		setBugGoal(goalCrumb.pos);

		base.onBugCollision (bug);
		
	}
}

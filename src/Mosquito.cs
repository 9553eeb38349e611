/*
 * Drives a flying bug that enters from a random screen edge and zigzags diagonally across the
 * grid, bouncing off edges, rock and other bugs. reset picks the entry side and first direction.
 * updateGoals then queues two diagonal steps at a time, each in the current direction or a
 * mirrored one. movingDir is the shared state that collisions, rock checks, goal updates and
 * sprite flipping all read and change. Reaching the edge it entered from removes the bug.
 */
using System;

using UnityEngine;

using Random = UnityEngine.Random;
using MoveDir = BehaviorStructs.MoveDir;

public class Mosquito : BugsBehavior {
	public GameObject LarvaPrefab;

    enum State{ WANDER, DIAGONALMOVE, NONE = -1 };
    State state;

    /// <summary>
    /// Entry side from initialPosition: 0 top, 1 right, 2 left; updateGoals destroys the bug at
    /// that same edge.
    /// </summary>
    int startSide;
    int frameNum = 0;
    int counter = 0;

	/// <summary>
	/// Chosen once in Start within 0.95 to 1.05, so a base speed of 2 becomes between 1.9 and 2.1
	/// for this bug's life.
	/// </summary>
	float randomSpeedVariationFac = 1;

    void Start() {
        continuedSound = "MosquitoBuzz_LP";
        base.Start();
        this.bAnimating = true;
        SetupAnimation();
        this.fClampingThreshold = 40;
        this.groundMovingBug = false;
		
		randomSpeedVariationFac = Random.Range (0.95f, 1.05f);
    }

	float lastCollide = -1;
	protected override void onBugCollision (BugsBehavior bug)
	{
		
		// Collisions are ignored while a decoy or sunflower fear steers the bug, and within one
		// second of the last one.
		if(attractedToLadyBugDecoy || IsSunflowerFearEffectEnabled || Time.time - lastCollide < 1)
			return;
		
		lastCollide = Time.time;
		
		base.onBugCollision (bug);

		// Dropping queued waypoints lets the mirrored direction take effect at once instead of
		// after the old steps.
		wayPointList.Clear ();
		waypointHit = true;

		if(movingDir == MoveDir.L_DOWN)
		{
			movingDir = MoveDir.R_DOWN;
		}
		else if(movingDir == MoveDir.R_DOWN)
		{
			movingDir = MoveDir.L_DOWN;
		}
		else if(movingDir == MoveDir.L_UP)
		{
			movingDir = MoveDir.R_UP;
		}
		else if(movingDir == MoveDir.R_UP)
		{
			movingDir = MoveDir.L_UP;
		}
	}

    protected override float getSpeed() {
        return base.getSpeed () * randomSpeedVariationFac;
    }

    protected override void reset() {
        
        base.reset();
        this.meBugType = E_BUG_TYPE.BUG_MOSQUITO;
        
        initialPosition();
        
        // A start column of 15 or less counts as the left side, so the first move is toward the
        // right and down.
        if(startBlock.x <= 15)
        {
            bStartOnLeft = true;
            movingDir = MoveDir.R_DOWN;
        }
        else
        {
            bStartOnLeft = false;
            movingDir = MoveDir.L_DOWN;
        }
        
        transform.position = this.getGridPoint(startBlock.x, startBlock.y);

        Vector3 pos = transform.position;
        // The grid point is lifted to the flying height before it is stored as the first goal.
        pos.y = fBugHeight;
        this.transform.position = pos;

        this.state = State.DIAGONALMOVE;
                
        BehaviorStructs.Crumb cc = new BehaviorStructs.Crumb();
        cc.pos = transform.position;

        goalCrumb = cc;
        
        setBugGoal(goalCrumb.pos);
        
        bSTOP = false;
        this.wayPointList.Clear();
        
        this.waypointHit = true;
	}

    private void initialPosition()
    { 
        // random.Next(3) yields 0, 1 or 2. At the top the column runs from the leftmost on-screen
        // column to one short of the rightmost. On the sides the row runs 25 to 44.
        startSide = random.Next(3); 
        
        if(startSide == 0)  // 顶部随机起始
        {
            startBlock.y = 48; startBlock.x = CommonData.MOST_LEFT_COLUMN_ON_SCREEN + random.Next(CommonData.MOST_RIGHT_COLUMN_ON_SCREEN-CommonData.MOST_LEFT_COLUMN_ON_SCREEN);
        }
        else if(startSide == 1)  // 右侧随机行起始
        {
            startBlock.y = 25 + random.Next(20); startBlock.x = CommonData.MOST_RIGHT_COLUMN_ON_SCREEN;
        }
        else // 左侧随机行起始
        {
            startBlock.y = 25 + random.Next(20); startBlock.x = CommonData.MOST_LEFT_COLUMN_ON_SCREEN;
        }
    }

    protected override void updateGoals(int x, int y)
    {
        // When the fear effect fires and the bug is not already climbing, the flag is cleared and
        // two upward steps are queued, skipping the edge checks. If it is already climbing, the
        // flag is cleared and normal handling follows.
        if(IsSunflowerFearEffectEnabled)
        {
            IsSunflowerFearEffectEnabled = false;

            if(movingDir != MoveDir.R_UP && movingDir != MoveDir.L_UP)
            {
                if(movingDir == MoveDir.L_DOWN)
                {
                    enqueueCrumbs(new MoveDir[]{MoveDir.L_UP, MoveDir.L_UP});
                }
                else
                {
                    enqueueCrumbs(new MoveDir[]{MoveDir.L_UP, MoveDir.R_UP});
                }                
                return;
            }
        }

		// Non-diagonal directions are turned into diagonals so the checks below always have a case
		// to match.
		if(this.movingDir == MoveDir.NONE)
		{
			movingDir = MoveDir.L_DOWN;
		}
		else if(this.movingDir == MoveDir.RIGHT)
		{
			movingDir = MoveDir.R_DOWN;
		}

        // At each edge the bug either leaves, if this is its entry edge, or keeps one axis and
        // mirrors the other. For example, moving R_DOWN into the right edge queues two L_DOWN
        // steps.
        if(x >= CommonData.MOST_RIGHT_COLUMN_ON_SCREEN && BehaviorStructs.rightDir(movingDir))///to the right edge
        {
            if(startSide == 1) 
            {
                this.destroyBug();
                return;
            }                       
			if(movingDir == MoveDir.R_UP)
			{
				enqueueCrumbs(new MoveDir[]{MoveDir.L_UP, MoveDir.L_UP});
				return;
			}
			else if(movingDir == MoveDir.R_DOWN)
			{
				enqueueCrumbs(new MoveDir[]{MoveDir.L_DOWN, MoveDir.L_DOWN});
				return;
			}
        }
        else if(x <= CommonData.MOST_LEFT_COLUMN_ON_SCREEN && BehaviorStructs.leftDir(movingDir))///to the left edge
        {
            if(startSide == 2) 
            {
                this.destroyBug();
                return;
            }
			
			if(movingDir == MoveDir.L_UP)
			{
				enqueueCrumbs(new MoveDir[]{MoveDir.R_UP, MoveDir.R_UP});
				return;
			}
			else if(movingDir == MoveDir.L_DOWN)
			{
				enqueueCrumbs(new MoveDir[]{MoveDir.R_DOWN, MoveDir.R_DOWN});
				return;
			}
        }
        else if(y <= 2 && BehaviorStructs.downDir(movingDir))///to the bottom
        {                                 
			if(movingDir == MoveDir.R_DOWN)
			{
				enqueueCrumbs(new MoveDir[]{MoveDir.R_UP, MoveDir.R_UP});
				return;
			}
			else if(movingDir == MoveDir.L_DOWN)
			{
				enqueueCrumbs(new MoveDir[]{MoveDir.L_UP, MoveDir.L_UP});
				return;
			}
        }
        else if(y >= 48 && BehaviorStructs.upDir(movingDir))///to the top
        {
            if(startSide == 0) 
            {
                this.destroyBug();
                return;
            }
			if(movingDir == MoveDir.R_UP)
			{
				enqueueCrumbs(new MoveDir[]{MoveDir.R_DOWN, MoveDir.R_DOWN});
				return;
			}
			else if(movingDir == MoveDir.L_UP)
			{
				enqueueCrumbs(new MoveDir[]{MoveDir.L_DOWN, MoveDir.L_DOWN});
				return;
			}
        }
        
        if(this.state == State.WANDER)
        {
        }
        else if(this.state == State.DIAGONALMOVE)
        {
			// Away from any edge the current diagonal is extended by two more steps.
			if(movingDir == MoveDir.R_DOWN)
			{
				enqueueCrumbs(new MoveDir[]{MoveDir.R_DOWN, MoveDir.R_DOWN});
			}
			else if(movingDir == MoveDir.L_DOWN)
			{
				enqueueCrumbs(new MoveDir[]{MoveDir.L_DOWN, MoveDir.L_DOWN});
			}
			else if(movingDir == MoveDir.R_UP)
			{
				enqueueCrumbs(new MoveDir[]{MoveDir.R_UP, MoveDir.R_UP});
			}
			else if(movingDir == MoveDir.L_UP)
			{
				enqueueCrumbs(new MoveDir[]{MoveDir.L_UP, MoveDir.L_UP});
			}
			else
			{ // 不计算了，湮灭吧
				destroyBug();
				bSTOP = true;
			}
        }
    }

    protected override void updateMaterial() {
        // frameNum cycles 0 to 17, and integer division by 6 gives frames 0, 1, 2, each held for
        // six updates.
        frameNum = ((frameNum+1) % (3*6)); // 3 frames
        myMeshRenderer.sharedMaterial = this.animSpt.ApplyNewAnimation(Mathf.FloorToInt(frameNum/6));

        this.animSpt.mbFlipX = false;

        // The mesh UVs are rewritten only when the direction changes. Setting the right-hand UV x
        // to -1 mirrors the sprite for leftward moves.
        if(lastMoveDir != movingDir) 
        {
            lastMoveDir = movingDir;

            if(BehaviorStructs.rightDir(movingDir)) {
                this.uv[1].x = 1.0f; uv[3].x = 1.0f;
            } else {
                this.uv[1].x = -1.0f; uv[3].x = -1.0f;
            }            
            
            this.myMeshFilter.mesh.uv = uv;
        }
    }

	/// <summary>
	/// Starts as DOWN, which the diagonals never equal, so the first updateMaterial call sets the
	/// UVs.
	/// </summary>
	private MoveDir lastMoveDir = MoveDir.DOWN;

    float l = 0.05f;
    protected override void positionUpdated()
    {
		base.positionUpdated ();
     
        if(!CommonData.OptimizeEnemies)
        {
            // The check reads the old counter value, so the jitter runs on every twelfth call.
            // Each run shifts x and z by up to half of l, 0.025, either way.
            if(counter++ > 10) 
            {
                counter = 0;
                Vector3 pos = transform.position;
                pos.x += l/2 - Random.Range(0,l);
                pos.z += l/2 - Random.Range(0,l);
                this.transform.position = pos;
            }
        }
    }

	protected override void onGridCellChanged (int oldX, int oldY, int newX, int newY)
	{
		base.onGridCellChanged (oldX, oldY, newX, newY);
        // Entering rock mirrors only the horizontal part of the direction, as a bug collision
        // does.
        if(BehaviorStructs.isSolidRock(newX, newY, movingDir)) {
            if(movingDir == MoveDir.L_DOWN)
            {
                movingDir = MoveDir.R_DOWN;
            }
            else if(movingDir == MoveDir.R_DOWN)
            {
                movingDir = MoveDir.L_DOWN;
            }
            else if(movingDir == MoveDir.L_UP)
            {
                movingDir = MoveDir.R_UP;
            }
            else if(movingDir == MoveDir.R_UP)
            {
                movingDir = MoveDir.L_UP;
            }
        }
	}
	public override void die(bool playerKilled)
	{
		if(playerKilled)
		{
			// On a player kill the bug's grid cell is passed to the shared effect routine before
			// the base death handling runs.
			Vector2Int basePoint = this.pointToIndexInt(this.transform.position);
			GenericEffectRoutines.Instance.killMushroomsMosquito(basePoint.x, basePoint.y);
		}
		base.die (playerKilled);
	}
}

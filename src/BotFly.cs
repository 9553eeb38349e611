/*
 * A flying bug that drifts sideways and downward across the board in alternating fast and slow
 * legs, and may stop at a nearby mushroom to lay an egg before dying. updateGoals drives a state
 * machine, SPRINT, SLOWDOWN, MUSHROOMRUN, then LAYINGEGG or back to SPRINT, queueing at most one
 * waypoint crumb per call and setting botflySpdFac, which getSpeed applies unless a ladybug decoy
 * is attracting the fly. Headings come from the two vectors in vLeftRight, clipped against
 * occupied cells by getCollisionPoint and mirrored at low and high rows. Collisions, grid-cell
 * changes and decoy hooks reset the state, while updateMaterial and positionUpdated handle sprite
 * frames, facing and hovering jitter.
 */
using UnityEngine;

public class BotFly : BugsBehavior
{

    enum State
    {
		SPRINT,
		SLOWDOWN,
		MUSHROOMRUN,
		LAYINGEGG
    };

    public GameObject BotFlyEggPrefab;
    private State state;
    private float botflySpdFac = 1f;
    /// <summary>
    /// Counts fear steps taken; after eight the fear ends.
    /// </summary>
    private int fearBackoff;
    private bool goingLeft;
    private bool layEgg;
    private GameObject targetMush;

    /// <summary>
    /// frameNum cycles 0 to 2; counter paces how often it advances.
    /// </summary>
    private int frameNum;
    private int counter;
    private Vector3[] vLeftRight = new Vector3[2];

    /// <summary>
    /// These starting values force the first updateMaterial call to apply a frame and, for a flying
    /// state, set the facing.
    /// </summary>
    private int lastFrameNum = -1;
    private State lastState = State.LAYINGEGG;

    /// <summary>
    /// -1 means the egg-laying wait has not started.
    /// </summary>
    private float waitingStartTime = -1;

	private float lastCollideTime = -1;

    /// <summary>
    /// Tracks whether vLeftRight currently holds the upward-mirrored headings.
    /// </summary>
    private bool headingsMirrored;

    void Start()
    {
        base.Start();

        state = State.SPRINT;
        groundMovingBug = false;
        bAnimating = true;
        SetupAnimation();

        reset();

        // Index 0 is about (-0.924, 0, 0.383) and index 1 about (0.383, 0, -0.924). Projected on
        // the rotated grid both point 22.5° below sideways: about 0.924 column left or right and
        // 0.383 row down per unit length.
        vLeftRight[0] = new Vector3(Mathf.Cos(157.5F * Mathf.Deg2Rad), 0, Mathf.Sin(157.5F * Mathf.Deg2Rad));
        vLeftRight[1] = new Vector3(Mathf.Cos(292.5F * Mathf.Deg2Rad), 0, Mathf.Sin(292.5F * Mathf.Deg2Rad));
    }

    protected override void reset()
    {
        base.reset();

        meBugType = E_BUG_TYPE.BUG_BOTFLY;
		initialPosition();

		// Flies starting right of column 15 head left, the others right.
		if (startBlock.x > 15) {
			movingDir = BehaviorStructs.MoveDir.LEFT;
		} else {
			movingDir = BehaviorStructs.MoveDir.RIGHT;
		}

        fBugHeight = 0.5f;
        transform.position = BehaviorStructs.getGridPoint(startBlock.x, startBlock.y);
        Vector3 pos = transform.position; pos.y = fBugHeight; transform.position = pos;

		goalCrumb = new BehaviorStructs.Crumb();
		goalCrumb.pos = transform.position;
		goalCrumb.movingDir = movingDir;

        setBugGoal(goalCrumb.pos);

        fClampingThreshold = 25f;
        
        state = State.SPRINT;
        waypointHit = true;
        wayPointList.Clear();
        waitingStartTime = -1;
        layEgg = false;
        targetMush = null;
        bSTOP = false;
    }

	private void initialPosition() {
		// Starts in row 48 at a random column from 10 to 20, since Next(11) returns 0 to 10, then
		// drops row by row until the cell has no object.
		startBlock.y = 48;
		startBlock.x = 15 + (5 - BugsBehavior.random.Next(11));

		while (Environment.hasObject(startBlock.x, startBlock.y)) {
			startBlock.y--;
		}
	}

    /// <summary>
    /// True when x is outside the visible columns; y is not checked.
    /// </summary>
    public bool checkBounds(int x, int y)
    {
        if (x < CommonData.MOST_LEFT_COLUMN_ON_SCREEN || x > CommonData.MOST_RIGHT_COLUMN_ON_SCREEN)
        {
            return true;
        }
        return false;
    }

    protected override float getSpeed() {
		// A decoy overrides the fly's own speed factor.
		return base.getSpeed() * ((attractedToLadyBugDecoy)? 1 : botflySpdFac);
		}

    protected override void updateMaterial()
    {
        if (this.animSpt == null || !bAnimating)
            return;

        // counter++ > 4 first passes when counter is 5, so the frame advances once every six calls
        // and cycles through three frames; the material is only swapped when frameNum changes.
        if (counter++ > 4)
        {
            counter = 0;
            frameNum = (frameNum + 1) % 3;
        }

        if (lastFrameNum != frameNum)
        {
            lastFrameNum = frameNum;
            this.myMeshRenderer.sharedMaterial = this.animSpt.ApplyNewAnimation(frameNum);
        }

        bool update = false;
        // Facing is re-set only on a state change: negating uv[1].x and uv[3].x mirrors the sprite
        // for leftward moves.
        if (lastState != state)
        {
            lastState = state;
            if (state == State.SPRINT
            || state == State.SLOWDOWN
            || state == State.MUSHROOMRUN)
            {
                if (BehaviorStructs.leftDir(movingDir))
                {
                    uv[1].x = -1;
                    uv[3].x = -1;
                    update = true;
                }
                else
                {
                    uv[1].x = 1;
                    uv[3].x = 1;
                    update = true;
                }
            }
        }

        // While on a decoy the facing is recomputed on every call from rightDir.
        if (this.attractedToLadyBugDecoy)
        {
            if (BehaviorStructs.rightDir(movingDir))
            {
                uv[1].x = 1;
                uv[3].x = 1;
                update = true;
            }
            else
            {
                uv[1].x = -1;
                uv[3].x = -1;
                update = true;
            }
        }

        // Reassigning mesh.uv pushes the edited uv array to the mesh, and happens only when a flip
        // was set.
        if (update)
        {
            myMeshFilter.mesh.uv = uv;
        }
    }

    /// <summary>
    /// Poisons only the first non-null of the cell's two mushroom slots.
    /// </summary>
    private void poisonMushrooms(int x, int y)
    {
        if (Environment.hasMushroom(x, y))
        {
            if (Environment.getBlock(x, y).mushroom[0] != null)
            {
                MushroomBehavior mushBehav = Environment.getBlock(x, y).mushroom[0].GetComponent<MushroomBehavior>();

                if (mushBehav != null)
                {
                    mushBehav.becomeBotflyPoisoned();
                }

            }
            else if (Environment.getBlock(x, y).mushroom[1] != null)
            {
			 MushroomBehavior mushBehav = Environment.getBlock(x, y).mushroom[1].GetComponent<MushroomBehavior>();

                if (mushBehav != null)
                {
                    mushBehav.becomeBotflyPoisoned();
                }
            }
        }
    }

    protected override void onDetachedFromLadyBugDecoy()
    {
        base.onDetachedFromLadyBugDecoy();
        state = State.SPRINT;
    }

    /// <summary>
    /// Samples from p1 toward p2 at one-block steps, ceil(distance/block) samples starting at p1,
    /// and returns the last sample before the first cell holding an object, or p1 if the first
    /// sample is blocked. Even when clear the result can fall short of p2: a 2.5-block segment
    /// gives samples 0, 1 and 2 and returns p1 plus two blocks.
    /// </summary>
    private Vector3 getCollisionPoint(Vector3 p1, Vector3 p2)
    {
        Vector3 dir = (p2 - p1).normalized * Environment.gridBlkSize;
        int count = Mathf.CeilToInt((p2 - p1).magnitude / Environment.gridBlkSize);
        int index = 0;
        for (int i = 0; i < count; i++)
        {
            Vector2Int cell = BehaviorStructs.pointToIndexInt(p1 + i * dir);

            if (Environment.hasObject(cell.x, cell.y))
            {
                break;
            }
            else
            {
                index = i;
            }
        }

        return p1 + index * dir;
    }

    protected override void updateGoals(int x, int y)
    {
        

		// mirror collision
		if (y < 10 && !headingsMirrored) {
			// Below row 10 each heading becomes the negation of the other, turning both upward
			// while keeping its side: index 0 becomes left and up, index 1 right and up. Reaching
			// row 49 applies the same swap again to restore the downward pair.
			headingsMirrored = true;
			Vector3 temp = vLeftRight[0];
			vLeftRight[0] = -vLeftRight[1];
			vLeftRight[1] = -temp;
		} else if (y >= 49 && headingsMirrored) {
			headingsMirrored = false;
			Vector3 temp = vLeftRight[0];
			vLeftRight[0] = -vLeftRight[1];
			vLeftRight[1] = -temp;
		}
		
		// Near the side edges the fly is forced back into SPRINT with its current waypoint treated
		// as reached.
		if (    x < CommonData.MOST_LEFT_COLUMN_ON_SCREEN + 1 ||
				x > CommonData.MOST_RIGHT_COLUMN_ON_SCREEN - 1) {
			waypointHit = true;
			state = State.SPRINT;
		}
		
		if (checkBounds(x, y)) {
			destroyBug();
			return;
		}
		
		if (IsSunflowerFearEffectEnabled) {
			// While the sunflower fear lasts, each call queues two UP steps and returns; the ninth
			// call ends the fear and turns the fly toward the far side of column 15.
			if (fearBackoff >= 8) {
				IsSunflowerFearEffectEnabled = false;
				fearBackoff = 0;
				if (x > 15) {
					this.movingDir = BehaviorStructs.MoveDir.LEFT;
				} else {
					this.movingDir = BehaviorStructs.MoveDir.RIGHT;
				}
			} else {
				fearBackoff++;
				enqueueCrumbs(new BehaviorStructs.MoveDir[]{
                                                BehaviorStructs.MoveDir.UP,
                                                BehaviorStructs.MoveDir.UP});
				return;
			}

		}

		// This local hides the goalCrumb member set in reset, so waypoints queued below leave that
		// member unchanged.
		BehaviorStructs.Crumb goalCrumb = new BehaviorStructs.Crumb();

		switch (state) {
		case State.SPRINT:
            botflySpdFac = 1f;
            // Random chance of direction
			goingLeft = (UnityEngine.Random.Range(10, 20) < x);
			if (goingLeft) {
				// Sprint legs run 2 to 3 blocks along the chosen heading before clipping.
				goalCrumb.pos = this.transform.position + vLeftRight[0] * Environment.gridBlkSize * Random.Range(2f, 3f);
                goalCrumb.pos = getCollisionPoint(this.transform.position, goalCrumb.pos);
				goalCrumb.movingDir = BehaviorStructs.MoveDir.L_DOWN;
			} else {
				goalCrumb.pos = this.transform.position + vLeftRight[1] * Environment.gridBlkSize * Random.Range(2f, 3f);
                goalCrumb.pos = getCollisionPoint(this.transform.position, goalCrumb.pos);
                goalCrumb.movingDir = BehaviorStructs.MoveDir.R_DOWN;
			}
			wayPointList.Enqueue (goalCrumb);
			state = State.SLOWDOWN;
			break;

		case State.SLOWDOWN:
            botflySpdFac = 0.25f;
            // The egg chance is 20% per slow leg at row 25 or below, 5% above it, and zero on air
            // levels; a fly that will lay keeps this leg to at most 2 blocks instead of 4.
            float yVal = (y > 25) ? 0.25f : 1f;
			layEgg = UnityEngine.Random.Range (0.0f, 1.0f) < 0.2f * yVal && !(GameLogic.IsAirLevel);
            float dist = (layEgg) ? 2f : 4f;
            if (goingLeft) {

                goalCrumb.pos = this.transform.position + vLeftRight [0] * Environment.gridBlkSize * Random.Range (1f, dist);
                goalCrumb.pos = getCollisionPoint(this.transform.position, goalCrumb.pos);
                goalCrumb.movingDir = BehaviorStructs.MoveDir.L_DOWN;
			} else {

                goalCrumb.pos = this.transform.position + vLeftRight [1] * Environment.gridBlkSize * Random.Range (1f, dist);
                goalCrumb.pos = getCollisionPoint(this.transform.position, goalCrumb.pos);
                goalCrumb.movingDir = BehaviorStructs.MoveDir.R_DOWN;
			}
			wayPointList.Enqueue (goalCrumb);
			state = State.MUSHROOMRUN;
			break;

		case State.MUSHROOMRUN:
            botflySpdFac = 1f;
            if (layEgg)
            {
                // Scan for mushrooms
                int radius = 3;
                // Scans the 7x7 square around the fly for the mushroom at the smallest Manhattan
                // distance. The starting best (x+4, y+4) is 8 away, farther than any scanned cell,
                // so it also marks "none found"; on ties the first cell scanned wins.
                int bestX = x + radius + 1;
                int bestY = y + radius + 1;
                for (int xScan = x - radius; xScan <= x + radius; xScan++)
                {
                    for (int yScan = y - radius; yScan <= y + radius; yScan++)
                    {
                        if (Environment.hasMushroom(xScan, yScan))
                        {
                            if (Mathf.Abs(x - bestX) + Mathf.Abs(y - bestY) > Mathf.Abs(x - xScan) + Mathf.Abs(y - yScan))
                            {
                                bestX = xScan;
                                bestY = yScan;
                            }
                        }
                    }
                }

                if (bestX != x + radius + 1 && Environment.hasMushroom(bestX, bestY))
                {
                    targetMush = Environment.getBlock(bestX, bestY).mushroom[0] != null
                        ? Environment.getBlock(bestX, bestY).mushroom[0]
                        : Environment.getBlock(bestX, bestY).mushroom[1];

                    // Unity's object truth test also rejects destroyed mushrooms. The goal is
                    // offset 0.05 in -x and -z, and the fly is raised to 0.54 before LAYINGEGG.
                    if (targetMush)
                    {
                        goalCrumb.pos = targetMush.transform.position - new Vector3(0.05f, 0, 0.05f);
                        fBugHeight = 0.54f;
                        Vector3 pos = transform.position; pos.y = fBugHeight; transform.position = pos;
                        wayPointList.Enqueue(goalCrumb);
                        state = State.LAYINGEGG;
                    }
                    else
                    {
                        state = State.SPRINT;
                    }
                }
                else
                {
                    state = State.SPRINT;
                }
            }
            else
            {
                state = State.SPRINT;
            }
                
			break;
		case State.LAYINGEGG:

			// The first LAYINGEGG call only starts a timer; a later call at least 2 seconds on
			// spawns the egg in the current cell and kills the fly.
			if (waitingStartTime > 0) {
				if (waitingStartTime + 2f < Time.time) {
					layBotFlyEgg(x, y);
					BugsBehavior.killBug (this.gameObject, false, false);
				}
			} else
				waitingStartTime = Time.time;
			break;
		}
	}

	private void layBotFlyEgg(int x, int y) {
		GameObject newObj = GameObject.Instantiate(BotFlyEggPrefab, Environment.getBlock(x, y).pos, BotFlyEggPrefab.transform.rotation) as GameObject;

		Vector3 ew = newObj.transform.position;

		// Keeps the prefab's own height and nudges the egg 0.06 in -x and -z.
		ew.y = BotFlyEggPrefab.transform.position.y;
		ew.x -= 0.06f;
		ew.z -= 0.06f;

		newObj.transform.position = ew;
	}

	protected override void onBugCollision(BugsBehavior bug) {

		// Ignores collisions within one second of the last handled one, outside SPRINT and
		// SLOWDOWN, or while on a decoy.
		if (Time.time - lastCollideTime < 1f
		    || ((state != State.SPRINT && state != State.SLOWDOWN) || attractedToLadyBugDecoy)) {
			return;
		}

		lastCollideTime = Time.time;

		base.onBugCollision (bug);

		// With layEgg cleared, MUSHROOMRUN sends the next updateGoals call straight back to
		// SPRINT, starting a fresh leg.
		layEgg = false;
		state = State.MUSHROOMRUN;
	}

	protected override void onGridCellChanged(int oldX, int oldY, int newX, int newY) {
		base.onGridCellChanged (oldX, oldY, newX, newY);

		// Unlike checkBounds this test includes the edge columns themselves; queued waypoints are
		// dropped there.
		if (newX <= CommonData.MOST_LEFT_COLUMN_ON_SCREEN || newX >= CommonData.MOST_RIGHT_COLUMN_ON_SCREEN) {
			waypointHit = true;
			wayPointList.Clear();
		}
	}

	protected override void positionUpdated() {

		base.positionUpdated();

		// Hover jitter only while waiting to lay an egg: up to 0.03 in x and z per update, phased
		// by the hash code so flies do not move in step; skipped when enemies are optimized.
		if (!CommonData.OptimizeEnemies
		    && state == State.LAYINGEGG
		    && !attractedToLadyBugDecoy) {

			Vector3 transform = this.transform.position;
			transform.x += Mathf.Cos(10 * Time.time + this.GetHashCode()) * 0.03f * random.Next(100)/100f;
			transform.z += Mathf.Sin(10 * Time.time + this.GetHashCode()) * 0.03f * random.Next(100)/100f;
			this.transform.position = transform;
		}
	}
}

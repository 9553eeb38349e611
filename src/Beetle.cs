/*
 * Drives a ground beetle through a cycle: it enters at a side edge on a high row and wanders, then
 * heads down to the bottom and walks part of the way toward the far side. Next it climbs back up,
 * possibly dropping mushrooms, and restarts from a new edge near the top. updateGoals runs this
 * state machine and queues two-cell crumb runs through enqueueCrumbs, while sunflower fear and
 * collision pauses take priority. onBugCollision sets waitCollideTime, which updateGoals honours
 * before anything else. updateMaterial picks sprite, scale and shadow from state and direction,
 * and positionUpdated adds an occasional small random nudge.
 */
using UnityEngine;

public class Beetle : BugsBehavior
{
	/// <summary>
	/// Row limits: HEADUP restarts at upperBoundary - 1 (48), HEADDOWN ends at or below
	/// lowerBoundary, and wandering stops at or below headDownBound.
	/// </summary>
	public static int upperBoundary = 49;
	public static int lowerBoundary = 3;
	public static int headDownBound = 45;
	public enum BeetleState {
		NONE = -1,
		INITIAL_WANDER,
		HEADDOWN,
		OPPOSITESIDE,
		DIAGONAL,
		HEADUP
	};
	public BeetleState state;
	
	/// <summary>
	/// Cells still to walk in OPPOSITESIDE; -1 means the count is not chosen yet.
	/// </summary>
	private int randomOpposite = -1;
	
	private bool droppedMushroom = false;
	/// <summary>
	/// Sprite scales for horizontal and vertical movement, applied by updateMaterial.
	/// </summary>
	private Vector3 horizScale = new Vector3 (0.35f, 0.25f, 0.00002f);
	private Vector3 verticScale = new Vector3 (0.23f, 0.35f, 0.00002f);
	
	private Vector3 origScale;
	
	/// <summary>
	/// Time until which updateGoals does nothing after a collision; -1 when not waiting.
	/// </summary>
	private float waitCollideTime = -1.0f;
	private float lastCollideTime = -1.0f;
	/// <summary>
	/// Count of wander steps; more than 10 ends INITIAL_WANDER.
	/// </summary>
	private int initialHorizontal = 0;
	
	/// <summary>
	/// Fear steps taken so far; 0 also means the pre-fear state still has to be saved.
	/// </summary>
	private int fearBackoff = 0;
	
	private GameObject upDownShadow;
	private MeshRenderer [] shadowMeshR;
	
	Vector3 randomPos = new Vector3 (0.0f, 0.0f, 0.0f);
	float l = 0.05f;
	/// <summary>
	/// Counts positionUpdated calls between nudges.
	/// </summary>
	int counter;
	
	BeetleState beforeFearState;
	

	void Start () {
		base.Start ();
		groundMovingBug = true;
		
		bAnimating = true;
		fAnimationSpeed = 0.01f;
		SetupAnimation ();
		// reset is already done above.
		
		fClampingThreshold = 30.0f;
	
		
		// With enemy optimisation off, the child named updownshadow is kept and both shadow
		// renderers are cached for updateMaterial to toggle; otherwise the child is destroyed.
		if (CommonData.OptimizeEnemies == false) {
			Transform t = transform.FindChild ("updownshadow");
			if (t != null && t.gameObject != null) {
				upDownShadow = t.gameObject;
			}
			shadowMeshR = new MeshRenderer[2];
			if (shadow != null && upDownShadow != null) {
				shadowMeshR[0] = shadow.GetComponent<MeshRenderer>();
				shadowMeshR[1] = upDownShadow.GetComponent<MeshRenderer>();
			}
		} else {
			Transform t = transform.FindChild ("updownshadow");
			if (t != null && t.gameObject != null) {
				Destroy (t.gameObject);
			}
		}
		
		
		origScale = transform.localScale;
	}
	
	protected override void reset () {
		
		base.reset ();
		
		meBugType = E_BUG_TYPE.BUG_BEETLE;
		
		state = BeetleState.INITIAL_WANDER;
		
		initialPosition ();
		
		// Columns below 15 count as the left side; updateGoals uses the same split to steer toward
		// the middle.
		bStartOnLeft = (startBlock.x < 15) ? true : false;
		
		transform.position = BehaviorStructs.getGridPoint (startBlock.x, startBlock.y);
		Vector3 currPos = transform.position;
		// Keeps the grid cell's x and z but sets the height to fBugHeight.
		currPos.y = fBugHeight;
		transform.position = currPos;
		
		BehaviorStructs.Crumb gC = new BehaviorStructs.Crumb();
		
		gC.pos = transform.position;
		
		goalCrumb = gC;
		
		setBugGoal (goalCrumb.pos);
		
		bSTOP = false;
		
		droppedMushroom = false;
		
		// waypoint reset
		waypointHit = true;
		wayPointList.Clear ();
		
		initialHorizontal = 0;
		randomOpposite = -1;
		
		fearBackoff = 0;
		
	}
	
	void initialPosition () {
		if (BugsBehavior.random.Next(100) < 50) { // believe me, these numbers are meaningful, especially those in the nested loop
			startBlock.y = 40 + BugsBehavior.random.Next (10);
			startBlock.x = CommonData.MOST_RIGHT_COLUMN_ON_SCREEN;
		} else {
			startBlock.y = 40 + BugsBehavior.random.Next (10);
			startBlock.x = CommonData.MOST_LEFT_COLUMN_ON_SCREEN;
		}
		// Scans down from the chosen row to row 5 and settles on the first cell that is not a
		// hole, ignoring mushrooms; e.g. if row 44 is a hole and row 43 is solid, it settles on
		// 43. If every cell is a hole, the random row stays.
		for (int i = startBlock.y; i > 4; -- i) {
			if (! BehaviorStructs.isHoleIgnoreMushrooms(startBlock.x, i, BehaviorStructs.MoveDir.NONE)) {
				startBlock.y = i;
				break;
			}
		}
	}
	
	override protected float getSpeed () {
		// Vertical moves run at twice the base speed.
		if (movingDir == BehaviorStructs.MoveDir.UP || movingDir == BehaviorStructs.MoveDir.DOWN) {
			return 2.0f * base.getSpeed();
		} else {
			return base.getSpeed ();
		}
	}
	
	protected override void updateMaterial ()
	{
		if (myTransform == null)
			myTransform = gameObject.transform;

		animSpt.mbFlipX = false;
		animSpt.mbFlipY = false;

		// A decoy forces the state back to INITIAL_WANDER each time the sprite is updated.
		if (attractedToLadyBugDecoy) {
			state = BeetleState.INITIAL_WANDER;
		}
		// The vertical states show the up-down shadow and hide the normal one; OPPOSITESIDE and
		// INITIAL_WANDER do the reverse.
		if (state == BeetleState.HEADDOWN) {
			myMeshRenderer.sharedMaterial = animSpt.ApplyNewAnimation(0);
			animSpt.mbFlipY = false;
			if (shadowEnabled) {
				shadowMeshR[0].enabled = false;
				shadowMeshR[1].enabled = true;
			}
		} else if (state == BeetleState.HEADUP) {
			myMeshRenderer.sharedMaterial = animSpt.ApplyNewAnimation(2);
			animSpt.mbFlipY = false;
			if (shadowEnabled) {
				shadowMeshR[0].enabled = false;
				shadowMeshR[1].enabled = true;
			}
		} else if (state == BeetleState.OPPOSITESIDE) {
			if (shadowEnabled) {
				shadowMeshR[0].enabled = true;
				shadowMeshR[1].enabled = false;
			}
			myMeshRenderer.sharedMaterial = animSpt.ApplyNewAnimation(3);
		} else {
			if (state == BeetleState.INITIAL_WANDER) {
				if (shadowEnabled) {
					shadowMeshR[0].enabled = true;
					shadowMeshR[1].enabled = false;
				}
			}
		}
		// A horizontal direction overrides the state's animation with index 3, uses the wide scale
		// and mirrors the UV x for left; up and down use the tall scale.
		if (BehaviorStructs.rightDir(movingDir)) {
			myMeshRenderer.sharedMaterial = animSpt.ApplyNewAnimation(3);
			Vector3 scaleInfo = horizScale;
			transform.localScale = scaleInfo;
			//  change texture mapped coordinates.
			uv[1].x = 1.0f;
			uv[3].x = 1.0f;
			
		} else if (BehaviorStructs.leftDir (movingDir)) {
			myMeshRenderer.sharedMaterial = animSpt.ApplyNewAnimation(3);
			uv[1].x = -1.0f;
			uv[3].x = -1.0f;
			
			Vector3 scaleInfo = horizScale;
			transform.localScale = scaleInfo;
		} else {	// UP OR DOWN
			transform.localScale = verticScale;
		}
		myMeshFilter.mesh.uv = uv;
	}
	
	public bool	isMushroom(int x, int y)	{
		if (x > -1 && x < Environment.width && y > -1 && y < Environment.height){ 
			if(Environment.smBlockEq == 1){
				// When smBlockEq is 1, the x value is tested against the horizontal bounds
				// leftBound and rightBound.
				if(x >= MoveControl.rightBound || x <= MoveControl.leftBound)		return true;
			}
            for (int i = startBlock.y; i > 4; --i)
            {
                if (!BehaviorStructs.isHoleIgnoreMushrooms(startBlock.x, i, BehaviorStructs.MoveDir.NONE))
                {
                    startBlock.y = i;
                    break;
                }
            }
			if(Environment.hasMushroom(x, y))		return true;
		}
		return false;
	}
	
	protected override void onAttractedToLadyBugDecoy()
	{
		base.onAttractedToLadyBugDecoy ();
		// Clears any collision pause so the decoy takes effect on the next updateGoals.
		waitCollideTime = -1.0f;
	}
	
	bool checkBounds (int x, int y) {
		// Only columns matter: true when the cell is off either side of the screen.
		if (x < CommonData.MOST_LEFT_COLUMN_ON_SCREEN || x > CommonData.MOST_RIGHT_COLUMN_ON_SCREEN)
			return true;
		return false;
	}
	
	protected override void updateGoals(int x, int y)  {
		// Leaving the screen sideways removes the beetle before any other logic runs.
		if (checkBounds (x, y)) {
			destroyBug ();
			return;
		}
		
		// A collision pause set by onBugCollision blocks all goal changes until it passes.
		if (waitCollideTime != -1.0f && Time.time < waitCollideTime) {
			return ; // wait 
		}
		waitCollideTime = -1.0f;
		
		if (IsSunflowerFearEffectEnabled) {
			// Fear takes priority over the state machine. Each call queues two moves up, for at
			// most 8 calls (16 cells), and stops early at row 48 or a gap above. It then restores
			// the state saved on the first fear call.
			if (fearBackoff == 0) {
				beforeFearState = state;
			}
			if (fearBackoff >= 8 || y >= 48 || BehaviorStructs.isGap (x, y, BehaviorStructs.MoveDir.UP)) {
				IsSunflowerFearEffectEnabled = false;
				fearBackoff = 0;
				state = beforeFearState;
			} else {
				++fearBackoff;
				enqueueCrumbs( new BehaviorStructs.MoveDir[]{BehaviorStructs.MoveDir.UP, BehaviorStructs.MoveDir.UP});
				state = BeetleState.HEADUP;
			}
			return;
		}
		
		if (state == BeetleState.INITIAL_WANDER) {
			// Ends wandering once the beetle is at or below row 45 or has taken more than 10
			// wander steps, whichever comes first.
			if (y <= headDownBound || initialHorizontal > 10) {
				state = BeetleState.HEADDOWN;
				initialHorizontal = 0;
			} else {
				
				// r is 0..99. A left starter goes right when r is at most 75 (76 values), a right
				// starter goes left when r is below 75 (75 values), and otherwise the beetle goes
				// down. A blocked choice swaps to the other direction, and both count toward
				// initialHorizontal.
				int r = BugsBehavior.random.Next (100);
				if (bStartOnLeft) {
					if (r <= 75) {
						if (! BehaviorStructs.hasObject (x, y, BehaviorStructs.MoveDir.RIGHT))
							enqueueCrumbs ((BehaviorStructs.MoveDir [])new BehaviorStructs.MoveDir[]{BehaviorStructs.MoveDir.RIGHT, BehaviorStructs.MoveDir.RIGHT});
						else 
							enqueueCrumbs ((BehaviorStructs.MoveDir [])new BehaviorStructs.MoveDir[]{BehaviorStructs.MoveDir.DOWN, BehaviorStructs.MoveDir.DOWN});
					} else {
						if (! BehaviorStructs.hasObject (x, y, BehaviorStructs.MoveDir.DOWN))
							enqueueCrumbs ((BehaviorStructs.MoveDir [])new BehaviorStructs.MoveDir[]{BehaviorStructs.MoveDir.DOWN, BehaviorStructs.MoveDir.DOWN});
						else 
							enqueueCrumbs ((BehaviorStructs.MoveDir [])new BehaviorStructs.MoveDir[]{BehaviorStructs.MoveDir.RIGHT, BehaviorStructs.MoveDir.RIGHT});
					}
					initialHorizontal ++;
				} else {
					if (r < 75) {
						if (! BehaviorStructs.hasObject (x, y, BehaviorStructs.MoveDir.LEFT))
							enqueueCrumbs ((BehaviorStructs.MoveDir [])new BehaviorStructs.MoveDir[]{BehaviorStructs.MoveDir.LEFT, BehaviorStructs.MoveDir.LEFT});
						else 
							enqueueCrumbs ((BehaviorStructs.MoveDir [])new BehaviorStructs.MoveDir[]{BehaviorStructs.MoveDir.DOWN, BehaviorStructs.MoveDir.DOWN});
					} else {
						if (! BehaviorStructs.hasObject (x, y, BehaviorStructs.MoveDir.DOWN))
							enqueueCrumbs ((BehaviorStructs.MoveDir [])new BehaviorStructs.MoveDir[]{BehaviorStructs.MoveDir.DOWN, BehaviorStructs.MoveDir.DOWN});
						else 
							enqueueCrumbs ((BehaviorStructs.MoveDir [])new BehaviorStructs.MoveDir[]{BehaviorStructs.MoveDir.LEFT, BehaviorStructs.MoveDir.LEFT});
					}
					initialHorizontal ++;
				}
			}
			
		} else if (state == BeetleState.HEADDOWN) {
			// In the bottom band, switch to crossing. Otherwise move down if free, else sideways
			// toward the middle (right when x < 15), else the other way, else queue down
			// regardless.
			if (y <= lowerBoundary) {
				state = BeetleState.OPPOSITESIDE;
			} else {
				if (! BehaviorStructs.hasObject(x, y, BehaviorStructs.MoveDir.DOWN)) {
					enqueueCrumbs ((BehaviorStructs.MoveDir [])new BehaviorStructs.MoveDir[]{BehaviorStructs.MoveDir.DOWN, BehaviorStructs.MoveDir.DOWN});
				} else {
					movingDir = (x < 15) ? BehaviorStructs.MoveDir.RIGHT : BehaviorStructs.MoveDir.LEFT;
					if (! BehaviorStructs.hasObject(x, y, movingDir)) {
						enqueueCrumbs ((BehaviorStructs.MoveDir [])new BehaviorStructs.MoveDir[]{movingDir, movingDir});
					} else {
						if (! BehaviorStructs.hasObject (x, y, BehaviorStructs.oppositeDir (movingDir))) {
							enqueueCrumbs ( (BehaviorStructs.MoveDir [])new BehaviorStructs.MoveDir[]{BehaviorStructs.oppositeDir (movingDir), BehaviorStructs.oppositeDir (movingDir)});
						} else {
							enqueueCrumbs ((BehaviorStructs.MoveDir [])new BehaviorStructs.MoveDir[]{BehaviorStructs.MoveDir.DOWN, BehaviorStructs.MoveDir.DOWN});
						}
					}
				}
			}
		} else if (state == BeetleState.OPPOSITESIDE) {
			// The first call only picks how far to walk. Leftward it draws from 0 to x - leftBound
			// - 6; e.g. x 20 and leftBound 2 give Next(13), so 0..12. Rightward it mirrors this
			// with rightBound.
			if (randomOpposite == -1) {
				movingDir = (x < 15) ? BehaviorStructs.MoveDir.RIGHT : BehaviorStructs.MoveDir.LEFT;
				if (movingDir == BehaviorStructs.MoveDir.LEFT) {
					randomOpposite = BugsBehavior.random.Next (x - MoveControl.leftBound - 5);
				} else {
					randomOpposite = BugsBehavior.random.Next (MoveControl.rightBound - x - 5);
				}
			} else if (randomOpposite == 0) {
				state = BeetleState.HEADUP;
				randomOpposite = -1;
			} else {
				// The counter drops only when a step is taken; when blocked, the beetle moves up
				// without spending a step.
				if (! BehaviorStructs.hasObject(x, y, movingDir)){
					--randomOpposite;
					enqueueCrumbs ((BehaviorStructs.MoveDir [])new BehaviorStructs.MoveDir[]{movingDir, movingDir});
				} else {
					enqueueCrumbs ((BehaviorStructs.MoveDir [])new BehaviorStructs.MoveDir[]{BehaviorStructs.MoveDir.UP, BehaviorStructs.MoveDir.UP});
				}
			}
		} else if (state == BeetleState.HEADUP) {
			checkForDroppingTowerMushrooms (x, y);
			
			// Near the top, or past row 45 with a hole above, the beetle restarts from a new edge
			// and gets goals for its new state in the same call.
			if (y >= upperBoundary - 1 || (y > 45 && BehaviorStructs.isHoleIgnoreMushrooms(x, y, BehaviorStructs.MoveDir.UP))) {
				// randomize again.
				reset ();
				updateGoals (x, y);
			} else if (! BehaviorStructs.hasObject (x, y, BehaviorStructs.MoveDir.UP)) {
				movingDir = BehaviorStructs.MoveDir.UP;
				enqueueCrumbs ((BehaviorStructs.MoveDir [])new BehaviorStructs.MoveDir[]{BehaviorStructs.MoveDir.UP, BehaviorStructs.MoveDir.UP});
			} else {
				// Blocked above: sidestep toward the middle, else away from it, else queue up
				// anyway.
				movingDir = (x < 15) ? BehaviorStructs.MoveDir.RIGHT : BehaviorStructs.MoveDir.LEFT;
				
				if (! BehaviorStructs.hasObject(x, y, movingDir)) {
					enqueueCrumbs ((BehaviorStructs.MoveDir [])new BehaviorStructs.MoveDir[]{movingDir, movingDir});
				} else {
					if (! BehaviorStructs.hasObject(x, y, BehaviorStructs.oppositeDir (movingDir))) {
						enqueueCrumbs ( (BehaviorStructs.MoveDir [])new BehaviorStructs.MoveDir[]{BehaviorStructs.oppositeDir (movingDir), BehaviorStructs.oppositeDir (movingDir)});
					} else {
						enqueueCrumbs ((BehaviorStructs.MoveDir [])new BehaviorStructs.MoveDir[]{BehaviorStructs.MoveDir.UP, BehaviorStructs.MoveDir.UP});
					}
				}
			}
		}
	}
	override protected void onBugCollision (BugsBehavior bug) {
		// During a pause, back-dating lastCollideTime by a second means the 0.5 s cooldown has
		// already passed when the pause ends.
		if (waitCollideTime > 0.0f) {
			lastCollideTime = Time.time - 1.0f;
			return;
		}
		// Ignored under a decoy or fear, and within 0.5 s of the last handled collision.
		if (attractedToLadyBugDecoy || IsSunflowerFearEffectEnabled || Time.time - lastCollideTime < 0.5) {
			return ;
		}
		lastCollideTime = Time.time;
		// A larva or an inchworm causes a 1 s pause.
		if (bug.BugType == E_BUG_TYPE.BUG_BOTFLY_LARVA || bug.BugType == E_BUG_TYPE.BUG_INCHWORM) {
			waitCollideTime = Time.time + 1.0f;
		} else if (bug.BugType == E_BUG_TYPE.BUG_ASSASSIN_BUG || bug.BugType == E_BUG_TYPE.BUG_BEETLE) {
			// Meeting an assassin bug or a beetle while moving vertically drops the queue. The
			// beetle then steps four cells horizontally away from the other bug (left if the other
			// is further right), reversed when heading up.
			if (state == BeetleState.HEADDOWN || state == BeetleState.HEADUP) {
				waypointHit = true;
				wayPointList.Clear ();
				movingDir = (bug.bugX > bugX) ? BehaviorStructs.MoveDir.LEFT : BehaviorStructs.MoveDir.RIGHT;
				if (state == BeetleState.HEADUP) {
					movingDir = BehaviorStructs.oppositeDir (movingDir);
				}
				enqueueCrumbs ((BehaviorStructs.MoveDir[]) new BehaviorStructs.MoveDir [] {movingDir, movingDir, movingDir, movingDir});
			} else if (bug.BugType == E_BUG_TYPE.BUG_BEETLE) {
				waitCollideTime = Time.time + 0.3f;
				// we set next move right away so two touching Beetles won't move back and forth
				if (state == BeetleState.OPPOSITESIDE) {
					state = BeetleState.HEADUP;
				}
			} else {
				// An assassin bug met while wandering or crossing causes a 1 s pause; any other
				// bug type gets 0.5 s.
				waitCollideTime = Time.time + 1.0f;
			}
		} else {
			waitCollideTime = Time.time + 0.5f;
		}
		base.onBugCollision (bug);
	}
	
	private void checkForDroppingTowerMushrooms (int bX, int bY)
	{
		// Only below row 25, on a cell without a mushroom, with a 20% draw from Unity's Random
		// rather than the shared generator. The sound plays and droppedMushroom is set only when a
		// mushroom was actually created.
		if (bY < 25 && (! Environment.hasMushroom (bX, bY)) && Random.Range (0.0f, 1.0f) < 0.2f)
			if (MushroomBehavior.dropMushroom(bX, bY, transform.rotation) != null) {
				AudioManager.Instance.PlayEffect ("BugsMushroomDrop");
				droppedMushroom = true;
			}
	}
	
	override protected void positionUpdated ()
	{
		base.positionUpdated ();
		if (CommonData.OptimizeEnemies == false) {
			// The post-increment makes this fire on every 12th call: counter runs 0..10 with no
			// effect, then 11 passes. The nudge shifts x and z by up to l/2 = 0.025 either way.
			if (counter++ > 10) {
				counter = 0;
				randomPos = transform.position;
				randomPos.x += l / 2.0f - Random.Range (0.0f, l);
				randomPos.z += l / 2.0f - Random.Range (0.0f, l);
				transform.position = randomPos;
			}
		}
	}
}

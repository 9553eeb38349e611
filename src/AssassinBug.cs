/*
 * Drives a ground bug that spawns on a random free block, walks toward the far side, and pauses
 * two seconds beside a mushroom that is not poisoned, then labels it poisoned and turns invisible
 * until the next goal update. updateGoals receives the bug's block coordinates and queues two-step
 * moves, checking bounds, sunflower fear, poisoning, holes and direction choice in that order.
 * updateMaterial applies the bob, the sprite flip and the visibility on each call. startWaitTime
 * links poisonMushrooms, updateMaterial and the decoy handler: -1 means not waiting, otherwise it
 * holds the time the pause ends.
 */
using UnityEngine;

public class AssassinBug : BugsBehavior {
	private enum AssassinBugState {
		MOVE = 0,
		HIDDEN = 1,
		NONE = -1,
	};
	
	/// <summary>
	/// Shadow world position from Start; updateMaterial pins the shadow's height to its y, so only
	/// the bug bobs.
	/// </summary>
	private Vector3 shadOrigPos;
	
	public Vector2Int[] spawnpos = new Vector2Int[5];
	
	/// <summary>
	/// -1 when not fleeing, otherwise the count of upward passes made under sunflower fear.
	/// </summary>
	int fearBackoff = -1;
	
	Vector3 p;
	Vector3 shp;
	
	/// <summary>
	/// Whether checkBounds is watching for the lower bound (true) or the upper bound (false).
	/// </summary>
	bool traverseDown = true;
	
	float l = 0.002f;
	float lastUpDownAnim;
	/// <summary>
	/// Starts as NONE, so the first updateMaterial call applies a flip; afterwards UVs and
	/// renderers change only when the state changes.
	/// </summary>
	BehaviorStructs.MoveDir lastMoveDir = BehaviorStructs.MoveDir.NONE;
	bool lastInvisible = false;
	
	float startWaitTime = -1;
	/// <summary>
	/// Time of the last collision reversal, used to ignore further collisions for half a second.
	/// </summary>
	float lastCollideTime = -1;

	// Use this for initialization
	void Start () {
		base.Start ();
		groundMovingBug = true;
		this.bAnimating = true;
		this.SetupAnimation();
		this.animSpt.SetAnimSpeed (1f/200f);
		this.fClampingThreshold = 45.0f;
		
		if (this.shadow != null) {
			this.shadOrigPos = this.shadow.transform.position;
		}
	}
	
	protected override void reset ()
	{
		base.reset();
		
		this.meBugType = E_BUG_TYPE.BUG_ASSASSIN_BUG;
		this.initialPosition ();
		// Columns up to 15 count as the left half, so the bug heads right; otherwise it heads
		// left.
		bStartOnLeft = (startBlock.x <= 15);		
		if (bStartOnLeft) {
			this.movingDir = BehaviorStructs.MoveDir.RIGHT;
		} else {
			this.movingDir = BehaviorStructs.MoveDir.LEFT;
		}
		transform.position = BehaviorStructs.getBlock (startBlock.x, startBlock.y).pos;
		Vector3 tmp = transform.position;
		tmp.y = fBugHeight;
		transform.position = tmp;
		
		
		BehaviorStructs.Crumb crumb = new BehaviorStructs.Crumb ();
		crumb.pos = transform.position;
		crumb.movingDir = this.movingDir;
		this.goalCrumb = crumb;
		
		// The goal is the spawn point, and waypointHit is set with an empty list, so the next goal
		// update plans from here.
		this.setBugGoal (this.goalCrumb.pos);
		this.waypointHit = true;
		this.wayPointList.Clear ();
		traverseDown = true;
		this.fearBackoff = -1;
		startWaitTime = -1.0f;
		bSTOP = false;
	}
	
	void initialPosition ()
	{
		bool collision = false;
		Vector2Int startPos = startBlock;
		iPlayerUpperBound = 20;
		// Draws random blocks until one is free, with x in 6..25 and y in 20..47, since
		// random.Next(n) returns 0..n-1.
		while (!collision) {
			
			startPos.y = iPlayerUpperBound + random.Next (48 - iPlayerUpperBound);
			startPos.x = 6 + random.Next (20);
			if (!(BehaviorStructs.isOccupied (startPos.x, startPos.y, BehaviorStructs.MoveDir.NONE, true))) {
				collision = true;
				break;
			}
		}
		startBlock = startPos;
	}
	
	/// <summary>
	/// True means destroy the bug: it has reached the lower bound heading down or the upper bound
	/// heading up, which also flips traverseDown, or it has reached a side bound. Never true while
	/// a ladybug decoy lures it.
	/// </summary>
	public bool checkBounds (int x, int y)
	{
		if (this.attractedToLadyBugDecoy) {
			return false;
		}
		
		if (traverseDown && (y <= MoveControl.lowerBound)){
			this.traverseDown = false;
			return true;
		} else if (!traverseDown && (y >= MoveControl.upperBound)){
			this.traverseDown = true;
			return true;
		}
		if (x >= MoveControl.rightBound || x <= MoveControl.leftBound) {
			
			return true;
		}
		return false;
		
	}
	
	bool canGoRight (int x , int y)
	{
		if(BehaviorStructs.hasMushroom(x+1, y))
		{
			return false;
		}
		return true;
	}
	
	bool canGoLeft (int x , int y)
	{
		if(BehaviorStructs.hasMushroom(x-1, y))
		{
			return false;
		}
		else {
			return true;
		}
	}
	
	protected override void updateMaterial() {
		// While paused, the bob amplitude is fixed at 0.002; otherwise it is a new random value up
		// to 0.003 on each call, applied along sin(20t).
		if (startWaitTime > 0f) {
			l = 0.002f;
		} else {
			l = Random.Range(0.0f, 0.003f);
		}
		lastUpDownAnim = Time.time;
		p = transform.position;
		p.y += l*Mathf.Sin(20*Time.time);
		transform.position = p;
		
		if (this.shadowEnabled)
		{
			shp = this.shadow.transform.position;
			shp.y = shadOrigPos.y;
			this.shadow.transform.position = shp;
		}
		
		// change anim direction
		if (this.animSpt == null || !this.bAnimating)
		{
			return;
		}
		// Setting uv[1].x and uv[3].x to +1 or -1 mirrors the sprite; the mesh and the shadow's
		// side offset are written only when the direction changes.
		if (lastMoveDir != movingDir) {
			lastMoveDir = movingDir;
			if (BehaviorStructs.rightDir(movingDir)) {
				this.uv[1].x= 1f; this.uv[3].x= 1f;
				if (this.shadowEnabled) {
					shp = this.shadow.transform.localPosition;
					shp.x = 0.11f;
					this.shadow.transform.localPosition = shp;
				}
			} else {
				this.uv[1].x=-1f; this.uv[3].x=-1f;
				if (this.shadowEnabled) {
					shp = this.shadow.transform.localPosition;
					shp.x = -0.09f;
					this.shadow.transform.localPosition = shp;
				}
			}
			
			this.myMeshFilter.mesh.uv = this.uv;
		}
		
		if (lastInvisible != bInvisible) {
			lastInvisible = bInvisible;
			
			if (this.myMeshRenderer) {
				this.myMeshRenderer.enabled = !bInvisible;
				if (this.shadowEnabled && this.shadowMeshRenderer) {
					this.shadowMeshRenderer.enabled = !this.bInvisible;
				}
			}
		}
	}
	
	void onPoisonedMushroom() {
		// Returns the bug to fBugHeight, removing any bob offset, when it poisons a mushroom.
		Vector3 p = transform.position;
		p.y = this.fBugHeight;
		transform.position = p;
		if (this.shadow) {
			shadow.transform.localPosition = this.shadOrigPos;
		}
	}
	
	/// <summary>
	/// Returns true while the bug must stay stopped. On arrival next to a mushroom in its path that
	/// is not poisoned, it stops the animation and sets startWaitTime two seconds ahead. Calls
	/// before that time return true, and the first call after it labels the mushroom, resumes the
	/// animation and sets bInvisible. Example: arriving at t=10 waits until t=12 and poisons on the
	/// next goal update.
	/// </summary>
	bool poisonMushrooms (int x, int y)
	{
		// A decoy cancels any pause, so the bug can follow it at once.
		if (this.attractedToLadyBugDecoy) {
			startWaitTime = -1.0f;
			this.bInvisible = false;
			this.animSpt.StartAnim (true);
			return false; // no need to wait
		}
		
		if (startWaitTime != -1.0f && startWaitTime > Time.time) {
			return true;
		}
		if (movingDir == BehaviorStructs.MoveDir.RIGHT) {
			if (Environment.hasMushroom (x + 1, y) && !Environment.hasPoisonedMushroom (x + 1, y)) {
				if (startWaitTime > 0.0f) {
					if (Environment.labelPoisonedMushroom (x + 1, y)) {
						AudioManager.Instance.PlayEffect ("BugsPoisoningAction");
						bInvisible = true;
						onPoisonedMushroom ();
					}
					this.startWaitTime = -1.0f;
					this.animSpt.StartAnim (true);
					this.bInvisible = true;
				} else {
					animSpt.StartAnim (false);
					startWaitTime = Time.time + 2f;
					return true;
				}
			}
		} else if (movingDir == BehaviorStructs.MoveDir.LEFT) {
			
			if (Environment.hasMushroom (x - 1, y) && !Environment.hasPoisonedMushroom (x - 1, y)) {
				if (startWaitTime > 0.0f) {
					if (Environment.labelPoisonedMushroom (x - 1, y)) {
						AudioManager.Instance.PlayEffect ("plant_poison");
						bInvisible = true;
						onPoisonedMushroom ();
					}
					this.startWaitTime = -1.0f;
					this.animSpt.StartAnim (true);
					this.bInvisible = true;
				} else {
					animSpt.StartAnim (false);
					startWaitTime = Time.time + 2f;
					return true;
				}
			}
		}
		return false;
	}
	
	void setVisibility (bool visible)
	{
	}
	
	protected override void onAttractedToLadyBugDecoy ()
	{
		base.onAttractedToLadyBugDecoy ();
		this.startWaitTime = -1;
		this.bInvisible = false;
		this.bSTOP = false;
		this.animSpt.StartAnim (true);
	}
	
	protected override void updateGoals (int x, int y)
	{
		// Blocked sideways moves step down only while y is above the lower bound; otherwise the
		// bug respawns through reset.
		bool mushroomUnderBug = (y > MoveControl.lowerBound);
		if (checkBounds (x, y)) {
			destroyBug ();
		}
		// Invisibility from poisoning lasts only until this next goal update.
		this.bInvisible = false;
		// Fear continues while fearBackoff is above -1, even after the flag clears. Each pass
		// queues two UP moves and ends at a gap above, at y 48 or more, or when fearBackoff
		// reaches 8, so at most nine passes queue moves. The bug then heads left if x is over 15
		// and right otherwise.
		if (this.IsSunflowerFearEffectEnabled || this.fearBackoff > -1)
		{
			if(BehaviorStructs.isGap(x, y, BehaviorStructs.MoveDir.UP) || y >= 48 || fearBackoff >= 8)
			{
				this.fearBackoff = -1;
				this.IsSunflowerFearEffectEnabled = false;
				this.movingDir = ((x > 15 ? BehaviorStructs.MoveDir.LEFT : BehaviorStructs.MoveDir.RIGHT));
				return;
			}
			this.fearBackoff++;
			
			enqueueCrumbs(new BehaviorStructs.MoveDir[] {BehaviorStructs.MoveDir.UP, BehaviorStructs.MoveDir.UP});
			return;
		}
		
		// A paused bug sets bSTOP and queues no moves.
		if (poisonMushrooms (x, y)) {
			this.bSTOP = true;
			return;
		} else {
			this.bSTOP = false;
		}
		
		//Difference handling at holes
		if (BehaviorStructs.isHoleIgnoreMushrooms(x, y, movingDir))
		{
			if(!BehaviorStructs.isHoleIgnoreMushrooms(x, y, BehaviorStructs.MoveDir.DOWN))
			{
				enqueueCrumbs(new BehaviorStructs.MoveDir[] {BehaviorStructs.MoveDir.DOWN, BehaviorStructs.MoveDir.DOWN});
			}
			else
			{
				this.destroyBug();
			}
			return;
		} //End of hole handling
		
		if (movingDir == BehaviorStructs.MoveDir.RIGHT) {
			// If a hole or a mushroom at x+1 blocks the way, the bug steps down two blocks when it
			// can, otherwise it respawns.
			if (!(BehaviorStructs.isHole (x, y, BehaviorStructs.MoveDir.RIGHT)) && this.canGoRight (x, y)) {
				enqueueCrumbs (new BehaviorStructs.MoveDir[] {BehaviorStructs.MoveDir.RIGHT, BehaviorStructs.MoveDir.RIGHT});
			} else {
				if (!BehaviorStructs.isHoleIgnoreMushrooms (x, y, BehaviorStructs.MoveDir.DOWN) && mushroomUnderBug) {
					if (Environment.hasMushroom (x - 1, y)) {
						setVisibility (false);
					}
					int randStep = random.Next (100);
					if (randStep < 33) {
						enqueueCrumbs (new BehaviorStructs.MoveDir[] {BehaviorStructs.MoveDir.DOWN, BehaviorStructs.MoveDir.DOWN});
					} else {
						enqueueCrumbs (new BehaviorStructs.MoveDir[] {BehaviorStructs.MoveDir.DOWN, BehaviorStructs.MoveDir.DOWN});
					}
				} else {
					this.reset ();
				}
			}
		} else if (movingDir == BehaviorStructs.MoveDir.LEFT) {
			if (!(BehaviorStructs.isHole (x, y, BehaviorStructs.MoveDir.LEFT)) && this.canGoLeft (x, y)) {
				enqueueCrumbs (new BehaviorStructs.MoveDir[2]);
			} else {
				if (!BehaviorStructs.isHoleIgnoreMushrooms (x, y, BehaviorStructs.MoveDir.DOWN) && mushroomUnderBug) {
					if (Environment.hasMushroom (x - 1, y)) {
						setVisibility (false);
					}
					int randStep = random.Next (100);
					if (randStep < 33) {
						enqueueCrumbs (new BehaviorStructs.MoveDir[] {BehaviorStructs.MoveDir.DOWN, BehaviorStructs.MoveDir.DOWN});
					} else {
						enqueueCrumbs (new BehaviorStructs.MoveDir[] {BehaviorStructs.MoveDir.DOWN, BehaviorStructs.MoveDir.DOWN});
					}
				} else {
					this.reset ();
				}
			}
		} else if (movingDir == BehaviorStructs.MoveDir.DOWN) {
			// With both sides open, it keeps lastDir (chosen at random if lastDir is not
			// horizontal) with 66% chance and takes the opposite side otherwise; with neither
			// open, it keeps moving down.
			bool leftAvailable = (!BehaviorStructs.isHoleIgnoreMushrooms (x, y, BehaviorStructs.MoveDir.LEFT));
			bool rightAvailable = (!BehaviorStructs.isHoleIgnoreMushrooms (x, y, BehaviorStructs.MoveDir.RIGHT));
			if (leftAvailable || rightAvailable) {
				if (leftAvailable && rightAvailable) {
					if (lastDir != BehaviorStructs.MoveDir.RIGHT && lastDir != BehaviorStructs.MoveDir.LEFT) {
						lastDir = (UnityEngine.Random.Range (0.0f, 1.0f) < 0.5f ? BehaviorStructs.MoveDir.RIGHT : BehaviorStructs.MoveDir.LEFT);
					}
					if (UnityEngine.Random.Range (0.0f, 1.0f) < 0.66f) {
						enqueueCrumbs (new BehaviorStructs.MoveDir[] {lastDir, lastDir});
					} else {
						enqueueCrumbs (new BehaviorStructs.MoveDir[] {BehaviorStructs.oppositeDir (lastDir), BehaviorStructs.oppositeDir (lastDir)});
					}
				} else if (rightAvailable) {
					enqueueCrumbs (new BehaviorStructs.MoveDir[] {BehaviorStructs.MoveDir.RIGHT, BehaviorStructs.MoveDir.RIGHT});
				} else {
					enqueueCrumbs (new BehaviorStructs.MoveDir[2]);
				}
			} else {
				enqueueCrumbs (new BehaviorStructs.MoveDir[] {movingDir, movingDir});
			}
		}
	}
	
	protected override void onBugCollision (BugsBehavior bug)
	{
		// Collisions are ignored during fear, within 0.5 seconds of the last reversal, with
		// beetles, while moving vertically, or while a decoy lures the bug.
		if (this.IsSunflowerFearEffectEnabled || (Time.time - lastCollideTime < 0.5f) || bug.BugType == E_BUG_TYPE.BUG_BEETLE 
					|| movingDir == BehaviorStructs.MoveDir.DOWN || movingDir == BehaviorStructs.MoveDir.UP || this.attractedToLadyBugDecoy) {
			return;
		}
		// Reverses only if the block behind is not a hole, clearing waypoints so the new direction
		// applies at once; the base handler runs either way.
		if (!BehaviorStructs.isHoleIgnoreMushrooms (this.bugX, this.bugY, BehaviorStructs.oppositeDir (this.movingDir))) {
			lastCollideTime = Time.time;
			this.waypointHit = true;
			this.wayPointList.Clear ();
			this.movingDir = BehaviorStructs.oppositeDir (this.movingDir);
		}
		base.onBugCollision (bug);
	}
}

/*
 * Drives a flying bee that enters at row 48, visits flower-top cells one by one, hovers at each,
 * and finally drops to row 1, leaving mushrooms behind at random. initializeFlowerTops fills a
 * list shared by all bees, reset copies it into each bee's own list, and findNearestFlower
 * consumes that copy. updateGoals switches between choosing the next flower and a timed hover
 * tracked by lastWait. It also sets jitter values that positionUpdated applies as a wobble on
 * every update. getGridPoint and pointToIndexInt shift by the same flying offset, so grid
 * conversions round-trip.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class Bee : BugsBehavior
{
	private List <Vector2Int> remainingFlowerTops;  // flower-tops yet to visit
	private int downFrame;
	private static List <Vector2Int> flowerTops = new List <Vector2Int>(); // flower-tops occurred in the environment
	/// <summary>
	/// Guards updateGoals: no goals are chosen until initializeFlowerTops has run at least once.
	/// </summary>
	private static bool flowerTopsInitialized = false;
	public float waitTime = 1.0f;
	/// <summary>
	/// Start time of the current hover; any value at or below zero means not hovering.
	/// </summary>
	private float lastWait = -1.0f;
	/// <summary>
	/// Shared by all bees; updateGoals writes it, then sets it back to nullFlower once the waypoint
	/// is queued.
	/// </summary>
	private static Vector2Int goalFlower = new Vector2Int(-1, -1);
	private Vector2Int nullFlower = new Vector2Int(-1, -1);
	/// <summary>
	/// The three jitter values set the amplitude, the angular speed and how much of the amplitude
	/// is randomized in positionUpdated; reset restores these defaults.
	/// </summary>
	private float jitterRange = 0.04f;
	private float jitterSpeed = 10.0f;
	private float randomFactor = 1.0f;
	private BehaviorStructs.MoveDir lastMoveDir = BehaviorStructs.MoveDir.NONE;

	Vector2Int gridIdx = new Vector2Int(0, 0);

    /// <summary>
    /// Speed multiplier that a decoy collision sets to 0 and getSpeed raises back toward 1.
    /// </summary>
    private float collisionSpdFac = 1.0f;
    private float lastCollideTime = -1.0f;

	private void Start () {
		
		base.Start ();
		
		// initialize animation
		bAnimating = true;
		SetupAnimation ();
		reset ();
		waypointHitThreshold *= 1.0f;
		fClampingThreshold = 30.0f;
		groundMovingBug = false;
	}
	
	protected override void reset () {
		
		base.reset ();
		
		meBugType = E_BUG_TYPE.BUG_BEE;
		
		initialPosition ();
		
		transform.position = getGridPoint (startBlock.x, startBlock.y);
		Vector3 currPos = transform.position;
		transform.position = currPos;
		
		BehaviorStructs.Crumb gC = new BehaviorStructs.Crumb();
		gC.pos = transform.position;
		gC.movingDir = movingDir;
		
		goalCrumb = gC;
		
		setBugGoal (goalCrumb.pos);
		
		// waypoint reset
		waypointHit = true;
		wayPointList.Clear ();
		
		lastWait = -1.0f;
		jitterRange = 0.04f;
		jitterSpeed = 10.0f;
		randomFactor = 1.0f;
		
		gridIdx = new Vector2Int(0, 0);
		
		// Each reset takes a fresh copy of the shared list, so a bee reset before
		// initializeFlowerTops runs keeps an empty list and heads straight down when it first
		// picks a goal.
		remainingFlowerTops = new List <Vector2Int>(flowerTops);
		bSTOP = false;
	}
	
	override protected float getSpeed () {
        // Climbs 0.01 per call, so after a collision sets it to 0 it takes about 100 speed queries
        // to return to full speed.
        if (collisionSpdFac < 1.0f)
        {
            collisionSpdFac += 0.01f;
        }
		return base.getSpeed () * collisionSpdFac;
	}
	
	public static void initializeFlowerTops () {
		
		// A cell counts only when it and its four diagonal neighbours are all flower-top tiles;
		// e.g. (5,10) also needs (4,9), (4,11), (6,9) and (6,11). Clearing first makes a second
		// call rebuild the list rather than append duplicates.
		flowerTops.Clear ();
		for (int i = 0; i < Environment.width; ++ i) {
			for (int j = 0; j < Environment.height; ++ j) {
				if (Environment.getBlockTileType (i, j) == E_TILE_TYPE.TILE_FLOWER_TOP &&
					Environment.getBlockTileType (i + 1, j + 1) == E_TILE_TYPE.TILE_FLOWER_TOP &&
					Environment.getBlockTileType (i + 1, j - 1) == E_TILE_TYPE.TILE_FLOWER_TOP &&
					Environment.getBlockTileType (i - 1, j + 1) == E_TILE_TYPE.TILE_FLOWER_TOP &&
					Environment.getBlockTileType (i - 1, j - 1) == E_TILE_TYPE.TILE_FLOWER_TOP) {
					Vector2Int gridIdx = new Vector2Int (i, j);
					flowerTops.Add (gridIdx);
				}
			}
		}
		flowerTopsInitialized = true;
	}
	
	void initialPosition () {
		
		startBlock.y = 48;
		// Column 6 to 25 (Next(20) yields 0..19) on row 48, the row updateGoals treats as the
		// start row.
		startBlock.x = 6 + BugsBehavior.random.Next (20);
	}
	
	bool checkBounds (int x, int y) {
		
		// True when the cell is outside the flight area: row 4 or below, row 50 or above, or a
		// column off screen.
		if (y <= 4 || y >= 50 || x < CommonData.MOST_LEFT_COLUMN_ON_SCREEN || x > CommonData.MOST_RIGHT_COLUMN_ON_SCREEN)
			return true;
		return false;
	}
	
	
	protected override void  updateMaterial ()	{
		
		if (animSpt == null || (! bAnimating)){
			return;
		}
		// Refreshes only on a direction change, except while moving down, where every call
		// advances the frame.
		if (lastMoveDir != movingDir || movingDir == BehaviorStructs.MoveDir.DOWN) {
			lastMoveDir = movingDir;
			if (movingDir == BehaviorStructs.MoveDir.DOWN) {
				// An 18-step cycle over three animations: downFrame 0-5 shows 1, 6-11 shows 2 and
				// 12-17 shows 3, because integer division by 6 happens before the floor.
				downFrame = (downFrame + 1) % 18;
				myMeshRenderer.sharedMaterial = animSpt.ApplyNewAnimation (1 + Mathf.FloorToInt (downFrame / 6));	
			} else if (BehaviorStructs.rightDir (movingDir)) {
				myMeshRenderer.sharedMaterial = animSpt.ApplyNewAnimation (0);
				// Setting the right-hand UV x to 1 or -1 mirrors the same sprite for right and
				// left flight.
				uv[1].x = 1.0f;
				uv[3].x = 1.0f;
			} else {
				myMeshRenderer.sharedMaterial = animSpt.ApplyNewAnimation (0);
				uv[1].x = -1.0f;
				uv[3].x = -1.0f;
			}
			myMeshFilter.mesh.uv = uv;
		}
	}
	
	Vector2Int findNearestFlower(int x, int y) {
		
		if (remainingFlowerTops.Count <= 0) {
			return nullFlower;
		}
		Vector2Int nearestFlower = nullFlower;
		int nearestFlowerIdx = -1;
		// The arguments play no part; the entry with the highest row wins, ties go to the highest
		// column, and it is removed so each flower is visited once. Example: from (3,20), (8,20)
		// and (5,12) it returns (8,20).
		for (int i = 0; i < remainingFlowerTops.Count; ++i) {
			if (nearestFlower.x == -1 || nearestFlower.y == -1) {
				nearestFlower = remainingFlowerTops[i];
				nearestFlowerIdx = i;
			} else if (nearestFlower.y < remainingFlowerTops[i].y || 
				(nearestFlower.y == remainingFlowerTops[i].y && nearestFlower.x < remainingFlowerTops[i].x)) {
				nearestFlower = remainingFlowerTops[i];
				nearestFlowerIdx = i;
			}
		}
		if (nearestFlowerIdx != -1) {
			remainingFlowerTops.RemoveAt (nearestFlowerIdx);
		}
		
		return nearestFlower;
	}
	
	protected override void onDetachedFromLadyBugDecoy()
	{
		base.onDetachedFromLadyBugDecoy ();
		
		// Back-dating the hover start by more than waitTime makes the next updateGoals end the
		// hover at once and choose a new flower.
		lastWait = Time.time - waitTime - 1.0f;
		waypointHit = true;
	}
	
	protected override void updateGoals(int x, int y) {
		if (!flowerTopsInitialized) {
			return ;
		}
		
		// Works from the current goal cell, not from the passed coordinates.
		Vector2Int gridIdx = pointToIndexInt (goalCrumb.pos);
		x = gridIdx.x;
		y = gridIdx.y;
		
		if (lastWait > 0.0f) {
			// While hovering, the jitter amplitude grows linearly from 0 to 0.05; with waitTime 1,
			// half a second in gives 0.025.
			if (Time.time - lastWait > waitTime) {
				lastWait = -1.0f;
			} else {
				jitterRange = 0.05f * ((Time.time - lastWait) / waitTime);
				jitterSpeed = 9.0f;
				randomFactor = 0.6f;
				return; // don't do anything more, since we're waiting
			}
		} else if (y != 48) { // when he's going up
			// A goal row other than the start row 48 means a flower was just reached, so a hover
			// begins; once it expires, the code below picks the next flower.
			lastWait = Time.time;
			jitterSpeed = 20.0f;
			jitterRange = 0.005f;
			randomFactor = 1.0f;
			return;
		}
		
		BehaviorStructs.Crumb tempGoal = new BehaviorStructs.Crumb();
		goalFlower = findNearestFlower(x, y);
		if (goalFlower.x == -1 || goalFlower.y == -1) { // nothing to do
			// he'll go back to Earth
			tempGoal.pos = getGridPoint(x, 1);
			movingDir = BehaviorStructs.MoveDir.DOWN;
			tempGoal.movingDir = movingDir;
			wayPointList.Enqueue(tempGoal);
			jitterRange = 0.005f;
			jitterSpeed = 20.0f;
			randomFactor = 0.2f;
		} else {
			Vector3 flowerGoal = getGridPoint(goalFlower.x, goalFlower.y);
			tempGoal.pos = flowerGoal;
			Vector3 locDiff = flowerGoal - transform.position;
			if (locDiff.x > locDiff.z) {
				movingDir = BehaviorStructs.MoveDir.RIGHT;
			} else {
				movingDir = BehaviorStructs.MoveDir.LEFT;
			}
			tempGoal.movingDir = movingDir;
			wayPointList.Enqueue (tempGoal);
			
			goalFlower = nullFlower;
			// The travel wobble scales with distance: a flower 5 units away gives 0.05, and one 10
			// units away gives 0.1.
			jitterRange = locDiff.magnitude/5f * 0.05f;
			jitterSpeed = 5.0f;
			randomFactor = 0.4f;
		}
		// The bee flies at the target's height.
		fBugHeight = tempGoal.pos.y;
	}
	
	override protected Vector3 getGridPoint (int x, int y) {
		Vector3 vec = (Vector3)BehaviorStructs.getGridPoint (x, y);
		vec += flyingOffsetVector / 3.0f; // 3 rows of height are assigned for Bees, and CENTER of target w.r.t entire zone is required.
		return vec;
	}
	
	override protected Vector2Int pointToIndexInt(Vector3 v) {
		// Undoes the offset added in getGridPoint so that a point from it maps back to the same
		// cell; change both together.
		v = v - flyingOffsetVector / 3.0f;
		return (BehaviorStructs.pointToIndexInt (v));
	}
	
	private void dropMushroom (int bX, int bY)
	{
		// A 25 in 100 chance per new cell, and only on a cell with nothing in it.
		if (BugsBehavior.random.Next (100) < 25) {
			if (! BehaviorStructs.isOccupied(bX, bY, BehaviorStructs.MoveDir.NONE, true)) {
				MushroomBehavior.dropMushroom(bX, bY, CommonData.GetQuaternionRotationFacingTowardsCamera());
			}
		}
	}
	
	override protected void onGridCellChanged(int oldX, int oldY, int newX, int newY) {
		
		base.onGridCellChanged (oldX, oldY, newX, newY);
		
		dropMushroom (newX, newY);
		
		// Leaving the flight area removes the bee unless a decoy is pulling it.
		if (checkBounds (newX, newY) && (! attractedToLadyBugDecoy)) {
			destroyBug ();
			return;
		}
	}
	
	override protected void positionUpdated()
	{
		// Sunflower fear moves the goal 8 rows up, capped at row 47 (row 30 gives 38, row 42 gives
		// 47). It then starts a hover and clears the flag so it fires once.
		if (IsSunflowerFearEffectEnabled && (! attractedToLadyBugDecoy)) {
			Vector2Int gi = pointToIndexInt(transform.position);
			goalCrumb.pos = getGridPoint(gi.x, gi.y + 8 >= 47 ? 47 : gi.y + 8);
			setBugGoal (goalCrumb.pos);
			lastWait = Time.time;
			IsSunflowerFearEffectEnabled = false;
		}
		Vector3 movedPos = transform.position;
		// The amplitude mixes a fixed part and a random part: jitterRange*(1-randomFactor) plus
		// randomFactor*jitterRange*r/100, with r in 0..99. With 0.05 and 0.6 that is 0.02 to about
		// 0.0497. Adding GetHashCode to the phase offsets each bee's circle from the others.
		movedPos.x += Mathf.Cos (jitterSpeed * Time.time + GetHashCode()) * (jitterRange * (1.0f - randomFactor) + randomFactor * jitterRange * BugsBehavior.random.Next (100)/100.0f);
		movedPos.z += Mathf.Sin (jitterSpeed * Time.time + GetHashCode()) * (jitterRange * (1.0f - randomFactor) + randomFactor * jitterRange * BugsBehavior.random.Next (100)/100.0f);
		movedPos.y += 0.25f * Mathf.Cos (jitterSpeed * Time.time + GetHashCode()) * (jitterRange * (1.0f - randomFactor) + randomFactor * jitterRange * BugsBehavior.random.Next (100)/100.0f);
		transform.position = movedPos;
	}
	
    private float clampOne(float a)
    {
        if (a >= 1.0f)
        {
            return 1.0f;
        }
        return a;
    }

    protected override void onBugCollision(BugsBehavior bug)
    {
        // Reacts only while a decoy attracts the bee, at most once per second, by stopping it;
        // getSpeed then ramps the speed back up.
        if (!attractedToLadyBugDecoy || Time.time - lastCollideTime < 1.0f)
            return;
        
        lastCollideTime = Time.time;
        collisionSpdFac = 0f;
        base.onBugCollision(bug);
    }
	
}

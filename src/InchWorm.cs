/*
 * Drives a bug that crawls across the mushroom grid. reset picks a random non-gap start block near
 * the top or the side columns, chooses a starting direction, snaps the bug to that block and sets
 * one goal crumb. After that, each updateGoals call checks the cell and queues two crumbs: it
 * removes the bug when it leaves the field or lands on a gap, turns it away from gaps near the
 * centre column, and makes it climb UP while the sunflower fear effect is on. updateMaterial runs
 * a three-frame squeeze animation, picks the horizontal or diagonal sprites, shadow and head,
 * mirrors UVs by direction, and slows getSpeed while the body contracts. When the player kills it,
 * die poisons and drops mushrooms before calling base.die.
 */
using UnityEngine;
using System;

public class InchWorm : BugsBehavior {

	public GameObject splashParticle;
	
	/// <summary>
	/// Counts the UP steps taken while afraid; updateGoals ends the fear at 8 and resets this to 0.
	/// </summary>
	private int fearBackoff = 0; 
	/// <summary>
	/// Last direction other than UP seen while afraid, restored when the fear ends.
	/// </summary>
	private BehaviorStructs.MoveDir fearDir;
	
	/// <summary>
	/// Copy of the head mesh UVs; updateMaterial changes entries 1 and 3 and writes the array back
	/// to mirror the head.
	/// </summary>
	private Vector2[] headUv;
	private MeshFilter headMeshFilter;
	private MeshRenderer headMeshRenderer;
	private GameObject head;
	private static Vector3 headPosHorizLeft = new Vector3( 0.568f,-0.107f,0f);
	private static Vector3 headPosHorizRight = new Vector3( -0.555f,-0.1f,13.09f);

	private static Vector3 headPosDiagLeft = new Vector3( 0.522f,-0.334f,77.86f);
	private static Vector3 headPosDiagRight = new Vector3( -0.475f,-0.335f,19.32f);

	private static Vector3 headPosUp = new Vector3( 0.568f,-0.107f,0f);
	
	/// <summary>
	/// Animation frame 0..2, where 0 is the fattest body; timeInFrame is the Time.time at which the
	/// next frame step is due.
	/// </summary>
	private int animFrameNum = 0;
	private float timeInFrame = 0;
	/// <summary>
	/// Starts as NONE so the first updateMaterial call sees a direction change and sets rotation,
	/// sprites, head and UVs.
	/// </summary>
	private BehaviorStructs.MoveDir lastMoveDir = BehaviorStructs.MoveDir.NONE;

	private static Vector3 diagRightShadowRot = new Vector3(0,0,26);
	private static Vector3 diagRightShadowPos = new Vector3(-0.036f,-0.26f,-50.7f);
	
	private static Vector3 diagLeftShadowRot = new Vector3(353,2.7f,331);
	private static Vector3 diagLeftShadowPos = new Vector3(0.06f,-0.27f,-48.23f);
	
	//adjust shadow animation:
	private float shadowXScale = 1.453f;
	private float shadowZScale = 1.17f;
	private GameObject shadowDiag;
	/// <summary>
	/// Step direction of the ping-pong frame sequence, +1 or -1.
	/// </summary>
	private int frameDir = 1;
	private float frameTime = 0.2f;
	/// <summary>
	/// Starts at -1 so the first pass always applies a material.
	/// </summary>
	private int lastAnimFrame = -1;
	
	/// <summary>
	/// Multiplier that getSpeed applies to the base speed: 0.2 while the body squeezes, otherwise
	/// 1.
	/// </summary>
	private float squeezeSpeedF = 1.0f;

	// Use this for initialization
	void Start () {
		meBugType = E_BUG_TYPE.BUG_INCHWORM;
		base.Start();
		
		groundMovingBug = true;
		
		bAnimating = true;
		SetupAnimation();
		
		fClampingThreshold = 25.0f;
		
		// The head is looked up by child name, and its UVs are copied here for later mirroring.
		Transform res = transform.FindChild("head");
		if(res) {
			head = res.gameObject;
			if(head){
				headMeshRenderer = head.GetComponent<MeshRenderer>();
				headMeshFilter = head.GetComponent<MeshFilter>();
				headUv = headMeshFilter.mesh.uv;
			}
		}
		
		// With OptimizeEnemies the diagonal shadow is destroyed, so shadowDiag stays null and
		// every later use of it is behind a null check.
		if(!CommonData.OptimizeEnemies){
			Transform res2 = transform.FindChild("shadow_diag");
			if(res2) {
				shadowDiag = res2.gameObject;
			}
		}else{
			Transform res2 = transform.FindChild("shadow_diag");
			if(res2) {
				UnityEngine.Object.Destroy(res2.gameObject);
			}
		}
		
		reset();
	}
	
	/// <summary>
	/// Rebuilds the spawn state: new start block, start direction, grid position at fBugHeight, one
	/// goal crumb on the current spot and an empty waypoint list.
	/// </summary>
	protected override void reset() {
		base.reset ();
		meBugType = E_BUG_TYPE.BUG_INCHWORM;
		
		// Only the top row 49 always heads diagonally toward the centre, e.g. x 20 gives L_DOWN.
		// Rows 47 and 48 and the side spawns go diagonal when random.Next(100) is 51..99 (49%) and
		// horizontal otherwise, always toward column 15.
		initialPosition();
		
		// don't start in the middle, choose random between all the directions.
		if(startBlock.y == 49)
			movingDir = startBlock.x > 15 ? BehaviorStructs.MoveDir.L_DOWN : BehaviorStructs.MoveDir.R_DOWN;
		else
			movingDir = startBlock.x > 15 ? (random.Next(100) > 50 ? BehaviorStructs.MoveDir.L_DOWN : BehaviorStructs.MoveDir.LEFT) 
									      : (random.Next(100) > 50 ? BehaviorStructs.MoveDir.R_DOWN : BehaviorStructs.MoveDir.RIGHT);
		// The visible shadow matches the start direction: the flat shadow for LEFT/RIGHT, the
		// diagonal one for anything else.
		if(!CommonData.OptimizeEnemies){
			if(movingDir == BehaviorStructs.MoveDir.RIGHT || movingDir == BehaviorStructs.MoveDir.LEFT){
				if(shadowDiag)
					shadowDiag.renderer.enabled = false;
				if(shadow)
					shadow.renderer.enabled = true;
			}else{
				if(shadowDiag)
					shadowDiag.renderer.enabled = true;
				if(shadow)
					shadow.renderer.enabled = false;
			}
		}
		
		transform.position = BehaviorStructs.getGridPoint(startBlock.x, startBlock.y);
		Vector3 p = transform.position;
		p.y = fBugHeight;
		transform.position = p;
		
		// setup the first crumb
		BehaviorStructs.Crumb c = new BehaviorStructs.Crumb();
		c.pos = transform.position;
		c.movingDir = movingDir;
		goalCrumb = c;
		
		setBugGoal(goalCrumb.pos);
		
		waypointHit = true;
		
		wayPointList.Clear();
	}
	
	/// <summary>
	/// Draws candidates until one is not a gap. 0..32 of 100 (33%) spawns in rows 47..49 within the
	/// 20 columns from the left edge. Otherwise it spawns in rows 20..39 on one of four edge
	/// columns: 0 or 1 gives left+0 or left+1, and 2 or 3 gives right-1 or right.
	/// </summary>
	private void initialPosition(){
		// spawn on top or near the sides.
		bool flag = false;
		while(!flag){
			if(random.Next(100) < 33){
				startBlock.y = 49 - random.Next(3);
				startBlock.x = CommonData.MOST_LEFT_COLUMN_ON_SCREEN + random.Next(20);
			}else{
				startBlock.y = 20 + random.Next(20);
				
				int randFrom0To3 = random.Next(4);
				if(randFrom0To3 < 2)
					startBlock.x = CommonData.MOST_LEFT_COLUMN_ON_SCREEN + randFrom0To3;
				else 
					startBlock.x = CommonData.MOST_RIGHT_COLUMN_ON_SCREEN + randFrom0To3 - 3;
			}
			
			if(!BehaviorStructs.isGap(startBlock.x, startBlock.y, BehaviorStructs.MoveDir.NONE)){
				flag = true;
			}
		}
		
	}
	
	/// <summary>
	/// A horizontal move is turned into the down-diagonal on the same side, so the bug leaves the
	/// decoy's row.
	/// </summary>
	protected override void onDetachedFromLadyBugDecoy() {
		base.onDetachedFromLadyBugDecoy ();
		// be sure to turn away from the ladybug    
		if(movingDir == BehaviorStructs.MoveDir.LEFT)
			movingDir = BehaviorStructs.MoveDir.L_DOWN;
		else if(movingDir == BehaviorStructs.MoveDir.RIGHT)
			movingDir = BehaviorStructs.MoveDir.R_DOWN;
	}
	
	/// <summary>
	/// True means the cell is not walkable: outside the on-screen columns, below row 2, or a gap.
	/// updateGoals then destroys the bug.
	/// </summary>
	public bool checkBounds(int x, int y){
		if ( x < CommonData.MOST_LEFT_COLUMN_ON_SCREEN || x > CommonData.MOST_RIGHT_COLUMN_ON_SCREEN || y < 2)
			return true;
		if(BehaviorStructs.isGap(x,y,BehaviorStructs.MoveDir.NONE))
			return true;
		
		return false;
	}
	
	/// <summary>
	/// Returns early without an animation sprite or while not animating. On a direction change the
	/// body is rotated, with a 90° z tilt only for UP.
	/// </summary>
	protected override void updateMaterial(){
		if (animSpt == null || bAnimating == false)
			return;
		if(lastMoveDir != movingDir){
			if(movingDir == BehaviorStructs.MoveDir.UP){
				Vector3 rot = new Vector3(330,227,90);
				transform.localRotation = Quaternion.Euler(rot);
			}else{
				Vector3 rot = new Vector3(330,227,0);
				transform.localRotation = Quaternion.Euler(rot);
			}
		}
		
		// Uses the unsqueezed base speed, so slowing down does not stretch the frames: speed 0.4
		// gives 0.2 s per frame. Below speed 0.008 the frame time exceeds 10 s and the whole
		// update is skipped.
		frameTime = 0.08f / base.getSpeed();
		if(frameTime > 10)
			return;
		
		if(timeInFrame < Time.time){
			timeInFrame = Time.time + frameTime;
			// Reverses at the ends, so frames run 0,1,2,1,0,1,...
			if(animFrameNum == 2 && frameDir == 1)
				frameDir = -1;
			else if(animFrameNum == 0 && frameDir == -1)
				frameDir = 1;
			animFrameNum = (animFrameNum + frameDir) % 3;
			
			if(movingDir == BehaviorStructs.MoveDir.RIGHT || movingDir == BehaviorStructs.MoveDir.LEFT || movingDir == BehaviorStructs.MoveDir.UP){
				// Shadow scale follows the frame, 1.0/0.8/0.6 for frames 0/1/2; frame 2 gives x =
				// 1.453 × 0.6 ≈ 0.87.
				float f = 1;
				if(animFrameNum == 0)
					f = 1.0f;
				else if(animFrameNum == 1)
					f = 0.8f;
				else if(animFrameNum == 2)
					f = 0.6f;
				
				//if we're on horiz don't adjust diag shadow
				if(shadow != null){
					shadow.renderer.enabled = true;
					if(shadowDiag)
						shadowDiag.renderer.enabled = false;
					
					Vector3 shadScale = shadow.transform.localScale;
					shadScale.x = shadowXScale * f;
					shadow.transform.localScale = shadScale;
				}
			}else{
				
				float f = 1;
				if(animFrameNum == 0)
					f = 1.0f;
				else if(animFrameNum == 1)
					f = 0.8f;
				else if(animFrameNum == 2)
					f = 0.6f;
				
				// The diagonal shadow is scaled on z and placed for R_DOWN or L_DOWN; any other
				// direction keeps its last placement.
				if(shadowDiag != null){
					shadowDiag.renderer.enabled = true;
					if(shadow)
						shadow.renderer.enabled = false;
					Vector3 shadScale = shadowDiag.transform.localScale;
					shadScale.z = f * shadowZScale;
					shadowDiag.transform.localScale = shadScale;
		
					if(movingDir == BehaviorStructs.MoveDir.R_DOWN){
						shadowDiag.transform.localPosition = diagRightShadowPos;
						shadowDiag.transform.localRotation = Quaternion.Euler(diagRightShadowRot);
					}else if(movingDir == BehaviorStructs.MoveDir.L_DOWN){
						shadowDiag.transform.localPosition = diagLeftShadowPos;
						shadowDiag.transform.localRotation = Quaternion.Euler(diagLeftShadowRot);
					}
				}
			}
		}
		
		//Note that 'Heavier(fatter)' body is represented by lower frame number.
		if(animFrameNum != lastAnimFrame || lastMoveDir != movingDir){
			// Materials and the head are changed only when the frame or the direction changes.
			bool directionChanged = lastMoveDir != movingDir;
			lastMoveDir = movingDir;
			lastAnimFrame = animFrameNum;
			//on horizontal spriteAnim
			if(movingDir == BehaviorStructs.MoveDir.RIGHT || movingDir == BehaviorStructs.MoveDir.LEFT || movingDir == BehaviorStructs.MoveDir.UP){
				// Sprite indices: horizontal body 0–2, diagonal body 3–5 (frame + 3), head 6
				// horizontal and 7 diagonal.
				myMeshRenderer.sharedMaterial = animSpt.ApplyNewAnimation(animFrameNum);
				if(directionChanged){
					headMeshRenderer.sharedMaterial = animSpt.ApplyNewAnimation(6);
					if(movingDir == BehaviorStructs.MoveDir.LEFT)
						head.transform.localPosition = headPosHorizLeft;
					else if(movingDir == BehaviorStructs.MoveDir.RIGHT)
						head.transform.localPosition = headPosHorizRight;
					else
						head.transform.localPosition = headPosUp;
				}
			}else{ //on diag sprite anim
				myMeshRenderer.sharedMaterial = animSpt.ApplyNewAnimation(animFrameNum+3);
				if(directionChanged){
					headMeshRenderer.sharedMaterial = animSpt.ApplyNewAnimation(7);
					if(movingDir == BehaviorStructs.MoveDir.L_DOWN)
						head.transform.localPosition = headPosDiagLeft;
					else
						head.transform.localPosition = headPosDiagRight;
				}
			}
			
			//if the direction has changed we need to flip UV's
			if(directionChanged){
				// Mirrors body and head by setting the x of UV vertices 1 and 3 to +1 for
				// right-bound and -1 for other moves. Reassigning mesh.uv is needed because
				// changing the copied array alone does not change the mesh.
				if(BehaviorStructs.rightDir(movingDir)){
					uv[1].x = 1;
					uv[3].x = 1;
					headUv[1].x = 1;
					headUv[3].x = 1;
				}else{
					uv[1].x = -1;
					uv[3].x = -1;
					headUv[1].x = -1;
					headUv[3].x = -1;
				}
				myMeshFilter.mesh.uv = uv;
				headMeshFilter.mesh.uv = headUv;
			}
		}
		
		//if we're on the smallest frame, slow our speed until we're off it:
		if(animFrameNum == 2 || animFrameNum == 1)
			if(frameDir == 1){
				// Frames 1 and 2 reached with frameDir +1 run at 0.2 speed; on the way back
				// (2→1→0) the multiplier returns to 1.
				squeezeSpeedF = 0.2f;
				return;
			}
		squeezeSpeedF = 1.0f;
	}
	
	/// <summary>
	/// Movement uses the squeeze-adjusted speed; frame timing uses base.getSpeed directly.
	/// </summary>
	protected override float getSpeed(){
		return base.getSpeed () * squeezeSpeedF;
	}
	
	/// <summary>
	/// While afraid, the bug climbs two UP crumbs per call until a gap is above, it reaches row 48
	/// or 8 steps have passed. Then fear is cleared and fearDir is resumed.
	/// </summary>
	protected override void updateGoals(int x, int y){
		if(checkBounds(x,y)){
			destroyBug();
			return;
		}
		
		if(IsSunflowerFearEffectEnabled){
			
			if(movingDir != BehaviorStructs.MoveDir.UP){
				fearDir = movingDir;
			}
			
			if( BehaviorStructs.isGap(x,y,BehaviorStructs.MoveDir.UP)
				|| y >= 48 || fearBackoff >= 8){
				fearBackoff = 0;
				IsSunflowerFearEffectEnabled = false;
				movingDir = fearDir;
			}else{
				fearBackoff += 1;
				enqueueCrumbs(new BehaviorStructs.MoveDir[]{
					BehaviorStructs.MoveDir.UP,
					BehaviorStructs.MoveDir.UP
				});
			}
			return;
		}
				
		// Gap avoidance applies only within 7 columns of column 15 (x 8..22); elsewhere the bug
		// walks on and checkBounds removes it on the gap.
		if(BehaviorStructs.isGap(x,y,movingDir) && Math.Abs(x-15) < 8){
			movingDir = getCollisionAvoidingDir(movingDir);
		}
		
		enqueueCrumbs(new BehaviorStructs.MoveDir[]{movingDir,movingDir});
	}
	
	/// <summary>
	/// Right-moving directions turn to L_DOWN, left-moving ones to R_DOWN, and DOWN to LEFT or
	/// RIGHT at random; UP and NONE stay as they are.
	/// </summary>
	public BehaviorStructs.MoveDir getCollisionAvoidingDir(BehaviorStructs.MoveDir dir){
		if(dir == BehaviorStructs.MoveDir.RIGHT)
			return BehaviorStructs.MoveDir.L_DOWN;
		else if(dir == BehaviorStructs.MoveDir.R_DOWN)
			return BehaviorStructs.MoveDir.L_DOWN;
		else if(dir == BehaviorStructs.MoveDir.DOWN)
			return UnityEngine.Random.Range(0.0f,1.0f) < 0.5f ? BehaviorStructs.MoveDir.LEFT : BehaviorStructs.MoveDir.RIGHT;
		else if(dir == BehaviorStructs.MoveDir.L_DOWN)
			return BehaviorStructs.MoveDir.R_DOWN;
		else if(dir == BehaviorStructs.MoveDir.LEFT)
			return BehaviorStructs.MoveDir.R_DOWN;
		else
			return dir;
	}
	
	
	private void poisonNearbyMushrooms(int idxX, int idxY){
		
		GenericEffectRoutines.Instance.inchWormPoisonMushrooms(idxX, idxY, 0.8f);
		
		
	}
	
	/// <summary>
	/// Only a player kill spawns the splash and poisons the bug's cell. When killed on the fattest
	/// frame 0, it also poisons and explodes the cell behind it. For example, moving RIGHT at
	/// (10,30) hits (9,30), and L_DOWN at (10,30) hits (11,31).
	/// </summary>
	public override void die(bool playerKilled){
		if(playerKilled)
		{
			GameObject instParticle = Instantiate(splashParticle, transform.position, transform.rotation) as GameObject;
			instParticle.GetComponent<PoisonSplashExplosion>()._debugtrigered = true;
			poisonNearbyMushrooms(bugX,bugY);
			if(animFrameNum == 0){
				
				int rightX = 0;
				int upY = 0;
				
				if(movingDir == BehaviorStructs.MoveDir.LEFT)
					rightX = +1;
				else if(movingDir == BehaviorStructs.MoveDir.RIGHT)
					rightX = -1;
				else if(movingDir == BehaviorStructs.MoveDir.L_DOWN){
					rightX = +1;
					upY = 1;
				}else if(movingDir == BehaviorStructs.MoveDir.R_DOWN){
					rightX = -1;
					upY = 1;
				}
				poisonNearbyMushrooms(bugX + rightX, bugY + upY);
				createExplosion(BehaviorStructs.getGridPoint(bugX + rightX, bugY + upY));
			}
			
			//Leave three mushrooms ahead if the space is empty:
			for(int i = 1; i > -2; i--)
				if((Environment.hasSpaceForMushroom(bugX, bugY+i) && Environment.getBlock(bugX, bugY+i).pos != Vector3.zero
				    && Environment.getBlockTileType(bugX,bugY+i) != E_TILE_TYPE.TILE_SOLID_ROCK)){
					
					// Loop i = 1, 0, -1 covers the rows above, at and below the bug; a cell gets a
					// poisoned mushroom only if it has space, a non-zero block position and no
					// solid rock.
					GameObject dropMushroom = MushroomBehavior.dropMushroom(bugX, bugY+i, CommonData.GetQuaternionRotationFacingTowardsCamera());
					
					
					Environment.labelPoisonedMushroom(bugX, bugY+i, dropMushroom);
				}
			
		}
		
		// Runs for every death, killed by the player or not.
		base.die(playerKilled);
	}
}

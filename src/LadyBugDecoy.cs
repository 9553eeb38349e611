/*
 * Runs a walking decoy that pulls insects toward it. OnInit places three heart icons and a shadow,
 * derives grid-aligned direction vectors and starts the decoy moving right. Each frame, Update
 * first moves the decoy, reversing at screen limits, grid gaps, non-flower tiles on air levels and
 * colliders tagged ENTITY_TAGS[2]. It then attaches every bug or centipede segment within radius 1
 * of the new position, and finally circles the hearts around it while pulsing their scale. After
 * init, only UpdateMovement advances the shared mPosition3D, which the hearts, the shadow and the
 * attraction sphere all read; DestroyObjects releases attached insects before destroying the
 * spawned icons.
 */
using UnityEngine;

public class LadyBugDecoy : BaseWeapon 
{
	public GameObject mHeartIcon_Prefab;
	private GameObject mHeartIconInstance1,mHeartIconInstance2,mHeartIconInstance3;
	public GameObject mTurretShadow_Prefab;
	private GameObject mTurretShadowInstance;
	
	/// <summary>
	/// Current heading; it always equals mRightDirectionVector or mLeftDirectionVector, because
	/// reversals negate it and the left vector is the exact negation of the right, which is what
	/// lets the boundary checks compare them with !=.
	/// </summary>
	private Vector3 mDirectionUnitVector;
	private Vector3 mLeftDirectionVector;
	private Vector3 mRightDirectionVector;
	private Vector3 mUpDirectionVector;
	private Vector3 mDownDirectionVector;
	private Vector3 mNextDirectionVector;
	
	private float mMovementSpeed;
	private bool mIsMovingDownOrUp;
	private int mMoveDownOrUpCounter;
	private int mNumberOfStepsToMoveDownOrUp;
	
	private float mSphericalRadius;
	private float mRotationAngleSpeed;
	/// <summary>
	/// Accumulated heart orbit angle in degrees; it is never wrapped, and it only feeds Cos and
	/// Sin, so its size does not change the result.
	/// </summary>
	private float mRotationAngleForHearts;
	
	/// <summary>
	/// Drives the two-phase heart beat: the time since the last reset measures either the wait
	/// before swelling or the hold while shrinking.
	/// </summary>
	private TimerUtility mBigHeartIconScaleTimer;
	private float mHeartBeatScaleUPTimeGap;
	private float mHeartBeatScaleHoldTimeGap;
	private Vector3 mBigHeartIconScaleVector;
	private Vector3 mDefaultHeartIconScaleVector;
	
	/// <summary>
	/// False while waiting to swell, true while the hearts are big and shrinking back.
	/// </summary>
	private bool mTriggerHeartBeatScaleDown;
	/// <summary>
	/// Per-frame shrink step: (0.3 - 0.15) / (0.2 * 100) = 0.0075 on x and y and zero on z, so the
	/// divisor counts the 0.2 s hold as 20 updates.
	/// </summary>
	private Vector3 mScaleReductionPerUpdate;
		
	/// <summary>
	/// Radius of the small probe sphere that reverses the decoy on tagged colliders; OnDrawGizmos
	/// draws the same sphere.
	/// </summary>
	private float mMushroomDetectionSphericalRadius;
	
	protected override void OnInit(Vector3 aStartPosition3D)
	{
		DebugLogger.DEBUG_INFO("Start Function of LadyBug Decoy-----------------------");
		mLife = 15.0f;
		if (PlatformUtility.IsHighPerformanceDevice())
		{
			GameLogic.RefineSinglePrefabTexture(mHeartIcon_Prefab);
			GameLogic.RefineSinglePrefabTexture(mTurretShadow_Prefab);
		}
		
		// The position lives in mPosition3D and is written back to the transform only in
		// UpdateMovement.
		mPosition3D = this.transform.position;
		mRotationAngleSpeed = 100f;
		mRotationAngleForHearts = 0f;
		//----------------------------------------------------------------------
		mMushroomDetectionSphericalRadius	= 0.05f;
		
		// To achieve effect that icons are on the cirumference of a circle, instead of square box
		Quaternion Rotation = CommonData.GetQuaternionRotationFacingTowardsCamera();
	
		// Hearts start 0.5 from a point 0.3 above the decoy, 120 degrees apart in the x-z plane;
		// e.g. heart 2 at 120 degrees gets x offset 0.5*cos120 = -0.25 and z offset 0.5*sin120 ≈
		// 0.433. The first RevolveHeartIconsAroundLadyBug call then pulls them in to its 0.2
		// radius.
		Vector3 PositionHeart1 = mPosition3D;
		Vector3 PositionHeart2 = mPosition3D;
		Vector3 PositionHeart3 = mPosition3D;
		Vector3 TempPosition = mPosition3D;
		TempPosition.y 		+= 0.3f;
		float radius		= 0.5f;
		float angle1		= 0.0f;
		float angle2		= 120f;
		float angle3		= 240f;
		
		PositionHeart1.x 	= TempPosition.x + radius * Mathf.Cos(Mathf.Deg2Rad*angle1);
		PositionHeart1.y 	= TempPosition.y;
		PositionHeart1.z 	= TempPosition.z + radius * Mathf.Sin(Mathf.Deg2Rad*angle1);
				
		PositionHeart2.x 	= TempPosition.x + radius * Mathf.Cos(Mathf.Deg2Rad*angle2);
		PositionHeart2.y 	= TempPosition.y;
		PositionHeart2.z 	= TempPosition.z + radius * Mathf.Sin(Mathf.Deg2Rad*angle2);
		
		PositionHeart3.x 	= TempPosition.x + radius * Mathf.Cos(Mathf.Deg2Rad*angle3);
		PositionHeart3.y 	= TempPosition.y;
		PositionHeart3.z 	= TempPosition.z + radius * Mathf.Sin(Mathf.Deg2Rad*angle3);				
		
		// All three hearts share the camera-facing rotation fetched above; afterwards only their
		// positions and scales change.
		mHeartIconInstance1 = Instantiate(mHeartIcon_Prefab, PositionHeart1, Rotation) as GameObject;
		mHeartIconInstance2 = Instantiate(mHeartIcon_Prefab, PositionHeart2, Rotation) as GameObject;				
		mHeartIconInstance3 = Instantiate(mHeartIcon_Prefab, PositionHeart3, Rotation) as GameObject;				
		
		
		// Unit steps of one column right and one row up, taken from neighbouring grid points, so
		// movement follows the grid axes even where these are not world axes.
		mRightDirectionVector				= (BehaviorStructs.getGridPoint(3,2) - BehaviorStructs.getGridPoint(2,2)).normalized;
		mLeftDirectionVector				= (-mRightDirectionVector);
		mUpDirectionVector					= (BehaviorStructs.getGridPoint(2,3) - BehaviorStructs.getGridPoint(2,2)).normalized;
		mDownDirectionVector				= (-mUpDirectionVector);
		
		// Starts heading right; like every SetNewDirection call, this also mirrors the prefab's x
		// scale once.
		SetNewDirection(mRightDirectionVector);
		
		mMovementSpeed						= 0.7f;
		mIsMovingDownOrUp 					= false;
		mMoveDownOrUpCounter  				= 0;
		mNumberOfStepsToMoveDownOrUp		= 50;
		mSphericalRadius					= 1f;
		
		AudioManager.Instance.PlayEffect("LadybugDecoy4_lp");		
		
		mBigHeartIconScaleTimer 		= new TimerUtility();
		mBigHeartIconScaleVector 		= new Vector3(0.3f,0.3f,0.001f);
		mDefaultHeartIconScaleVector 	= new Vector3(0.15f,0.15f,0.001f);
		mTriggerHeartBeatScaleDown   	= false;
		
		mHeartBeatScaleUPTimeGap		= 1f;
		mHeartBeatScaleHoldTimeGap		= 0.2f;
		var difference					= mBigHeartIconScaleVector - mDefaultHeartIconScaleVector;
		mScaleReductionPerUpdate        = difference / (mHeartBeatScaleHoldTimeGap * 100);
				
		//--------------------------------------		
				
		// For Circular shape		
		Vector3 shadowPosition = mPosition3D;
		// The shadow sits 0.13 below the decoy, and UpdateMovement reapplies the same offset each
		// frame.
		shadowPosition.y 		-= 0.13f;
		
		Quaternion shadowRotation = Quaternion.Euler(90, 45, 0);		
		mTurretShadowInstance = Instantiate(mTurretShadow_Prefab, shadowPosition, shadowRotation) as GameObject;
	}
	
	/// <summary>
	/// Releases the insects that OOOHlalalaComeNearMe attached to this game object, then destroys
	/// the three hearts and the shadow spawned in OnInit.
	/// </summary>
	public override void DestroyObjects()
	{
		BugsBehavior.DetachBugToLadyBugDecoy(this.gameObject);
		DestroyObject(mHeartIconInstance1);
		DestroyObject(mHeartIconInstance2);
		DestroyObject(mHeartIconInstance3);
		mBigHeartIconScaleTimer = null;			
		DestroyObject(mTurretShadowInstance);
	}
	
	void SetNewDirection(Vector3 aDirectionUnitVector)
	{
		mDirectionUnitVector 			= aDirectionUnitVector;
		
		// Every call mirrors the sprite by negating its x scale, even when the direction has not
		// changed, so the left/right boundary branches call it only when the direction changes.
		this.transform.localScale = new Vector3(-this.transform.localScale.x, this.transform.localScale.y,
			this.transform.localScale.z);
	}
	
	/// <summary>
	/// Movement runs first, so that attraction and the heart orbit both use this frame's position.
	/// </summary>
	protected override void Update () 
	{
		base.Update();
		UpdateMovement();
		OOOHlalalaComeNearMe();
		RevolveHeartIconsAroundLadyBug();
	}
	
	/// <summary>
	/// Advances the orbit by 100 degrees per second scaled by GameLogic.SpeedScaleFactor (at 60 fps
	/// and factor 1, about 1.67 degrees a frame), places the hearts 0.2 from a point 0.3 above the
	/// decoy, then runs the beat cycle.
	/// </summary>
	void RevolveHeartIconsAroundLadyBug()
	{
		// To achieve effect that icons are on the cirumference of a circle, instead of square box		
		Vector3 PositionHeart1 = mPosition3D;
		Vector3 PositionHeart2 = mPosition3D;
		Vector3 PositionHeart3 = mPosition3D;
		Vector3 TempPosition = mPosition3D;
		TempPosition.y 		+= 0.3f;
		float radius		= 0.2f;
		mRotationAngleForHearts += mRotationAngleSpeed * Time.deltaTime * GameLogic.SpeedScaleFactor;
		float angle1		= 0.0f + mRotationAngleForHearts;
		float angle2		= 120f + mRotationAngleForHearts;
		float angle3		= 240f + mRotationAngleForHearts;
		
		PositionHeart1.x 	= TempPosition.x + radius * Mathf.Cos(Mathf.Deg2Rad*angle1);
		PositionHeart1.y 	= TempPosition.y;
		PositionHeart1.z 	= TempPosition.z + radius * Mathf.Sin(Mathf.Deg2Rad*angle1);
				
		PositionHeart2.x 	= TempPosition.x + radius * Mathf.Cos(Mathf.Deg2Rad*angle2);
		PositionHeart2.y 	= TempPosition.y;
		PositionHeart2.z 	= TempPosition.z + radius * Mathf.Sin(Mathf.Deg2Rad*angle2);
		
		PositionHeart3.x 	= TempPosition.x + radius * Mathf.Cos(Mathf.Deg2Rad*angle3);
		PositionHeart3.y 	= TempPosition.y;
		PositionHeart3.z 	= TempPosition.z + radius * Mathf.Sin(Mathf.Deg2Rad*angle3);
		
		//-------------------------------------------------------
		
		mHeartIconInstance1.transform.position = PositionHeart1;
		mHeartIconInstance2.transform.position = PositionHeart2;
		mHeartIconInstance3.transform.position = PositionHeart3;
		//-------------------------------------------------------
		// Heart Heart Computation
		
		// start beating the heart
		if (mTriggerHeartBeatScaleDown == false)
		{
			// Waiting phase: once more than 1 s has passed since the last reset, all hearts jump
			// to double size (0.3) and the hold phase starts on a fresh timer.
			if (mBigHeartIconScaleTimer.GetElapsedTimeFromStart() > mHeartBeatScaleUPTimeGap)
			{
				mHeartIconInstance1.transform.localScale = mBigHeartIconScaleVector;
				mHeartIconInstance2.transform.localScale = mBigHeartIconScaleVector;
				mHeartIconInstance3.transform.localScale = mBigHeartIconScaleVector;
				mBigHeartIconScaleTimer.ResetTimer();
				mTriggerHeartBeatScaleDown = true;
			}						
		}
		else
		{
			// hold the heart for a while
			if (mBigHeartIconScaleTimer.GetElapsedTimeFromStart() >= mHeartBeatScaleHoldTimeGap)
			{
				// After 0.2 s of hold the hearts snap back to exactly 0.15, whatever the shrinking
				// reached, and the timer restarts the 1 s wait.
				mHeartIconInstance1.transform.localScale = mDefaultHeartIconScaleVector;
				mHeartIconInstance2.transform.localScale = mDefaultHeartIconScaleVector;
				mHeartIconInstance3.transform.localScale = mDefaultHeartIconScaleVector;
				mTriggerHeartBeatScaleDown = false;
				mBigHeartIconScaleTimer.ResetTimer();
			}
			else
			{
				// Before 0.2 s, each frame subtracts 0.0075 from x and y. Heart 1's scale is the
				// source for all three, so they stay identical; e.g. from 0.3, ten frames give
				// 0.225.
				var temp 	=  mHeartIconInstance1.transform.localScale - mScaleReductionPerUpdate;
				
				mHeartIconInstance1.transform.localScale 	= temp;
				mHeartIconInstance2.transform.localScale 	= temp;
				mHeartIconInstance3.transform.localScale 	= temp;
			}
		}
		
	}
	
	/// <summary>
	/// Each check that fires adds its own step on top of the unconditional step at the end, so a
	/// frame at a limit moves the decoy twice; e.g. speed 0.7, deltaTime 0.02 and factor 1 give
	/// 0.014 per step and 0.028 for that frame.
	/// </summary>
	void UpdateMovement()
	{	
		Vector3 screenPosition 		= Camera.mainCamera.WorldToScreenPoint(mPosition3D);
		// Grid cell at the start of the frame; every limit test below uses this cell, not the
		// position after earlier steps.
		Vector2Int currentGrid 		= BehaviorStructs.pointToIndexInt(mPosition3D);
		//------------------------------------------------------------------------------------------------------
		// this first 'if' handles start off a cliff
		if(GameLogic.IsAirLevel)
		{
			// On air levels, any cell whose tile is not TILE_FLOWER_TOP reverses the decoy and
			// steps it back; this step is not scaled by GameLogic.SpeedScaleFactor.
			E_TILE_TYPE e	= Environment.getBlockTileType(currentGrid.x, currentGrid.y);
			
			if(e != E_TILE_TYPE.TILE_FLOWER_TOP )
			{
				mDirectionUnitVector = -mDirectionUnitVector;
				SetNewDirection(mDirectionUnitVector);
				mPosition3D += mDirectionUnitVector * mMovementSpeed * Time.deltaTime;
			}
		}
		
				
		// At or left of the leftmost on-screen column, or with a gap to the left, the heading is
		// forced to right rather than negated, so it stays right for as many frames as the decoy
		// remains past the limit.
		if (currentGrid.x <= CommonData.MOST_LEFT_COLUMN_ON_SCREEN || 
			BehaviorStructs.isGap(currentGrid.x, currentGrid.y, BehaviorStructs.MoveDir.LEFT))
		{
			DebugLogger.DEBUG_INFO("LEFT BOUNDARYHIT ");
			if (mDirectionUnitVector != mRightDirectionVector)
				SetNewDirection(mRightDirectionVector);
			mPosition3D += mDirectionUnitVector * mMovementSpeed * Time.deltaTime * GameLogic.SpeedScaleFactor;
		}
		// Mirrors the left limit; if both hold in the same cell, this check runs last and leaves
		// the heading left.
		if (currentGrid.x >= CommonData.MOST_RIGHT_COLUMN_ON_SCREEN ||
			BehaviorStructs.isGap(currentGrid.x, currentGrid.y, BehaviorStructs.MoveDir.RIGHT))
		{
			DebugLogger.DEBUG_INFO("RIGHT BOUNDARY HIT");
			if (mDirectionUnitVector != mLeftDirectionVector)
				SetNewDirection(mLeftDirectionVector);
			mPosition3D += mDirectionUnitVector * mMovementSpeed * Time.deltaTime * GameLogic.SpeedScaleFactor;
			
		}
		 
		// A collider tagged ENTITY_TAGS[2] within 0.05 reverses the heading; break stops a second
		// match in the same frame from reversing it back.
		Collider[] mColliders	= Physics.OverlapSphere(mPosition3D, mMushroomDetectionSphericalRadius);		
		foreach(Collider	e in mColliders)
		{
			if(	e != null && e.tag == CommonData.ENTITY_TAGS[2])
			{				
				mDirectionUnitVector = -mDirectionUnitVector;
				SetNewDirection(mDirectionUnitVector);			
				break;
			}
		}
		
		mPosition3D += mDirectionUnitVector * mMovementSpeed * Time.deltaTime * GameLogic.SpeedScaleFactor;
		
		//------------------------
		this.transform.position = mPosition3D;
		// For Circular shape		
		Vector3 shadowPosition = mPosition3D;
		shadowPosition.y 		-= 0.13f;
		mTurretShadowInstance.transform.position = shadowPosition;		
		
	}
	
	/// <summary>
	/// Every frame, each collider within radius 1 tagged ENTITY_TAGS[0] has its BugsBehavior
	/// attached to this decoy, and each tagged ENTITY_TAGS[4] has its MoveControl attached, both
	/// passing the decoy speed. Insects already in range are attached again on every frame, and the
	/// loop sound is requested once per match.
	/// </summary>
	void OOOHlalalaComeNearMe()
	{
		/// How Decoy works? The Ladybug decoy has a spherical area surrundoing it and it activates bugs coming 
		/// in the area.
		
		bool isAlreadyAttached 		= true;
		GameObject mFromAttached	= null;
		
		Collider[] mColliders	= Physics.OverlapSphere(mPosition3D, mSphericalRadius);
		int numberDetectedInsects 	= 0;
		foreach(Collider	e in mColliders)
		{
			if(	e != null)
			{
				if(	e.tag == CommonData.ENTITY_TAGS[0])
				{
					/// Bug
					BugsBehavior aBehavior 		= e.GetComponent<BugsBehavior>();
					aBehavior.AttachBugToLadyBugDecoy(this.gameObject, mMovementSpeed);	
					
					numberDetectedInsects 	= numberDetectedInsects +1;
					AudioManager.Instance.PlayEffect("LadybugDecoy4_lp");
				}
				else if (e.tag == CommonData.ENTITY_TAGS[4])
				{
					/// Centipede Segment
					MoveControl aCentipede		= e.GetComponent<MoveControl>();
					aCentipede.AttachBugToLadyBugDecoy(this.gameObject, mMovementSpeed);	
					
					numberDetectedInsects 	= numberDetectedInsects +1;					
					AudioManager.Instance.PlayEffect("LadybugDecoy4_lp");
				}
						
								
			}
		}
	}
	
	/// <summary>
	/// Editor view of the small reversal probe sphere.
	/// </summary>
	void OnDrawGizmos()
	{
		Gizmos.DrawSphere(mPosition3D, mMushroomDetectionSphericalRadius);
	}
}

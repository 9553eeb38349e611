/*
 * Runs a stationary turret that grows out of the ground, spawns a flame object, and registers a
 * 16-row by 1-column grid area with BugsBehavior so that bugs or centipede segments found there
 * reach BugDetectedAtLocationEventHandler. It also damages mushrooms in that same area on a
 * repeating timer. OnInit builds all state, starts the timer and the looping sound. Update then
 * runs the timer check and the grow animation each frame. DestroyObjects removes the flame, ends
 * the grid registration with the arguments used to start it, drops the timer and stops the sound.
 */
using UnityEngine;
using System.Collections;

public class GMSnapDragon : BaseWeapon {
	private float mAttackPower;

	//Member variables to hold the mobile gameobject instance 
	public GameObject mDragonFlame_Prefab;
	private GameObject mDragonFlameInstance;

	//Rotation stuff - for the dragon flame
	private Vector3 mDragonFlamePosition;
	private float mFlameRotationAngleX;
	private float mFlameRotationAngleY;
	public float mMinFlameRotationAngleY;
	public float mMaxFlameRotationAngleY;
	public float mFlameRotationSpeed;
	private bool mFlameRotationDirectionToggle;
	
	/// <summary>
	/// Cell where the affected area begins; set by CreateSnapDragonTurret and reused unchanged by
	/// the damage loop and by EndWeaponEffect.
	/// </summary>
	private GridPoint2D mGridStartPoint;
	private ArrayList mArrayOfDebugObjects;
	private float mSnapDragonStartTime;
	private float mTimeIntervalBetweenApplyDamage;
	/// <summary>
	/// Measures time since the last mushroom damage pass; DestroyObjects sets it to null, which
	/// stops Update from damaging afterwards.
	/// </summary>
	private TimerUtility mDamageTimer;
	private bool mWeaponEffectStarted;
	private Vector3 mCenterPointOfCollider;
	private Vector3 mCollisionBoxSize;
	private float mColliderRadius;
	/// <summary>
	/// Cells that AddCentipedeBlockArea filled itself, so ReleaseCenipedeBlockArea removes only
	/// those and leaves objects that were already there.
	/// </summary>
	private ArrayList mArrayOfSavedEnvironmentObjects;

	//For doing our animation
	private Vector3 mCurrentScale ;
	public Vector3 mMinimumScale;
	public Vector3 mMaximumScale;
	public float mAnimationSpeed;
	/// <summary>
	/// Grow progress from 0 to 100; GrowTurretAnimation clamps it at 100 and then sets
	/// mTurretAnimationDone.
	/// </summary>
	private float mCurrentPercentage;
	private bool mTurretAnimationDone;
	
	protected override void Start()
	{
		mWeaponEffectStarted = false;
	}
	
	protected override void OnInit(Vector3 aStartPosition3D)
	{
		DebugLogger.DEBUG_INFO("Start Function of SnapDragon\t-----------------------");	
		mLife = 15;

		// The grow animation starts from the smallest scale; GrowTurretAnimation writes the actual
		// transform scale on each Update until done.
		mCurrentScale = mMinimumScale;
		mCurrentPercentage = 0;
		mTurretAnimationDone = false;
		//Add rotating flame
		mDragonFlamePosition = this.transform.position;
	
		mFlameRotationAngleX = 0;
		mFlameRotationAngleY = 0;
		
		// With both angles zero this is an identity rotation; RotateFlameLogic writes the flame's
		// rotation directly from the Y angle.
		Quaternion rotation = (Quaternion.identity) * Quaternion.Euler(mFlameRotationAngleX,mFlameRotationAngleY,0);
		mDragonFlameInstance = Instantiate(mDragonFlame_Prefab,mDragonFlamePosition,rotation) as GameObject;
		// Replaces any inspector value of this public field: one degree per RotateFlameLogic call.
		mFlameRotationSpeed = 1;
		
		//Initialise Grid Values
		mGridRows = 16;
		mGridColumns = 1;
		mGridSize = mGridRows * mGridColumns;
	
		mArrayOfDebugObjects = new ArrayList();
		
		//Weapons parameters
		mAttackPower = 1.0f;	
		
		//For Flame Movement
		mFlameRotationDirectionToggle = false;

		// Also replaces inspector values: the flame sweeps back and forth between 25 and 65
		// degrees around Y.
		mMinFlameRotationAngleY = 25.0f;
		mMaxFlameRotationAngleY = 65.0f;
		
		//Damage Timer
		mDamageTimer = new TimerUtility();
		mWeaponEffectStarted = true;
		mDamageTimer.StartTimer();
		// Update applies mushroom damage once the elapsed time exceeds this many seconds, then
		// resets the timer.
		mTimeIntervalBetweenApplyDamage = 2.0f;
		
		mArrayOfSavedEnvironmentObjects = new ArrayList();
		
		// Must run after the grid sizes are set, since it derives the start cell and registers the
		// area from mGridRows and mGridColumns.
		CreateSnapDragonTurret(mDragonFlamePosition);
		AudioManager.Instance.PlayEffect("SnapDragon2_lp", System.Convert.ToBoolean(CommonData.E_SOUND_STATE.E_LOOP));
		
	}
	
	public override void DestroyObjects()
	{
		Destroy(mDragonFlameInstance);
		GameObject lGameObject = null; 
		for (int lcntr = 0;lcntr < mArrayOfDebugObjects.Count; lcntr++)
		{
			lGameObject = mArrayOfDebugObjects[lcntr] as GameObject;
			Destroy(lGameObject);
		}
		mArrayOfDebugObjects.Clear();
		mArrayOfDebugObjects = null;
		// Passes the same start cell, start time, handler and ID as StartWeaponEffect so the
		// matching registration is ended.
		BugsBehavior.EndWeaponEffect(mGridStartPoint.mRow,mGridStartPoint.mColumn,mSnapDragonStartTime,BugDetectedAtLocationEventHandler,3);
		mDamageTimer = null;
		mArrayOfSavedEnvironmentObjects = null;
		AudioManager.Instance.StopEffect("SnapDragon2_lp");
	}
	
	/// <summary>
	/// Deletes from Environment each cell recorded by AddCentipedeBlockArea, undoing only the
	/// entries this weapon added.
	/// </summary>
	private void ReleaseCenipedeBlockArea()
	{
		bool lIsMushroomPresent = false;
		for(int lCntr = 0; lCntr<mArrayOfSavedEnvironmentObjects.Count; lCntr++)
		{
			GridPoint2D lTemp = (GridPoint2D)mArrayOfSavedEnvironmentObjects[lCntr];
			Environment.DeleteObject(lTemp.mColumn, lTemp.mRow, lIsMushroomPresent);
		}
	}

	private void AddCentipedeBlockArea(GridPoint2D aCurentObjectPosition2D)
	{
		bool IsCentipedeBlockArea = true;
		// A cell is recorded only if it was empty, so a release never deletes an object that was
		// there before; the add below then runs for every cell with a false flag.
		bool lIsMushroomPresent = Environment.hasObject(aCurentObjectPosition2D.mColumn,aCurentObjectPosition2D.mRow);
		if(!lIsMushroomPresent)
		{
			mArrayOfSavedEnvironmentObjects.Add(aCurentObjectPosition2D);
		}
		Environment.addObject(aCurentObjectPosition2D.mColumn, aCurentObjectPosition2D.mRow, !IsCentipedeBlockArea);
	}

	// Update is called once per frame
	protected override void Update () 
	{
		base.Update();
		//Apply Damage on Mushrooms in snap dragon turret area every two seconds
		if(mDamageTimer != null && mDamageTimer.GetElapsedTimeFromStart() > mTimeIntervalBetweenApplyDamage)
		{
			ApplyDamageOnMushrooms();		
			mDamageTimer.ResetTimer();
		}
		
		if(!mTurretAnimationDone)
		{
			GrowTurretAnimation();
		}
	}
	
	private void CreateSnapDragonTurret(Vector3 aStartPoint3D)
	{			
		Vector2Int startPoint = BehaviorStructs.pointToIndexInt(aStartPoint3D);
		// Integer division centres the area on the turret; with 1 column, 1/2 is 0, so the area
		// uses the turret's own column. The row starts one past the turret's, so the 16 rows cover
		// y+1 through y+16.
		mGridStartPoint.mColumn = startPoint.x - mGridColumns/2; //start column
		mGridStartPoint.mRow = startPoint.y + 1; //start row */
		
		GridPoint2D lLocalCurrentGridPoint;
		Vector3 lLocalCurrentEnvPoint = Vector3.zero;
		for(int lOutCounter = 0; lOutCounter < mGridRows; lOutCounter++)
		{
			for(int lInnerCounter = 0; lInnerCounter < mGridColumns; lInnerCounter++)
			{
				lLocalCurrentGridPoint.mColumn = mGridStartPoint.mColumn + lInnerCounter; 
				lLocalCurrentGridPoint.mRow = mGridStartPoint.mRow + lOutCounter;	
			}
		}
		
		// Stored so EndWeaponEffect can be given the same start time as this registration.
		mSnapDragonStartTime = Time.time;	
		BugsBehavior.StartWeaponEffect(mGridStartPoint.mRow,mGridStartPoint.mColumn,mGridRows,mGridColumns,mSnapDragonStartTime,BugDetectedAtLocationEventHandler,3);	
	}
	
	private void BugDetectedAtLocationEventHandler(GameObject aGameObject, int aEventGeneratorID)
	{
		DebugLogger.DEBUG_INFO("WOOOOOT !!SNAP DRAGON Bug or Centipede Found Event Handled!! -=======================");	
		BugsBehavior lBugBehavior;
		bool IsSoundRequired = false;
		// ID 1 objects are handled through their BugsBehavior, ID 2 objects as centipede segments;
		// any other ID is only logged.
		switch(aEventGeneratorID)
		{
		case 1:
			lBugBehavior = aGameObject.GetComponent<BugsBehavior>();
			if(lBugBehavior)
			{
				lBugBehavior.ReduceHealthOfInsect(mAttackPower);
				//for tracking Master of Delegation achievement
				if(lBugBehavior.mHealth <= 0)
				{
					AchievementManager.tryAchievementMasterOfDelegation(1);
				}
			}
			break;
		case 2:
			MoveControl.killCentipedeSegment(aGameObject,IsSoundRequired);
			// A segment is killed outright, so every ID 2 event counts toward the achievement.
			AchievementManager.tryAchievementMasterOfDelegation(1);
			break;
		default:
			DebugLogger.DEBUG_INFO("Error Wrong Evnet Genretor ID");
			break;
		}
	}

	private void ApplyDamageOnMushrooms()
	{
		bool IsCentipedeBlockAreaPresent = true;
		bool lIsMushroomPresent = false;
		GridPoint2D  lLocalCurrentGridPoint;
		
		// Walks the same 16 by 1 cells that were registered with BugsBehavior.
		for(int lOutCounter = 0; lOutCounter < mGridRows; lOutCounter++)
		{
			for(int lInnerCounter = 0; lInnerCounter < mGridColumns; lInnerCounter++)
			{
				lLocalCurrentGridPoint.mColumn = mGridStartPoint.mColumn + lInnerCounter; 
				lLocalCurrentGridPoint.mRow = mGridStartPoint.mRow + lOutCounter;
				lIsMushroomPresent = Environment.hasMushroom(lLocalCurrentGridPoint.mColumn,lLocalCurrentGridPoint.mRow);
				if(lIsMushroomPresent)
				{
					// Only the first mushroom in the block is damaged per pass.
					GameObject lMushroomGameObject = Environment.getBlock(lLocalCurrentGridPoint.mColumn,lLocalCurrentGridPoint.mRow).mushroom[0]; 
					if(lMushroomGameObject)
					{
						MushroomBehavior lMushroomBehaviour = lMushroomGameObject.GetComponent<MushroomBehavior>();
						lMushroomBehaviour.decreaseHealth(IsCentipedeBlockAreaPresent);
						if(lMushroomBehaviour.isDead())
						{
							MushroomBehavior.killMushroom(lMushroomGameObject,IsCentipedeBlockAreaPresent);
						}	
					}
				}
				
			}
		}
		
	}
	
	/// <summary>
	/// Moves the Y angle by mFlameRotationSpeed per call, reversing at the limits. Example with
	/// speed 1, min 25, max 65, starting at 0: 0 is at or below 25, so the angle climbs 1, 2, … 65;
	/// there the direction flips and it falls back to 25.
	/// </summary>
	private void RotateFlameLogic()
	{
		//This is for rotating the flame - for display
		if(mFlameRotationAngleY >= mMaxFlameRotationAngleY)
		{
			mFlameRotationDirectionToggle = false;
		}
		
		if(mFlameRotationAngleY <= mMinFlameRotationAngleY)
		{
			mFlameRotationDirectionToggle = true;	
		}
		if(mFlameRotationDirectionToggle == false)
		{
			mFlameRotationAngleY = (mFlameRotationAngleY - mFlameRotationSpeed);
		}
		else
		{
			mFlameRotationAngleY = (mFlameRotationAngleY + mFlameRotationSpeed);		
		}	
		mDragonFlameInstance.transform.rotation = Quaternion.Euler(mFlameRotationAngleX,mFlameRotationAngleY,0);	
	}
	//for making the turret grow out of soil 
	private void GrowTurretAnimation()
	{
		// Progress rises by mAnimationSpeed per second. Example: minimum (0,0,0), maximum (1,2,1),
		// speed 50: after one second progress is 50 and scale (0.5,1,0.5); after two it clamps to
		// 100 and the animation stops at the maximum.
		mCurrentPercentage = mCurrentPercentage + mAnimationSpeed*Time.deltaTime;
		if(mCurrentPercentage >= 100)
		{
			mCurrentPercentage = 100;
			mTurretAnimationDone = true;
		}
		Vector3 lAnimationDelta = mMaximumScale - mMinimumScale;
		mCurrentScale = (mCurrentPercentage * lAnimationDelta)/100;
		this.transform.localScale = mMinimumScale + mCurrentScale;	
	}
}

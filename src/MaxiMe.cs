/*
 * Places a stationary area weapon. OnInit spawns a shockwave disc, three spinning rings, a hidden
 * lightning bolt and a reusable explosion, registers BugDetectedAtLocationEventHandler for the 9
 * by 9 cell area around the turret cell through BugsBehavior.StartWeaponEffect, and marks the
 * turret cell and its right neighbour in Environment. Each frame Update raises a recharge value
 * from 0 to 100 that grows the shockwave and blends its colour; the handler fires only at 100,
 * resets the value, shows the bolt and hits the bug or centipede segment it was given.
 * DestroyObjects unregisters with the same start cell, time and handler and frees only the cells
 * it marked.
 */
using UnityEngine;
using System.Collections;

public class MaxiMe : BaseWeapon
{
	/// <summary>
	/// Bottom-left cell of the 9x9 area; together with the start time it identifies the
	/// registration that DestroyObjects ends, so it must not change after OnInit.
	/// </summary>
	private GridPoint2D mGridStartPoint_BottomLeft;
	private GridPoint2D mGridStartPoint_Center;
	
	public GameObject mLightningBolt_Prefab;
	private GameObject mLightningBoltInstance;
	
	public GameObject mTeslaCoilExplosion_Prefab;
	private GameObject mTeslaCoilExplosionInstance;
	
	public GameObject mMaxiMeRangeShpere_Prefab;
	private Material mShieldMaterial;
	
	private float mWeaponEffectStartTime;
	private Vector3 mLightningBoltPosition;
	private TimerUtility mLightningTimer;
	/// <summary>
	/// Cells this turret marked in Environment that were empty before. It holds boxed GridPoint2D
	/// copies, so later edits to a loop variable do not touch them.
	/// </summary>
	private ArrayList mArrayOfSavedEnvironmentObjects;
	private float mAttackPower;
	
	public GameObject mAtomicRing_Prefab;
	public GameObject mShockwave_Prefab;
	private GameObject mAtomicRingInstance1,mAtomicRingInstance2,mAtomicRingInstance3;
	private GameObject mShockwaveInstance;
	
	private Vector3 mMinimumScaleVectoForShockwave;
	private Vector3 mMaximumScaleVectoForShockwave;
	private Vector3 mCurrentScaleOfShockwave;
	/// <summary>
	/// Ranges from 0 to 100; it grows at mScalingSpeed per second and gates firing.
	/// </summary>
	private float mRechargePercentage;
	/// <summary>
	/// Recharge rate in percent per second: 50 means a full charge takes 2 s at speed factor 1.
	/// </summary>
	private float mScalingSpeed;
	
	/// Shockwave Materials
	private Color mShockwaveColor;
	public Color mFromColor;
	public Color mToColor;
	
	protected override void OnInit(Vector3 aStartPosition3D)
	{
		DebugLogger.DEBUG_INFO("Init Function of MaxiMe ----------------------");
		mLife = 15.0f;
		if (PlatformUtility.IsHighPerformanceDevice())
		{
			GameLogic.RefineSinglePrefabTexture(mShockwave_Prefab);
			GameLogic.RefineSinglePrefabTexture(mAtomicRing_Prefab);
			GameLogic.RefineSinglePrefabTexture(mLightningBolt_Prefab);
		}
		mPosition3D = this.transform.position;

		// 9/2 is 4 in integer division, so the area reaches four cells to each side of the turret
		// cell.
		mGridRows 				= 9;
		mGridColumns 			= 9;
		mGridSize				= mGridRows * mGridColumns;
		mAttackPower			= 1.0f;
		mLightningTimer			= new TimerUtility();
		
		Quaternion Rotation 				= Quaternion.Euler(90, 45, 0);		
		// The disc sits 0.25 lower, nudged 0.01 along the grid's column direction and 1.4 along
		// the camera's forward axis.
		var shockwavePosition				= mPosition3D;		
		shockwavePosition.y 				-= 0.25f;
		
		var mDirectionUnitVectorX 			= (BehaviorStructs.getGridPoint(3,2) - BehaviorStructs.getGridPoint(2,2));
		var shiftBy 						= mDirectionUnitVectorX.normalized * 0.01f;
		shockwavePosition 					+= shiftBy;
		var mShiftBy						= Camera.mainCamera.transform.forward.normalized;		
		shockwavePosition						+= mShiftBy * 1.4f;
		mShockwaveInstance 					= Instantiate(mShockwave_Prefab, shockwavePosition, Rotation) as GameObject;
		// Each ring gets a different starting orientation and later spins about a different local
		// axis.
		Quaternion[] Rotations 				= new Quaternion[3];
		Rotations[0] 						= Quaternion.Euler(90, 45, 0);
		Rotations[1] 						= Quaternion.Euler(0, 90, 0);	
		Rotations[2] 						= Quaternion.Euler(0, 45, 90);		
		var PositionInstance 				= mPosition3D;
		PositionInstance.y += 0.3f;
		
		mAtomicRingInstance1				= Instantiate(mAtomicRing_Prefab, PositionInstance, Rotations[0]) as GameObject; 
		mAtomicRingInstance2				= Instantiate(mAtomicRing_Prefab, PositionInstance, Rotations[1]) as GameObject;
		mAtomicRingInstance3				= Instantiate(mAtomicRing_Prefab, PositionInstance, Rotations[2]) as GameObject;
		
		// shockewave
		mMinimumScaleVectoForShockwave		= new Vector3(1f, 1f, 0.0001f);
		mMaximumScaleVectoForShockwave		= new Vector3(2f, 2f, 0.0001f);
		// Only x and y of mCurrentScaleOfShockwave are ever overwritten, so its z stays 0.0001 and
		// the disc's final z scale is 0.0002.
		mCurrentScaleOfShockwave			= mMinimumScaleVectoForShockwave;
		mRechargePercentage					= 0f;
		mScalingSpeed						= 50.0f;
		
		// shockweave materials
		
		mShockwaveColor 					= mFromColor;
		

		/// To readjust the alignment of the lightning image to turret - 
		/// As the prefab was not made with an angle of 45.0 degree 
		Quaternion mLightningRotation 		= Quaternion.Euler(0, 0, 315);
		
		// mLightningBoltPosition still holds its default value here; the bolt is moved and shown
		// only when the handler fires.
		mLightningBoltInstance 				= Instantiate(mLightningBolt_Prefab, 
			mLightningBoltPosition, mLightningRotation) as GameObject;
		if(mLightningBoltInstance == null)
		{
			DebugLogger.DEBUG_INFO("-------------mLightningBoltInstance is NULL-------------------");
		}
		
		// One explosion instance is reused: each hit moves it to the target and restarts its
		// effect.
		mTeslaCoilExplosionInstance			= Instantiate(mTeslaCoilExplosion_Prefab) as GameObject;

		mLightningBoltInstance.renderer.enabled = false;

		/// It has additiona effect of inseecticide,
		/// meaning -- as soon as centipede enteres it's area of effect it dies
		/// for bugs, it damages.
		/// The range makes sure the turret has sufficient range to have this effect
		
		
		
		mArrayOfSavedEnvironmentObjects		= new ArrayList();
		Vector2Int CurrentPosition2D 		= BehaviorStructs.pointToIndexInt(mPosition3D);
		// E.g. turret cell (10,6) gives bottom-left (6,2), so the area spans columns 6 to 14 and
		// rows 2 to 10; the (1,1) constructor values are overwritten at once.
		mGridStartPoint_BottomLeft			= new GridPoint2D(1, 1);
		mGridStartPoint_BottomLeft.mColumn	= CurrentPosition2D.x - (mGridColumns/2);
		mGridStartPoint_BottomLeft.mRow		= CurrentPosition2D.y - (mGridRows/2);
		
		mGridStartPoint_Center.mColumn		= CurrentPosition2D.x;
		mGridStartPoint_Center.mRow			= CurrentPosition2D.y;		

		// Stored because EndWeaponEffect must be given the same start time.
		mWeaponEffectStartTime				= Time.time;
		
		BugsBehavior.StartWeaponEffect(mGridStartPoint_BottomLeft.mRow, mGridStartPoint_BottomLeft.mColumn, 
			mGridRows, mGridColumns, mWeaponEffectStartTime, BugDetectedAtLocationEventHandler, 8);
		
		// Marks the turret cell and the cell one column to its right.
		int NumGridRows 	= 1;
		int NumGridColumns 	= 2;
		PutMovementBlockerOnTurretArea(NumGridRows, NumGridColumns);
	}
	
	void CreateAreaOfEffectGrid()
	{
		GridPoint2D GridCurrentPosition2D	;
		Vector3 AreaOfEffectPosition3D  	= Vector3.zero;
		
		// bug normally appear on row 2 and column 2; SO on bottom left of screen there is no play area
		
		for(int CurrentIteratingRow = 0; CurrentIteratingRow < mGridRows; CurrentIteratingRow++)
		{
			for(int CurrentIteratingColumn = 0; CurrentIteratingColumn < mGridColumns; CurrentIteratingColumn++)
			{
				//------------------
				GridCurrentPosition2D.mColumn 	= mGridStartPoint_BottomLeft.mColumn + CurrentIteratingColumn;
				GridCurrentPosition2D.mRow 		= mGridStartPoint_BottomLeft.mRow + CurrentIteratingRow;
				//------------------
			}
		}		
	}
	
	/// <summary>
	/// Called back for insects detected in the area. Nothing happens until recharge reaches 100,
	/// and the reset to 0 before any effect allows at most one strike per charge; with
	/// mScalingSpeed 50 and speed factor 1, strikes are at least 2 s apart.
	/// </summary>
	void BugDetectedAtLocationEventHandler(GameObject aGameObject, int aEventGeneratorID)
	{
		if(mLightningBoltInstance == null)
		{
			DebugLogger.DEBUG_INFO("mLightningBoltInstance   is NULL");
			return;
		}
		if (mRechargePercentage < 100f)
		{
			return;
		}
		
		mRechargePercentage = 0f;
		
		var InsectPosition 	= aGameObject.transform.position;
		var direction 		= (mPosition3D - InsectPosition).normalized;
		
		var mRotationVector1 								= 
		        Quaternion.Euler( 30.0f, 45.0f, 240.0f);
		var mRotationVector2 								= 
		        Quaternion.Euler(30.0f, 45.0f, 120.0f);
		var mWorldPositionOfInsect  						= Camera.mainCamera.WorldToScreenPoint(InsectPosition);
		var mWorldPositionOfTurret  						= Camera.mainCamera.WorldToScreenPoint(mPosition3D);
		// The bolt tilts one of two ways, depending on whether the insect is right or left of the
		// turret on screen.
		if(mWorldPositionOfInsect.x > mWorldPositionOfTurret.x)
		{		
			mLightningBoltInstance.transform.rotation 			= mRotationVector1;			
		}		
		else
		{
			mLightningBoltInstance.transform.rotation 			= mRotationVector2;			
		}
		
		// The bolt is placed above the turret at a fixed world height of 0.9, not at the insect.
		mLightningBoltPosition = mPosition3D;
		mLightningBoltPosition.y = 0.9f;
		ShowLightningImageAt(mLightningBoltPosition); 
		
		bool mIsSoundPlayed = false;
		
		Vector3 mNearestObjectPositionToTurret = aGameObject.transform.position; // of bug or centipede
		
		// ID 1 carries a BugsBehavior and takes mAttackPower (1.0) damage, and the achievement
		// counts only if its health drops to zero or below. ID 2 is a centipede segment that is
		// killed outright and always counts; both IDs move the shared explosion to the target.
		switch (aEventGeneratorID) 
		{
			case 1:
				{
				BugsBehavior behavior = aGameObject.GetComponent<BugsBehavior>();
				if(behavior)
				{
					behavior.ReduceHealthOfInsect(mAttackPower);
					
					if(behavior.mHealth <= 0.0f)
					{
						AchievementManager.tryAchievementMasterOfDelegation(1);		
					}
					if(mTeslaCoilExplosionInstance)
					{
						var mExplotionBehavior = 
							mTeslaCoilExplosionInstance.GetComponent<TeslacoilExplosion>();
						
						mTeslaCoilExplosionInstance.transform.position 	= mNearestObjectPositionToTurret;		
						mExplotionBehavior.StartEffect();
					}
					else
					{
						DebugLogger.DEBUG_INFO("ERROR: teslacoil instance is NULL");
					}
				}
				break;
				}
			case 2:
				{
				MoveControl.killCentipedeSegment(aGameObject, mIsSoundPlayed);
				AchievementManager.tryAchievementMasterOfDelegation(1);
				
				if(mTeslaCoilExplosionInstance)
				{
					var mExplotionBehavior = mTeslaCoilExplosionInstance.GetComponent<TeslacoilExplosion>();
						
					mTeslaCoilExplosionInstance.transform.position 	= mNearestObjectPositionToTurret;		
					mExplotionBehavior.StartEffect();
				}
				else
				{
					DebugLogger.DEBUG_INFO("ERROR: teslacoil instance is NULL");
				}	
								
				break;
				}
			default : 
				{
					DebugLogger.DEBUG_INFO("Error Wrong Evnet Genretor ID");
					break;
				}
			
		}
		

	}
	
	/// <summary>
	/// Restarts the timer that Update uses to hide the bolt again after 0.5 s.
	/// </summary>
	void ShowLightningImageAt(Vector3 aPosition3D)
	{			
		mLightningTimer.StartTimer();
		if(mLightningBoltInstance)
		{	
			mLightningBoltInstance.transform.position 				= aPosition3D;
			mLightningBoltInstance.renderer.enabled 				= true;
			
			AudioManager.Instance.PlayEffect("MaxiMe_Fire");
		}
		else
		{
			DebugLogger.DEBUG_INFO("ERROR::::: Lightnign Bolt missing instance!!!");
		}
	}

	/// <summary>
	/// For Cent!pede
	/// </summary>
	void PutMovementBlockerOnTurretArea(int aGridRows, int aGridColumns)
	{
		GridPoint2D GridCurrentPosition2D	;
		Vector3 AreaOfEffectPosition3D  	= Vector3.zero;
		GameObject mPlayingAreaTile 		= null; 
		
		// Marks an aGridRows by aGridColumns block that starts at the turret cell and grows toward
		// higher columns and rows; the (1,2) passed by OnInit covers the turret cell and its right
		// neighbour.
		for(int CurrentIteratingRow = 0; CurrentIteratingRow < aGridRows; CurrentIteratingRow++)
		{
			for(int CurrentIteratingColumn = 0; CurrentIteratingColumn < aGridColumns; CurrentIteratingColumn++)
			{
				//------------------
				GridCurrentPosition2D.mColumn 	= mGridStartPoint_Center.mColumn + CurrentIteratingColumn;
				GridCurrentPosition2D.mRow 		= mGridStartPoint_Center.mRow + CurrentIteratingRow;
				//------------------
				AddCentipedeBlockArea(GridCurrentPosition2D);
			}
		}
	}
	
	/// <summary>
	/// Removes only the cells recorded by AddCentipedeBlockArea.
	/// </summary>
	void RemoveMovemntBlockerOnTurretArea()
	{
		ReleaseCenipedeBlockArea();
	}

	/// <summary>
	/// For Centipede
	/// </summary>
	void MakeCentipedeAvoidThisBeam()
	{
		GridPoint2D GridCurrentPosition2D	;
		Vector3 AreaOfEffectPosition3D  	= Vector3.zero;
		GameObject mPlayingAreaTile 		= null; 
		
		// Marks all 81 cells of the 9x9 area through AddCentipedeBlockArea, recording the ones
		// that were empty.
		for(int CurrentIteratingRow = 0; CurrentIteratingRow < mGridRows; CurrentIteratingRow++)
		{
			for(int CurrentIteratingColumn = 0; CurrentIteratingColumn < mGridColumns; CurrentIteratingColumn++)
			{
				//------------------
				GridCurrentPosition2D.mColumn 	= mGridStartPoint_BottomLeft.mColumn + CurrentIteratingColumn;
				GridCurrentPosition2D.mRow 		= mGridStartPoint_BottomLeft.mRow + CurrentIteratingRow;
				//------------------
				AddCentipedeBlockArea(GridCurrentPosition2D);
			}
		}
	}
	
	/// <summary>
	/// For Centipede
	/// </summary>
	void AddCentipedeBlockArea(GridPoint2D	aCurentObjectPosition2D)
	{
		// Only empty cells are recorded, so a later release does not delete an object that was
		// there before, although addObject still runs for occupied cells. E.g. if the right
		// neighbour already holds an object, only the turret cell is recorded and later deleted.
		bool mIsAlreadyHasTile 	= Environment.hasObject(aCurentObjectPosition2D.mColumn, 
										aCurentObjectPosition2D.mRow);		
		if (mIsAlreadyHasTile == false)
		{
		 	mArrayOfSavedEnvironmentObjects.Add(aCurentObjectPosition2D);		
		}
		Environment.addObject(aCurentObjectPosition2D.mColumn, aCurentObjectPosition2D.mRow, false);					
	}
	
	void ReleaseCenipedeBlockArea()
	{
		bool mWillDeleteOnYAxisFromGround 	= false;
		for(int index = 0; index < mArrayOfSavedEnvironmentObjects.Count; index++)
		{
			var mP2D = (GridPoint2D)mArrayOfSavedEnvironmentObjects[index];
			// Deletes every recorded cell with the flag set to false; DestroyObjects clears the
			// list afterwards.
			Environment.DeleteObject(mP2D.mColumn, mP2D.mRow, mWillDeleteOnYAxisFromGround);
		}
	}

	public override void DestroyObjects()
	{
		DebugLogger.DEBUG_INFO(" -----------------DELETING MAXI ME-----------------------");
		// The arguments match the StartWeaponEffect call in OnInit, apart from the area size.
		BugsBehavior.EndWeaponEffect(mGridStartPoint_BottomLeft.mRow, mGridStartPoint_BottomLeft.mColumn,  
			mWeaponEffectStartTime, BugDetectedAtLocationEventHandler, 8);
		// The release must come before Clear, which would otherwise drop the record of cells to
		// free.
		RemoveMovemntBlockerOnTurretArea();
		mArrayOfSavedEnvironmentObjects.Clear();
		DestroyObject(mLightningBoltInstance);
		mLightningBoltInstance = null;
		GameObject gobj = null;

		Destroy(mTeslaCoilExplosionInstance);
		
		//---------------
		
		DestroyObject(mAtomicRingInstance1);
		DestroyObject(mAtomicRingInstance2);
		DestroyObject(mAtomicRingInstance3);
		DestroyObject(mShockwaveInstance);
		
	}
	
	protected void Update()
	{
		base.Update();
		// Hides the bolt once more than 0.5 s has passed since ShowLightningImageAt last started
		// the timer.
		if (mLightningTimer.GetElapsedTimeFromStart() > 0.5f && mLightningBoltInstance != null)
		{
			mLightningBoltInstance.renderer.enabled = false;
		}
		
		// Atomic Ring Animation
		AnimateAtomicRingsAndAreaOfEffect();
	}
	
	void AnimateAtomicRingsAndAreaOfEffect()
	{
		// Atomic Ring Animation
		mAtomicRingInstance1.transform.Rotate(1.0f, 0f		,0f);
		mAtomicRingInstance2.transform.Rotate(0f,	 1.0f, 0f);
		mAtomicRingInstance3.transform.Rotate(0f,	 0f, 1.0f);
		
		//--------------
		// Shockwave effect
		mRechargePercentage   			= mRechargePercentage + mScalingSpeed * Time.deltaTime * GameLogic.SpeedScaleFactor;
		if (mRechargePercentage >= 100f)
		{
			mRechargePercentage  			= 100f;
		}
		
		// Shockwave Scalwe
		float mCurrentRechargeLevel  	= mRechargePercentage;
		// The scale grows linearly from 1 to 2 on x and y: at recharge 50, 50*1/100 = 0.5 is added
		// to the minimum, giving 1.5.
		float scaleXYRange				= mMaximumScaleVectoForShockwave.x - mMinimumScaleVectoForShockwave.x;
		float mCurrentScaleValueOf_X_or_Y  = mCurrentRechargeLevel * scaleXYRange / 100f;
		
		mCurrentScaleOfShockwave.x 		= mCurrentScaleValueOf_X_or_Y;
		mCurrentScaleOfShockwave.y 		= mCurrentScaleValueOf_X_or_Y;

		mShockwaveInstance.transform.localScale 	
			= mMinimumScaleVectoForShockwave + mCurrentScaleOfShockwave;
		
		// Shockwave colour		
		float r_range	= (mFromColor.r - mToColor.r);
		float g_range	= (mFromColor.g - mToColor.g);
		float b_range	= (mFromColor.b - mToColor.b);
		float a_range	= (mFromColor.a - mToColor.a);
		
		float mNormalizedValueOf_r	= mCurrentRechargeLevel * r_range / 100f;
		float mNormalizedValueOf_g	= mCurrentRechargeLevel * g_range / 100f;
		float mNormalizedValueOf_b	= mCurrentRechargeLevel * b_range / 100f;
		float mNormalizedValueOf_a	= mCurrentRechargeLevel * a_range / 100f;
		
		mShockwaveColor.r = mFromColor.r - mNormalizedValueOf_r;
		mShockwaveColor.g = mFromColor.g - mNormalizedValueOf_g;
		mShockwaveColor.b = mFromColor.b - mNormalizedValueOf_b;
		mShockwaveColor.a = mFromColor.a - mNormalizedValueOf_a;
		
		// sharedMaterial is changed, so every renderer using that material shows the same colour.
		mShockwaveInstance.GetComponent<Renderer>().sharedMaterial.color	= mShockwaveColor;
				
		
	}
}

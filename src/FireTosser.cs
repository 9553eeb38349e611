/*
 * Flies a fire shell along a ballistic arc from a start point to a target point, then burns a 7 by
 * 7 block of grid cells around the target. InitGrenade sets up the throw and spawns the shell and
 * its ground shadow. FixedUpdate moves both until the shell drops below its launch height, then
 * calls ApplyDamageOverTimeInAreaOfEffect. That spawns the explosion, marks the area's cells as
 * occupied in Environment, and registers BugDetectedAtLocationEventHandler with BugsBehavior;
 * after that, Update damages mushrooms in the area every two seconds. DestroyObjects undoes the
 * registration and the cell marks, and reads objects that only exist after the shell has landed.
 */
using UnityEngine;
using System;
using System.Collections;

public class FireTosser : MonoBehaviour
{
	/// <summary>
	/// Seconds left of the effect: Start sets 10, Update counts it down and clamps it at 0, and
	/// IsDead reports true once it reaches 0.
	/// </summary>
	private float mLife;
	private string mTimerString;
	public Vector3 mStartPosition3D;
	public Vector3 mDestinationPosition3D;
	public GameObject mExplosionAndBurnPrefab; //prefab to spawn as explosion
	public GameObject mFireTosserBombPrefab;
	private GameObject mFireTosserBombInstance;
	public GameObject mGrenadeBombShadow_Prefab;
	private GameObject mGrenadeBombShadowInstance;

	private GameObject mExplosionAndBurnInstance;
	
	private Vector3 mVelocityVector;
	private float mSpeed;
	
	private float mInitialHeightOfProjectile;
	/// <summary>
	/// Height the shell is launched from; dropping below it again in FixedUpdate counts as landing.
	/// </summary>
	private float mInitialGrenadeHeight = 0.5f;
    private float mCurrentGrenadeHeight;
	
	private float mVelocityInYAxis;
	
	private bool mDoUpdatePosition;
	
	private Vector3 mCurrentPosition;
	private Vector3 mGrenadePosition3D;
	
	private ArrayList mArrayOfBurnEffectInstances; 
	
	/// <summary>
	/// Scales only the vertical step in FixedUpdate, so the arc gets taller while flight time and
	/// landing point stay the same; InitGrenade sets it to 3, replacing any Inspector value.
	/// </summary>
	public float mThrowHeightMultiplierModifier;

	private int mGridRows;
	private int mGridColumns;
	private int mGridSize;


	private float mAttackPower;
	
	private float mWeaponEffectStartTime;
	/// <summary>
	/// First row and column of the 7 by 7 area, that is, the target cell minus 3 on each axis;
	/// GridPoint2D is a value type, so its fields are set in place without construction.
	/// </summary>
	private GridPoint2D mGridStartPoint;
	private ArrayList mArrayOfDebugObjects;
	private float mTimeIntervalBetweenApplyDamage;
	/// <summary>
	/// Measures the interval between mushroom damage passes; it is created at impact and dropped in
	/// DestroyObjects.
	/// </summary>
	private TimerUtility mDamageTimer;
	private bool mWeaponEffectStarted;
    /// <summary>
    /// Boxed GridPoint2D cells of the area that held no Environment object before impact; only
    /// these are deleted again on release, so objects already present stay.
    /// </summary>
    private ArrayList mArrayOfSavedEnvironmentObjects;
	
	// Use this for initialization
	void Start () 
	{
		mWeaponEffectStarted = false;

		// Fixed 7 by 7 burn area, so mGridSize is 49 cells.
		mGridRows = 7;
		mGridColumns = 7;
		mGridSize = mGridRows * mGridColumns;

		// Each bug that BugsBehavior reports inside the area loses this much health per report.
		mAttackPower = 1f;
		mLife = 10f;

		mArrayOfDebugObjects = new ArrayList();
	}


	public void InitGrenade(Vector3 aStartPosition3D, Vector3 aDestination3D)
	{	
		// A shell already in flight ignores a second throw, so each instance handles one flight at
		// a time.
		if(mDoUpdatePosition == true)
		{
			return;
		}
		AudioManager.Instance.PlayEffect("personal_defense_launcher");
		mStartPosition3D = aStartPosition3D;
		mDestinationPosition3D = aDestination3D;
		
		float lMagnitudeVector;
		// Direction on the ground plane: y is dropped and the vector renormalised, so a target
		// above or below the start still gives a unit horizontal step.
		Vector3 lVelocityVector = ((mDestinationPosition3D - mStartPosition3D).normalized);
		lVelocityVector.y = 0f;
		
		lVelocityVector = lVelocityVector.normalized;
		
		// Full 3D distance, y included; it sets the flight time below, so the horizontal path
		// covered equals this distance.
		lMagnitudeVector = (mDestinationPosition3D - mStartPosition3D).magnitude;
		
		mCurrentGrenadeHeight = mInitialGrenadeHeight;
		
		mCurrentPosition = new Vector3(mStartPosition3D.x, mInitialGrenadeHeight, mStartPosition3D.z);		
		mGrenadePosition3D = new Vector3(mStartPosition3D.x, mInitialGrenadeHeight, mStartPosition3D.z);
		
		mSpeed = 6f;
		
		// Vertical launch speed is g/2 times the flight time T = distance / speed, which brings
		// the shell back to launch height after exactly T. Example: 12 units at speed 6 gives T =
		// 2 s and 9.81 units per second upward; with the 3x multiplier the peak is 3 * 9.81² / (2
		// * 9.81), about 14.7 above the start height.
		mVelocityInYAxis = 9.81f/2 * (lMagnitudeVector / mSpeed);
		
		mVelocityVector = lVelocityVector;
		
		mDoUpdatePosition = true;

		mArrayOfBurnEffectInstances = new ArrayList();
		mThrowHeightMultiplierModifier = 3f;
		
		
		Quaternion lRotationToAlignForwardToFaceTowardsCamera = CommonData.GetQuaternionRotationFacingTowardsCamera();
		mFireTosserBombInstance = Instantiate(mFireTosserBombPrefab, mGrenadePosition3D, lRotationToAlignForwardToFaceTowardsCamera) as GameObject;
		// Created per throw and must exist before impact, when AddCentipedeBlockArea fills it.
		mArrayOfSavedEnvironmentObjects = new ArrayList();

		// The shadow lies flat (90° about x), is turned 45° about y, and sits just above the
		// ground at y 0.3.
		lRotationToAlignForwardToFaceTowardsCamera = Quaternion.Euler(90,45,0);
		Vector3 mGrenadeBombShadow_Prefabpos = mCurrentPosition;
		mGrenadeBombShadow_Prefabpos.y = 0.3f;
		
		mGrenadeBombShadowInstance = Instantiate(mGrenadeBombShadow_Prefab, mGrenadeBombShadow_Prefabpos, lRotationToAlignForwardToFaceTowardsCamera) as GameObject;
	}

	private void StartBurningEffectAtAreaForInsects(Vector3 aStartPoint3D)
	{
		// Target cell index that the area is centred on; with 7 rows, 7/2 is 3 in integer
		// division, so a centre at column 10 covers columns 7 to 13.
		Vector2Int lGridStartPosition = BehaviorStructs.pointToIndexInt(aStartPoint3D);
			
		mGridStartPoint.mColumn = lGridStartPosition.x - mGridColumns/2;
		mGridStartPoint.mRow = lGridStartPosition.y - mGridRows/2;
	
		GridPoint2D lCurentObjectPosition2D;
		Vector3 lCurrentPosition3D = Vector3.zero;
		for(int lRowCounter = 0; lRowCounter < mGridRows; lRowCounter++)
		{
			for(int lColumnCounter = 0; lColumnCounter < mGridColumns; lColumnCounter++)
			{
				lCurentObjectPosition2D.mColumn = mGridStartPoint.mColumn + lColumnCounter;
				lCurentObjectPosition2D.mRow = mGridStartPoint.mRow + lRowCounter;
				
				
				// Every cell in the area is marked occupied in Environment; cells that were empty
				// before are remembered so they can be released.
				AddCentipedeBlockArea(lCurentObjectPosition2D);
			}
		}
		
		mWeaponEffectStartTime = Time.time;
		
		// Registers the handler with BugsBehavior for this rectangle; DestroyObjects passes the
		// same start point, start time, handler and id 18 to EndWeaponEffect.
		BugsBehavior.StartWeaponEffect(mGridStartPoint.mRow, mGridStartPoint.mColumn, mGridRows, mGridColumns, mWeaponEffectStartTime, BugDetectedAtLocationEventHandler, 18);
		
		// The damage timer and flag are set only here, so Update starts mushroom passes only after
		// impact.
		mDamageTimer = new TimerUtility();
		mWeaponEffectStarted = true;
		mDamageTimer.StartTimer();
		mTimeIntervalBetweenApplyDamage = 2.0f;
	 
	}
	
	/// <summary>
	/// Called back by BugsBehavior for an insect inside the area. aEventGeneratorID 1 means a bug,
	/// which loses mAttackPower health; 2 means a centipede segment, which is killed without
	/// scoring points; any other id is only logged.
	/// </summary>
	private void BugDetectedAtLocationEventHandler(GameObject aGameObject, int aEventGeneratorID)
	{		
		DebugLogger.DEBUG_INFO("WOOOOOT !! FIRETOSSER Found BUG OR CENTIPEDE !! -=======================");
		Boolean lIsPointCountOn = false;
		switch(aEventGeneratorID)
		{
		case 1:
			BugsBehavior lBugsBehavior = (BugsBehavior)aGameObject.GetComponent(typeof(BugsBehavior));
			if(lBugsBehavior != null)
			{
				lBugsBehavior.ReduceHealthOfInsect(mAttackPower);
			}
			break;
		case 2:
			MoveControl.killCentipedeSegment(aGameObject, lIsPointCountOn);
			break;
		default:
			DebugLogger.DEBUG_INFO("Error Wrong Evnet Genretor ID");
			break;
		}
	}

	public float GetLife()
	{
		return mLife;
	}


	/// <summary>
	/// Divides by 1000 in integer arithmetic before storing, so 2500 gives 2 seconds and 999 gives
	/// 0, which makes IsDead true at once.
	/// </summary>
	public void SetLife(int aLife)
	{
		mLife = aLife/1000;
	}
	public bool IsDead()
	{
		Boolean lGrenadeInflictionDone = false;
		
		if(mLife <= 0f)
		{
			lGrenadeInflictionDone = true;
		}
		
		return lGrenadeInflictionDone;
	}
	
	/// <summary>
	/// Steps the shell once per physics tick. It moves a constant horizontal step, applies gravity
	/// to the vertical speed, then updates the height from the new speed, scaled by the height
	/// multiplier.
	/// </summary>
	void FixedUpdate()
	{
		if(mDoUpdatePosition == false)
			return;
		
		float lHorizontalDistanceMoved = mSpeed * Time.fixedDeltaTime;
		
		mCurrentPosition += mVelocityVector * lHorizontalDistanceMoved;
		
		mVelocityInYAxis = mVelocityInYAxis - (9.81f * Time.fixedDeltaTime);
		
		mCurrentGrenadeHeight = mCurrentGrenadeHeight + (mVelocityInYAxis*Time.fixedDeltaTime)*mThrowHeightMultiplierModifier;
		
		mGrenadePosition3D.x = mCurrentPosition.x;
		mGrenadePosition3D.y =mCurrentGrenadeHeight;
		mGrenadePosition3D.z = mCurrentPosition.z;
		
		mFireTosserBombInstance.transform.position = mGrenadePosition3D;
		// Spins the shell 10° about its z axis each physics tick.
		mFireTosserBombInstance.transform.Rotate(0f, 0f, 10f);

		Vector3 mGrenadeBombShadow_Prefabpos = mGrenadePosition3D;
        mGrenadeBombShadow_Prefabpos.y = 0.3f;

        mGrenadeBombShadowInstance.transform.position = mGrenadeBombShadow_Prefabpos;
		
		// Below launch height means the shell has landed; clearing the flag stops further ticks,
		// so impact runs once.
		if(mCurrentGrenadeHeight < mInitialGrenadeHeight)
		{			
			ApplyDamageOverTimeInAreaOfEffect();
			mDoUpdatePosition = false;

			UnityEngine.Object.DestroyObject(mGrenadeBombShadowInstance);
		}
	}
	
	
	/// <summary>
	/// Spawns the explosion at the target point and starts it, removes the shell, then starts the
	/// area effect around the target point flattened to y 0.3. The grid area therefore follows the
	/// aim point rather than where the shell actually came down.
	/// </summary>
	public void ApplyDamageOverTimeInAreaOfEffect()
	{
		float lRaidusOfEffect = Environment.gridBlkSize * 9f; 
		mExplosionAndBurnInstance = Instantiate(mExplosionAndBurnPrefab, mDestinationPosition3D, Quaternion.identity) as GameObject;
		FireTosserExplosion lFireTosserExplosionController = mExplosionAndBurnInstance.GetComponent<FireTosserExplosion> ();

		lFireTosserExplosionController.StartEffect ();
			
		
		//Hide the Grenade upon impact at target.
		Destroy(mFireTosserBombInstance);

		//Ensure everything is in the correct plane as to not mess up centipede pathing or flickering.
		Vector3 mGrenadeBombShadow_Prefabpos = mDestinationPosition3D;
        mGrenadeBombShadow_Prefabpos.y = 0.3f;

		//Check Area for as effected by LO.
		StartBurningEffectAtAreaForInsects(mGrenadeBombShadow_Prefabpos);


		AudioManager.Instance.PlayEffect("Firetosser_Hit_Explode");

	}

	/// <summary>
	/// Undoes the impact. It destroys the listed instances, ends the BugsBehavior registration with
	/// the arguments used to start it, deletes only the Environment cells this weapon added, and
	/// tells the explosion to destroy itself. It reads the lists from InitGrenade and the explosion
	/// created at impact.
	/// </summary>
	public void DestroyObjects()
	{
		for(int lGoCounter = 0; lGoCounter < mArrayOfBurnEffectInstances.Count; lGoCounter++)
		{
			GameObject lGo = mArrayOfBurnEffectInstances[lGoCounter] as GameObject;
			Destroy(lGo);
		}
		
		mArrayOfBurnEffectInstances.Clear();
		mArrayOfBurnEffectInstances = null;
		
		GameObject lGameObject = null;
		
		for(int lGoCounter = 0; lGoCounter < mArrayOfDebugObjects.Count; lGoCounter++)
		{
			lGameObject = mArrayOfDebugObjects[lGoCounter] as GameObject;
			Destroy(lGameObject);
		}
		
		mArrayOfDebugObjects.Clear();
		mArrayOfDebugObjects = null;

		BugsBehavior.EndWeaponEffect(mGridStartPoint.mRow, mGridStartPoint.mColumn, mWeaponEffectStartTime,  BugDetectedAtLocationEventHandler, 18);

		ReleaseCenipedeBlockArea();
		
		mArrayOfSavedEnvironmentObjects = null;
		mWeaponEffectStarted = false;
		mDamageTimer = null;
		FireTosserExplosion lFireTosserExplosionController = mExplosionAndBurnInstance.GetComponent<FireTosserExplosion>();

		lFireTosserExplosionController.SetToDestroy();
		if(mGrenadeBombShadowInstance != null)
			UnityEngine.Object.DestroyObject(mGrenadeBombShadowInstance);
		
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Life counts down in frame time and is clamped at 0; mTimerString rounds it, so 3.6
		// seconds reads as 4.
		mLife -= Time.deltaTime;
		if(mLife <= 0)
		{
			mLife = 0;
		}
		mTimerString = string.Format("{0:0}", mLife);
		
		if(mWeaponEffectStarted == true)
		{
			// Fires when more than 2 seconds have passed since the last pass; resetting the timer
			// afterwards keeps about one pass every 2 seconds, checked each frame.
			if(mDamageTimer.GetElapsedTimeFromStart() > mTimeIntervalBetweenApplyDamage)
			{
				 ApplyDamageOnMushrooms();
				 mDamageTimer.ResetTimer();
			}
		}
	}
	
	/// <summary>
	/// Damages the first mushroom in each of the 49 cells once per call and kills it, with points
	/// counted, when its health runs out. It then clears spider webs over the same rectangle.
	/// </summary>
	void ApplyDamageOnMushrooms()
	{
			bool lIsPointCountOn = true;
			bool lMushroomFound = false;
			
			GridPoint2D lCurentObjectPosition2D;
			for(int lRowCounter = 0; lRowCounter < mGridRows; lRowCounter++)
			{
				for(int lColumnCounter = 0; lColumnCounter < mGridColumns; lColumnCounter++)
				{
					lCurentObjectPosition2D.mColumn = mGridStartPoint.mColumn + lColumnCounter;
					lCurentObjectPosition2D.mRow = mGridStartPoint.mRow + lRowCounter;
					
					
					//Detect if mushroom is available at location
					lMushroomFound = Environment.hasMushroom(lCurentObjectPosition2D.mColumn, lCurentObjectPosition2D.mRow);
					
					
					if(lMushroomFound == true)
					{
						GameObject lMushroomGameObject = Environment.getBlock(lCurentObjectPosition2D.mColumn, lCurentObjectPosition2D.mRow).mushroom[0];
			
						if(lMushroomGameObject)
						{
							//call destroy method on the mushroom
							MushroomBehavior lMushroomBehavior = lMushroomGameObject.GetComponent<MushroomBehavior>();
							lMushroomBehavior.decreaseHealth();

							if(lMushroomBehavior.isDead())
							{
								MushroomBehavior.killMushroom(lMushroomGameObject, lIsPointCountOn);	
							}
						}
					}
				}
			}

            SpiderWeb.ClearSpiderWebs(mGridStartPoint.mColumn, mGridStartPoint.mRow, mGridRows, mGridColumns);
	}

	/// <summary>
	/// Deletes only the cells recorded as empty before impact, passing false through to
	/// Environment.DeleteObject.
	/// </summary>
	void ReleaseCenipedeBlockArea()
	{
		Boolean lIsObjectStatusChange = false;
		GridPoint2D lCurentObjectPosition2D;

		for(int lElementCounter = 0; lElementCounter < mArrayOfSavedEnvironmentObjects.Count; lElementCounter++)
		{
			lCurentObjectPosition2D = (GridPoint2D) mArrayOfSavedEnvironmentObjects[lElementCounter];
			Environment.DeleteObject(lCurentObjectPosition2D.mColumn, lCurentObjectPosition2D.mRow, lIsObjectStatusChange);
		}
	}
	
	/// <summary>
	/// A cell that already holds an object is not recorded, so release leaves it alone; addObject
	/// is called either way.
	/// </summary>
	void AddCentipedeBlockArea(GridPoint2D aCurentObjectPosition2D)
	{
		Boolean lIsExistingObject = Environment.hasObject(aCurentObjectPosition2D.mColumn, aCurentObjectPosition2D.mRow);
		
		if(lIsExistingObject == false)
		{
			mArrayOfSavedEnvironmentObjects.Add(aCurentObjectPosition2D);
		}
		
		Environment.addObject(aCurentObjectPosition2D.mColumn, aCurentObjectPosition2D.mRow, false);
	}
}

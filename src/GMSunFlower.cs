/*
 * Runs a turret that grows out of the ground, spawns a light beam, and registers a 41-row by
 * 3-column area with BugsBehavior; each new bug or centipede found there is given a fear effect.
 * Feared objects are tracked by hash code so each is affected once, and once ten have been feared,
 * the next new one sets the weapon's life to zero. DestroyObjects removes the beam and debug
 * objects and ends the registration with the arguments used to start it.
 */
using UnityEngine;
using System.Collections;

public class GMSunFlower : BaseWeapon {
	/// <summary>
	/// Cap on distinct objects feared, checked in BugDetectedAtLocationEventHandler.
	/// </summary>
	private const int kMAX_NUMBER_OF_KILLS_ALLOWED_FOR_THIS_WEAPON = 10;
	//Member variables to hold the mobile gameobject instance 
	public GameObject mLightBeam_Prefab;
	private GameObject mLightBeamInstance;
	private Vector3 mLightBeamPosition;
	private GridPoint2D mGridStartPoint;
	private float mWeaponEffectStartTime;
	/// <summary>
	/// Hash codes of objects already feared, searched linearly on each event.
	/// </summary>
	private ArrayList mArrayOfFearedInsects;
	private int mNumberOfBugsFeared;
	
	private ArrayList mArrayOfDebugObjects;

	//For doing our animation
	private Vector3 mCurrentScale ;
	public Vector3 mMinimumScale;
	public Vector3 mMaximumScale;
	public float mAnimationSpeed;
	private float mCurrentPercentage;
	private bool mTurretAnimationDone;

	// Use this for initialization
	protected override void OnInit (Vector3 aStartPosition3D) 
	{
		mNumberOfBugsFeared = 0;
		DebugLogger.DEBUG_INFO("Start Function of SUNFLOWER-----------------------");	
		mLife = 15;

		mCurrentScale = mMinimumScale;
		mCurrentPercentage = 0;
		mTurretAnimationDone = false;
		mPosition3D = this.transform.position;
		mLightBeamPosition = mPosition3D;
		# region Rotation based generation
			Quaternion rotation;
			// The beam keeps the prefab's own rotation.
			rotation =  mLightBeam_Prefab.transform.rotation;
		#endregion
		mLightBeamInstance = Instantiate(mLightBeam_Prefab, mLightBeamPosition, rotation) as GameObject;
		
		mGridRows = 41;
		mGridColumns = 3;
		mGridSize = mGridRows * mGridColumns;
		
		Vector2Int startPoint = BehaviorStructs.pointToIndexInt(mLightBeamPosition);
		// 3/2 is 1 in integer division, so the columns run x-1 to x+1 around the turret and the
		// rows y+1 through y+41.
		mGridStartPoint.mColumn = startPoint.x - mGridColumns/2; //start column
		mGridStartPoint.mRow = startPoint.y + 1; //start row */
		
		mArrayOfDebugObjects = new ArrayList();
		// Saved so EndWeaponEffect receives the same start time as this registration.
		mWeaponEffectStartTime = Time.time;
		
		mArrayOfFearedInsects = new ArrayList();
		BugsBehavior.StartWeaponEffect(mGridStartPoint.mRow,mGridStartPoint.mColumn,mGridRows,mGridColumns,mWeaponEffectStartTime,BugDetectedAtLocationEventHandler,2);
		AudioManager.Instance.PlayEffect("GnometicallyModifiedSunflowerSeeds_Beam_LP");
	}
	
	private void CreateAreaOfEffectGrid()
	{	
		GridPoint2D  lLocalCurrentGridPoint;
		Vector3 lLocalCurrentBlockPoint = Vector3.zero;
		for(int lOutCounter = 0; lOutCounter < mGridRows; lOutCounter++)
		{
			for(int lInnerCounter = 0; lInnerCounter < mGridColumns; lInnerCounter++)
			{
				lLocalCurrentGridPoint.mColumn = mGridStartPoint.mColumn + lInnerCounter; 
				lLocalCurrentGridPoint.mRow = mGridStartPoint.mRow + lOutCounter;
			}
		}
	}
	
	public override void DestroyObjects()
	{
		Destroy(mLightBeamInstance);
		GameObject lGameObject;
		for (int lcntr = 0;lcntr < mArrayOfDebugObjects.Count; lcntr++)
		{
			lGameObject = mArrayOfDebugObjects[lcntr] as GameObject;
			Destroy(lGameObject);
		}
		mArrayOfDebugObjects.Clear();
		mArrayOfDebugObjects = null;
		// Same start cell, time, handler and ID as in OnInit, so the matching registration ends.
		BugsBehavior.EndWeaponEffect(mGridStartPoint.mRow,mGridStartPoint.mColumn,mWeaponEffectStartTime,BugDetectedAtLocationEventHandler,2);
	}
	
	// Update is called once per frame
	protected override void Update () 
	{
		base.Update();
		if(!mTurretAnimationDone)
		{
			GrowTurretAnimation();
		}
	
	}

	private void BugDetectedAtLocationEventHandler(GameObject aGameObject, int aEventGeneratorID)
	{		
		DebugLogger.DEBUG_INFO("SUN FLOWER FOUND SOME BUGS.. OOHH FEAR ME!!!");
		bool lIsFearedBugAlreadyPresentInList = false;
		int lHashCode = aGameObject.GetHashCode();
		//Fear only those bugs which have not been feared before
		for(int lCntr= 0; lCntr < mArrayOfFearedInsects.Count ;lCntr++)
		{
			int lCurrentGameHashCode = (int)mArrayOfFearedInsects[lCntr];
			if(lCurrentGameHashCode == lHashCode)
			{
				lIsFearedBugAlreadyPresentInList = true;
				break;
			}
		}
		
		if(!lIsFearedBugAlreadyPresentInList)
		{
			// Example: after ten distinct objects the count is 10, so the eleventh new object is
			// not feared and instead sets mLife to 0.
			if(mNumberOfBugsFeared <kMAX_NUMBER_OF_KILLS_ALLOWED_FOR_THIS_WEAPON) 
			{
				switch(aEventGeneratorID)
				{
				case 1:
					BugsBehavior lBugsBehavior = aGameObject.GetComponent<BugsBehavior>();
					if(lBugsBehavior)
					{
						lBugsBehavior.IsSunflowerFearEffectEnabled = true;
					}
					break;
				case 2:
					MoveControl lCentipedeMoveControl = aGameObject.GetComponent<MoveControl>();
					lCentipedeMoveControl.ApplySunFlowerEffect();
					break;
				default:
					DebugLogger.DEBUG_INFO("Error Wrong Evnet Genretor ID");
					break;
				}
				// Recorded and counted for any ID, including those the switch only logs.
				mArrayOfFearedInsects.Add(lHashCode);	
				mNumberOfBugsFeared++;
			}
			else
			{
				mLife = 0;
			}
		}
	}
	//for making the turret grow out of soil 
	private void GrowTurretAnimation()
	{
		// Progress rises by mAnimationSpeed per second and clamps at 100; scale is the minimum
		// plus that percentage of (maximum minus minimum).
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

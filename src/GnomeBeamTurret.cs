/*
 * Runs a beam turret that registers a 48-row by 1-column area, starting one row past the turret,
 * with BugsBehavior, damaging bugs found there and killing centipede segments outright. Helper
 * methods can drop a red debug marker on each cell of the area, or mark cells in Environment with
 * the turret's own entries and later remove just those. DestroyObjects ends the registration with
 * the arguments used to start it, then destroys the beam and any debug markers.
 */
using UnityEngine;
using System.Collections;

public class GnomeBeamTurret : BaseWeapon {
	
	//Member variables to hold the mobile gameobject instance 
	public GameObject mLightBeam_Prefab;
	private GameObject mLightBeamInstance;
	private Vector3 mLightBeamPosition;
	private float mAttackPower;
	private GridPoint2D mGridStartPoint;
	private float mWeaponEffectStartTime;
	private ArrayList mArrayOfDebugObjects;
	private ArrayList mArrayOfSavedEnvironmentObjects;
	private bool mKilledCentipede = false;

	// Use this for initialization
	protected override void OnInit (Vector3 aStartPosition3D) 
	{
		DebugLogger.DEBUG_INFO("Start Function of Gnome Beam Turret-----------------------");	
		mLife = 15;
		
		// Each ID 1 event takes this much health from the bug.
		mAttackPower = 1.0f;
		mGridRows = 48;
		mGridColumns = 1;
		mGridSize = mGridRows * mGridColumns;
		
		mLightBeamPosition = this.transform.position;
		
		Quaternion rotation = mLightBeam_Prefab.transform.rotation;
		mLightBeamInstance = Instantiate(mLightBeam_Prefab, mLightBeamPosition, rotation) as GameObject;
		
		Vector2Int startPoint = BehaviorStructs.pointToIndexInt(mLightBeamPosition);
		// With 1 column, 1/2 is 0, so the beam stays in the turret's column and spans rows y+1
		// through y+48.
		mGridStartPoint.mColumn = startPoint.x - mGridColumns/2; //start column
		mGridStartPoint.mRow = startPoint.y + 1; //start row */
		
		mArrayOfDebugObjects = new ArrayList();
		mArrayOfSavedEnvironmentObjects = new ArrayList();
		
		// The ID and start time must match the EndWeaponEffect call in DestroyObjects for the
		// registration to be ended.
		BugsBehavior.StartWeaponEffect(mGridStartPoint.mRow,mGridStartPoint.mColumn,mGridRows,mGridColumns,mWeaponEffectStartTime,BugDetectedAtLocationEventHandler,6);
		
		AudioManager.Instance.PlayEffect("Gadget_Drag-Drop-To-Activate");
	}
	
	public override void DestroyObjects()
	{
		DebugLogger.DEBUG_INFO("----------------Destryoing GNome Beam Turret---------------------");
		
		// Runs before the beam is destroyed and relies on mGridStartPoint still holding the cell
		// set in OnInit.
		BugsBehavior.EndWeaponEffect(mGridStartPoint.mRow,mGridStartPoint.mColumn,mWeaponEffectStartTime,BugDetectedAtLocationEventHandler,6);
		mArrayOfSavedEnvironmentObjects.Clear();
		Destroy(mLightBeamInstance);
		GameObject lGameObject;
		for (int lcntr = 0;lcntr < mArrayOfDebugObjects.Count; lcntr++)
		{
			lGameObject = mArrayOfDebugObjects[lcntr] as GameObject;
			Destroy(lGameObject);
		}
		mArrayOfDebugObjects.Clear();
	}
	
	private void CreateAreaOfEffectGrid()
	{	
		GridPoint2D  lLocalCurrentGridPoint;
		Vector3 lLocalCurrentBlockPoint = Vector3.zero;
		GameObject lTurretInstance = null;
		for(int lOutCounter = 0; lOutCounter < mGridRows; lOutCounter++)
		{
			for(int lInnerCounter = 0; lInnerCounter < mGridColumns; lInnerCounter++)
			{
				lLocalCurrentGridPoint.mColumn = mGridStartPoint.mColumn + lInnerCounter; 
				lLocalCurrentGridPoint.mRow = mGridStartPoint.mRow + lOutCounter;
				
				lLocalCurrentBlockPoint = Environment.getBlock(lLocalCurrentGridPoint.mColumn,lLocalCurrentGridPoint.mRow).pos;
				// Markers are placed at a fixed height of 0.301 rather than the block's own y.
				lLocalCurrentBlockPoint.y = 0.301f;
				//Debug the Area of effect grid 
				lTurretInstance = MoveControl.DebugDropCrumb("GnomeBeamCrumb", 
					lLocalCurrentBlockPoint,Quaternion.identity,Color.red);
				// Stored so DestroyObjects can destroy each marker.
				mArrayOfDebugObjects.Add(lTurretInstance);
			}
		}
	}

	private void BugDetectedAtLocationEventHandler(GameObject aGameObject, int aEventGeneratorID)
	{		
		DebugLogger.DEBUG_INFO("GNome Beam Turret Found BUG OR CENTIPEDE !! -=======================");
		BugsBehavior lBugBehavior;
		bool IsSoundRequired = false;
		switch(aEventGeneratorID)
		{
		case 1:
			lBugBehavior = aGameObject.GetComponent<BugsBehavior>();
			if(lBugBehavior)
			{
				lBugBehavior.ReduceHealthOfInsect(mAttackPower);
				// Only a hit that leaves health at zero or below counts toward the achievement; ID
				// 2 segments are killed and always count.
				if(lBugBehavior.mHealth <= 0)
				{
					AchievementManager.tryAchievementMasterOfDelegation(1);  
				}
			}
			break;
		case 2:
			MoveControl.killCentipedeSegment(aGameObject,IsSoundRequired);
			AchievementManager.tryAchievementMasterOfDelegation(1);
			break;
		default:
			DebugLogger.DEBUG_INFO("Error Wrong Evnet Genretor ID");
			break;
		}
	}
	
	private void MakeCentipedeAvoidThisBeam()
	{
		GridPoint2D  lLocalCurrentGridPoint;
		Vector3 lLocalCurrentEnvPoint = Vector3.zero;
		GameObject lTurretInstance = null;
		for(int lOutCounter = 0; lOutCounter < mGridRows; lOutCounter++)
		{
			for(int lInnerCounter = 0; lInnerCounter < mGridColumns; lInnerCounter++)
			{
				lLocalCurrentGridPoint.mColumn = mGridStartPoint.mColumn + lInnerCounter; 
				lLocalCurrentGridPoint.mRow = mGridStartPoint.mRow + lOutCounter;
				
				lLocalCurrentEnvPoint = BehaviorStructs.getGridPoint(lLocalCurrentGridPoint.mColumn,lLocalCurrentGridPoint.mRow);
				lLocalCurrentEnvPoint.y = 0.301f;
				// Each of the 48 cells goes through AddCentipedeBlockArea, which records it only
				// when Environment had no object there.
				AddCentipedeBlockArea(lLocalCurrentGridPoint);
			}
		}
	}

	private void AddCentipedeBlockArea(GridPoint2D aCurentObjectPosition2D)
	{
		bool IsCentipedeBlockArea = true;
		bool lIsMushroomPresent = Environment.hasObject(aCurentObjectPosition2D.mColumn,aCurentObjectPosition2D.mRow);
		if(!lIsMushroomPresent)
		{
			mArrayOfSavedEnvironmentObjects.Add(aCurentObjectPosition2D);
		}
		// !IsCentipedeBlockArea passes false; the add runs for every cell, recorded or not.
		Environment.addObject(aCurentObjectPosition2D.mColumn, aCurentObjectPosition2D.mRow, !IsCentipedeBlockArea);
	}

	private void ReleaseCenipedeBlockArea()
	{
		bool lIsMushroomPresent = false;
		for(int lCntr = 0; lCntr<mArrayOfSavedEnvironmentObjects.Count; lCntr++)
		{
			GridPoint2D lTemp = (GridPoint2D)mArrayOfSavedEnvironmentObjects[lCntr];
			// Only the recorded cells are deleted, so objects present before the beam are left in
			// place.
			Environment.DeleteObject(lTemp.mColumn, lTemp.mRow, lIsMushroomPresent);
		}
	}

}

using System.Collections;
using UnityEngine;

/// <summary>
/// Turret which spawns a growing bramble patch in front of the camera and slows down the enemies in a 5x5 grid area
/// around it. While it is alive, killed enemies don't spawn mushrooms.
/// </summary>
public class GMBramblePatch : BaseWeapon
{
    private float mSlowDownValue;
    private GridPoint2D mGridStartPoint;
    private Vector3 mMaxScaleVector;
    private Vector3 mMinScaleVector;
    private Vector3 mCurrentScaleVector;

    public GameObject mBrambles_Prefab;

    private ArrayList mArrayOfInstances;

    private float mInitTimeOfTurret;

    private ArrayList mArrayOfDebugObjects;
    GameObject mBramblePatchInstance;

    private float mScalingSpeed;
    private float mScalePercentage;

    #region WORKAROUND_AGENT_START
    /// <summary>
    /// Sets the life of the turret and prepares the list of spawned instances.
    /// </summary>
    protected override void OnInit(Vector3 aStartPosition3D)
    {
        mLife = 15.0f;
        this.mArrayOfInstances = new ArrayList();
    }
    

    /// <summary>
    /// Spawns the bramble patch and slows down the enemies in the grid area around the given point.
    /// </summary>
    /// <param name="aStartPoint3D">World position of the turret.</param>
    public void CreateAreaOfEffectGrid(Vector3 aStartPoint3D)
    {
        DebugLogger.DEBUG_INFO("Create GRID BRAMBLE PATCH-----------------------");

        Vector3 tempPoint;
        tempPoint = aStartPoint3D;
        mPosition3D = aStartPoint3D;

        mGridRows = 5;
        mGridColumns = 5;
        mSlowDownValue = 0.4f;

        mGridSize = mGridRows * mGridColumns;
        mArrayOfDebugObjects = new ArrayList();

        //Calculate the column and row of the bottom left cell of the area.
        Vector2Int indextemp = BehaviorStructs.pointToIndexInt(aStartPoint3D);
        // With a 5x5 area the start is 2 columns and 2 rows before the turret's cell, so the area
        // is centred.
        mGridStartPoint.mColumn = indextemp.x - mGridColumns / 2;
        mGridStartPoint.mRow = indextemp.y - mGridRows / 2;

        Quaternion lRotation = Quaternion.Euler(0f, 45f, 0);

        GameObject lInstance;
        GridPoint2D lCurentObjectPosition;
        //Create the gameobject
        Vector3 mBramblePatchPos = mPosition3D;
        mBramblePatchPos.y = 0.3f;
        Vector3 lFwdVector = Camera.mainCamera.transform.forward.normalized;
        // Placed 1.4 units toward the camera at height 0.3, like the Volatile Power Supply turret.
        mBramblePatchPos += lFwdVector * 1.4f;

        mBramblePatchInstance = Instantiate(mBrambles_Prefab, mBramblePatchPos, lRotation) as GameObject;

        mMaxScaleVector = new Vector3(3, 3, 3);
        mMinScaleVector = new Vector3(0.5f, 0.5f, 0.5f);
        mCurrentScaleVector = mMinScaleVector;
        mScalePercentage = 0f;
        mScalingSpeed = 50f;
        // Called once at once so the patch starts just above minimum scale instead of the prefab's
        // own scale.
        AnimateObjectScale();
        mArrayOfInstances.Add(mBramblePatchInstance);

        //Once all objects are created
        mInitTimeOfTurret = Time.time;
        BugsBehavior.SlowDownEnemiesAtLocation(mGridStartPoint.mColumn, mGridStartPoint.mRow, mGridColumns, mGridRows, mInitTimeOfTurret, mSlowDownValue);
        
        // A static flag shared by all instances: two overlapping patches clear it when the first
        // is destroyed.
        ProjectileController.mDontSpawnMushroomOnKillEnabledState = true;

        AudioManager.Instance.PlayEffect("Gadget_Drag-Drop-To-Activate");
    }

    #endregion

    public override void DestroyObjects()
    {
        BugsBehavior.ResumeEnemySpeedAtLocation(mGridStartPoint.mColumn, mGridStartPoint.mRow, mInitTimeOfTurret);

        GameObject lInstance;
        for (int l = 0; l < mArrayOfInstances.Count; l++)
        {
            lInstance = mArrayOfInstances[l] as GameObject;
            Destroy(lInstance);
        }
        mArrayOfInstances.Clear();

        for (int l = 0; l < mArrayOfDebugObjects.Count; l++)
        {
            lInstance = mArrayOfDebugObjects[l] as GameObject;
            Destroy(lInstance);
        }
        mArrayOfDebugObjects.Clear();

        ProjectileController.mDontSpawnMushroomOnKillEnabledState = false;
    }

    protected override void Update()
    {
        base.Update();
        AnimateObjectScale();
    }

    private void AnimateObjectScale()
    {
        // At 50 percent per second the patch reaches full size in 2 seconds of scaled time.
        mScalePercentage += mScalingSpeed * Time.deltaTime * GameLogic.SpeedScaleFactor;
        if (mScalePercentage >= 100f)
        {
            mScalePercentage = 100f;
        }
        
        float lChangeInSize = mMaxScaleVector.x - mMinScaleVector.x;
        // Only x of the min and max vectors is used; the scale is uniform, from 0.5 to 3.
        float lCurrentSize = mMinScaleVector.x + mScalePercentage * lChangeInSize / 100f;
        mCurrentScaleVector.x = lCurrentSize;
        mCurrentScaleVector.y = lCurrentSize;
        mCurrentScaleVector.z = lCurrentSize;
        mBramblePatchInstance.transform.localScale = mCurrentScaleVector;

    }

}

/*
 * Runs the Clock Not Work turret. It blocks a 3x3 patch of grid cells at its position, spawns
 * three counter-rotating rings scaled by the radius factor, and slows enemies inside a square grid
 * area. The base Init calls OnInit, which sizes the area and places the blockers.
 * CreateAreaOfEffectGrid must then run before the first Update, because Update rotates the rings
 * it creates. DestroyObjects undoes this work: it resumes enemy speed with the same start cell and
 * time used to slow them, destroys the rings, and frees only the cells this turret newly occupied.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Handles the turret called Clock Not Work. It spawns three rotating rings, slows down the enemies inside its grid
/// area and blocks the grid cells around the turret.
/// </summary>
public class ClockNotWork : BaseWeapon
{

    public GameObject mClockNotWorkRing_Prefab;
    /// <summary>
    /// Speed value passed to BugsBehavior.SlowDownEnemiesAtLocation, set to 0.1 in OnInit.
    /// </summary>
    private float mSlowDownValue;

    #region WORKAROUND_AGENT
    private ArrayList mArrayOfInstances;
    /// <summary>
    /// Bottom-left cell of the slowed area; DestroyObjects needs it unchanged to resume the same
    /// enemies.
    /// </summary>
    private GridPoint2D mGridStartPoint;
    private ArrayList mArrayOfDebugObjects;
    private float mInitTimeOfTurret;

    private GameObject mClockNotWorkRingInstance1;
    private GameObject mClockNotWorkRingInstance2;
    private GameObject mClockNotWorkRingInstance3;
    private Vector3 mRing1ScaleVector;
    private Vector3 mRing2ScaleVector;
    private Vector3 mRing3ScaleVector;
    public float mAlphaValue;
    public float mAnimationTime;
    private bool mIsAnimationDone;
    private TimerUtility mAnimationTimer;
    private Vector3 mTurretOriginalScale;
    private Vector3 mTurret75PercentScale;
    private Vector3 mTurret25PercentScale;
    /// <summary>
    /// Only the cells that were empty before this turret blocked them, so releasing them leaves
    /// earlier environment objects in place.
    /// </summary>
    private ArrayList mArrayOfSavedEnvironmentObjects;
    /// <summary>
    /// Bottom-left cell of the 3x3 blocked patch, kept apart from mGridStartPoint.
    /// </summary>
    private GridPoint2D mGridStartPoint_BottomLeft;


    #endregion

    private void AddCentipedeBlockArea()
    {
    }

    #region WORKAROUND_AGENT_START
    protected override void OnInit(Vector3 aStartPosition3D)
    {
        DebugLogger.DEBUG_INFO("Start Function of ClockNOT WORK-----------------------");
        // The base Init calls SetLife after OnInit when the stats life is positive, so this 15
        // only remains when no stats life is set.
        mLife = 15.0f;
        mPosition3D = transform.position;

        //Refine the ring prefab texture on high performance devices.
        if (PlatformUtility.IsHighPerformanceDevice())
        {
            GameLogic.RefineSinglePrefabTexture(mClockNotWorkRing_Prefab);
        }

        // The area side is 11 cells times the radius factor, truncated; for example, a factor of
        // 1.5 gives (int)16.5 = 16.
        mGridRows = (int)(11*mActionRadiusFactor);
        mGridColumns = (int)(11*mActionRadiusFactor);
        mSlowDownValue = 0.1f;

        mGridSize = mGridRows * mGridColumns;
        mArrayOfInstances = new ArrayList();
        mArrayOfDebugObjects = new ArrayList();

        mRing1ScaleVector =  new Vector3(0.2f, 0.2f, 0.2f);
        mRing2ScaleVector = new Vector3(0.1f, 0.1f, 0.1f);
        mRing3ScaleVector = new Vector3(0.05f, 0.05f, 0.05f);


        int lGridRows = 3;
        int lGridColumns = 3;
        mArrayOfSavedEnvironmentObjects = new ArrayList();
        // The patch spans columns x-1 to x+1 and rows from the turret row up to two rows above it,
        // so it is centred by column but not by row.
        Vector2Int lTurretEffectBottomLeftIndex = BehaviorStructs.pointToIndexInt(mPosition3D);
        mGridStartPoint_BottomLeft.mColumn = lTurretEffectBottomLeftIndex.x - lGridColumns / 2;
        mGridStartPoint_BottomLeft.mRow = lTurretEffectBottomLeftIndex.y;
        PutMovementBlockerOnTurretArea(lGridRows, lGridColumns);
    }

    /// <summary>
    /// Prepares the grow animation of the turret, starting at 25 percent of its scale.
    /// </summary>
    void InitTurretAnimation()
    {
        mIsAnimationDone = false;
        mAnimationTimer = new TimerUtility();
        mAnimationTimer.StartTimer();
        mTurretOriginalScale = transform.localScale;
        // Growing adds 75 percent on top of the 25 percent start, so the scale reaches exactly 100
        // percent at the end.
        mTurret75PercentScale = transform.localScale * 0.75f;
        mTurret25PercentScale = transform.localScale * 0.25f;
        transform.localScale = mTurret25PercentScale;
    }

    /// <summary>
    /// Grows the turret from 25 percent to its full scale over the animation time.
    /// </summary>
    void AnimateTurretGrowEffect()
    {
        Vector3 lCurrentScale = Vector3.zero;
        float lCurrentPercentage = 0;
        // InitTurretAnimation must run first, since it creates this timer.
        float lElapsedTime = mAnimationTimer.GetElapsedTimeFromStart();
        bool check = false;
        if (lElapsedTime <= mAnimationTime)
        {
            lCurrentPercentage = lElapsedTime * 100 / mAnimationTime;
        }
        else
        {
            lCurrentPercentage = 100;
            mIsAnimationDone = true;
        }
        // Halfway through the animation the percentage is 50, giving 0.75 * 0.5 + 0.25 = 0.625 of
        // the original scale.
        lCurrentScale = mTurret75PercentScale * (lCurrentPercentage / 100f) + mTurret25PercentScale;

        transform.localScale = lCurrentScale;
    }


    private void PutMovementBlockerOnTurretArea(int aGridRows, int aGridColumns)
    {

        GridPoint2D lCurentObjectPosition2D;
        Vector3 turretPosition = Vector3.zero;
        GameObject lDebugObject = null;
        for (int l = 0; l < aGridRows; l++)
        {
            for (int e = 0; e < aGridColumns; e++)
            {
                lCurentObjectPosition2D.mColumn = mGridStartPoint_BottomLeft.mColumn + e;
                lCurentObjectPosition2D.mRow = mGridStartPoint_BottomLeft.mRow + l;
                AddCentipedeBlockArea(lCurentObjectPosition2D);
            }
        }
    }

    private void AddCentipedeBlockArea(GridPoint2D aCurentObjectPosition2D)

    {
        // The check comes before addObject, which runs for every cell; a cell that was already
        // occupied is blocked but not recorded.
        bool lCheckForExistingEnvironment = Environment.hasObject(aCurentObjectPosition2D.mColumn, aCurentObjectPosition2D.mRow);
        if (!lCheckForExistingEnvironment)
        {
            mArrayOfSavedEnvironmentObjects.Add(aCurentObjectPosition2D);
        }

        Environment.addObject(aCurentObjectPosition2D.mColumn, aCurentObjectPosition2D.mRow, false);
    }

    private void ReleaseCenipedeBlockArea()
    {
        bool lIsMushroomPlanted = false;
        for (int l = 0; l < mArrayOfSavedEnvironmentObjects.Count; l++)
        {
            GridPoint2D lObjectPositionInGrid2D = (GridPoint2D)mArrayOfSavedEnvironmentObjects[l];
            // Only the recorded cells are deleted, which undoes exactly what AddCentipedeBlockArea
            // added.
            Environment.DeleteObject(lObjectPositionInGrid2D.mColumn, lObjectPositionInGrid2D.mRow, lIsMushroomPlanted);
        }
    }



    public void CreateAreaOfEffectGrid(Vector3 aStartPoint3D)
    {
        Vector3 tempPoint;
        tempPoint = aStartPoint3D;

        //Calculate the bottom left grid column and row of the area of effect.
        Vector2Int indextemp = BehaviorStructs.pointToIndexInt(aStartPoint3D);
        // Integer halving centres the area on the turret cell when the side is odd; with 11 the
        // area runs from index-5 to index+5.
        mGridStartPoint.mColumn = indextemp.x - mGridColumns / 2;
        mGridStartPoint.mRow = indextemp.y - mGridRows / 2;

        Quaternion lRotation = Quaternion.Euler(90f, 45f, 0);
        GridPoint2D lCurentObjectPosition;
        Vector3 startPoint = aStartPoint3D;
        // All three rings sit at height 0.3 and are nudged 0.1 along the camera view.
        startPoint.y = 0.3f;
        Vector3 lFwdVector = Camera.mainCamera.transform.forward.normalized;
        mClockNotWorkRingInstance1 = Instantiate(mClockNotWorkRing_Prefab, startPoint + (lFwdVector * 0.1f), Quaternion.identity) as GameObject;
        // The rings scale to 0.2, 0.1 and 0.05 times the radius factor, so ring 3 is the
        // innermost.
        mClockNotWorkRingInstance1.transform.localScale = (mRing1ScaleVector * mActionRadiusFactor);
        mClockNotWorkRingInstance2 = Instantiate(mClockNotWorkRing_Prefab,
            startPoint + (lFwdVector*0.1f), Quaternion.identity) as GameObject;
        mClockNotWorkRingInstance2.transform.localScale = (mRing2ScaleVector * mActionRadiusFactor);
        mClockNotWorkRingInstance3 = Instantiate(mClockNotWorkRing_Prefab,
            startPoint + (lFwdVector * 0.1f), Quaternion.identity) as GameObject;
        mClockNotWorkRingInstance3.transform.localScale = (mRing3ScaleVector * mActionRadiusFactor);

        //Finally to make inner circle transaparent because that looks more nicer.
        Color lColorComponent = mClockNotWorkRingInstance3.renderer.sharedMaterial.color;
        lColorComponent.a = mAlphaValue;
        // Setting sharedMaterial changes the material asset itself, so every renderer using that
        // material shows this alpha.
        mClockNotWorkRingInstance3.renderer.sharedMaterial.color = lColorComponent;

        for (int l = 0; l < mGridRows; l++)
        {
            for (int e = 0; e < mGridColumns; e++)
            {
                lCurentObjectPosition.mColumn = mGridStartPoint.mColumn + e;
                lCurentObjectPosition.mRow = mGridStartPoint.mRow + l;
            }
        }
        // This time and the start cell act as the key that ResumeEnemySpeedAtLocation gets later
        // in DestroyObjects.
        mInitTimeOfTurret = Time.time;
        BugsBehavior.SlowDownEnemiesAtLocation(mGridStartPoint.mColumn, mGridStartPoint.mRow, mGridColumns, mGridRows, mInitTimeOfTurret, mSlowDownValue);
        AudioManager.Instance.PlayEffect("ClockNotWork_Fire");
    }

    #endregion
    public override void DestroyObjects()
    {
        // Speed is resumed first, using the same start cell and time stored by
        // CreateAreaOfEffectGrid.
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

        Destroy(mClockNotWorkRingInstance1);
        Destroy(mClockNotWorkRingInstance2);
        Destroy(mClockNotWorkRingInstance3);

        // Blocked cells are released last, after the visual objects are gone.
        ReleaseCenipedeBlockArea();
    }




    protected override void Update()
    {
        // The base Update drains the life by scaled delta time and clamps it at zero.
        base.Update();
        // Each ring turns one degree per frame rather than per second, and ring 2 turns the other
        // way.
        mClockNotWorkRingInstance1.transform.Rotate(0, 1, 0);
        mClockNotWorkRingInstance2.transform.Rotate(0, -1, 0);
        mClockNotWorkRingInstance3.transform.Rotate(0, 1, 0);
    }
}

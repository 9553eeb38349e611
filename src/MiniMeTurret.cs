/*
 * Weapon that launches one bullet when it is initialized, blocks a 3x3 patch of grid cells at its
 * base against centipede movement, and grows from a quarter of its size to full scale over
 * mAnimationTime. The bullet travels along the direction from grid row 1 to row 2. OnInit spawns
 * the bullet and its optional particle effect, blocks the cells and starts the grow timer. Update
 * then rescales the turret each frame until the growth is done. DestroyObjects destroys the bullet
 * and frees only the cells this turret marked.
 */
using System;
using System.Collections;
using UnityEngine;

public class MiniMeTurret : BaseWeapon
{
    private Rect mTimerRect;

	public GameObject mBullet_Prefab;
    private GameObject mBulletInstance;

    public float mCollisionSphericalRadius;

    public float mBulletSpeed;


    public GameObject mParticleEffectPrefab;
    private GameObject mParticleEffectInstance;

    private ArrowEffController mArrowEffectController;

    private ArrayList mArrayOfSavedEnvironmentObjects;
    private GridPoint2D mGridStartPoint_BottomLeft;

    public float mAnimationTime;
    private bool mIsAnimationDone;
    private TimerUtility mAnimationTimer;

    /// <summary>
    /// Full scale, captured in InitTurretAnimation from the transform's scale before it is shrunk.
    /// </summary>
    private Vector3 mTurretOriginalScale;

    /// <summary>
    /// The 25% scale is the starting size, and the 75% scale is the part added over the animation.
    /// </summary>
    private Vector3 mTurret75PercentScale;
    private Vector3 mTurret25PercentScale;

    /// <summary>
    /// Turns off Unity's GUI layout pass for this behaviour.
    /// </summary>
    void Awake()
    {
        useGUILayout = false;
    }

    // Use this for initialization
    protected override void Start()
    {

    }


    protected override void OnInit(Vector3 aStartPosition3D)
    {
        DebugLogger.DEBUG_INFO("Start Function of Mushroom Man-----------------------");

        mLife = 10.0f;
        mPosition3D = transform.position;

        Vector3 lStartPosition = mPosition3D;

        // The bullet starts 0.5 units along the camera's forward direction from the turret, at a
        // fixed height of 0.3.
        Vector3 lOrientationDirection = Camera.mainCamera.transform.forward.normalized;
        lStartPosition += lOrientationDirection * 0.5f;
		lStartPosition.y = 0.3f;

        Quaternion lRotation = CommonData.GetQuaternionRotationFacingTowardsCamera();

        // create bullets 
        mBulletInstance = Instantiate(mBullet_Prefab, lStartPosition, lRotation) as GameObject;
        MiniMeBulletController lBulletController = mBulletInstance.GetComponent<MiniMeBulletController>();
        if (lBulletController)
        {
			// One step from grid point (2,1) to (2,2), normalized, used as the travel direction.
			Vector3 lDirectionUnitVector = (BehaviorStructs.getGridPoint(2, 2) - BehaviorStructs.getGridPoint(2, 1)).normalized;
			lBulletController.Init(lStartPosition, lDirectionUnitVector, mBulletSpeed);
        }

        // The particle effect is created only once and parented to the bullet, so it follows the
        // bullet and goes with it when DestroyObjects destroys the bullet.
        if (mParticleEffectPrefab)
        {
            if (mParticleEffectInstance == null)
            {
                mParticleEffectInstance = Instantiate(mParticleEffectPrefab, new Vector3(0, 0, 0), Quaternion.identity) as GameObject;
                mParticleEffectInstance.transform.parent = mBulletInstance.transform;
                mArrowEffectController = mParticleEffectInstance.GetComponent<ArrowEffController>();

                GameObject LightmapGameObject = mBulletInstance.transform.FindChild("lightmap").gameObject;
                if (mArrowEffectController != null && LightmapGameObject != null)
                {
                    mArrowEffectController.UpdateLightmap(LightmapGameObject);
                    mArrowEffectController.Reset();
                }
            }
        }

        int lBlockRows = 3;
        int lBlockColumns = 3;

        mArrayOfSavedEnvironmentObjects = new ArrayList();
        Vector2Int lBlockPoint = BehaviorStructs.pointToIndexInt(mPosition3D);

        // Integer division centers the three columns. A block point of (10,5) gives columns 9 to
        // 11 and rows 5 to 7, with the rows starting at the turret's row.
        mGridStartPoint_BottomLeft.mColumn = lBlockPoint.x - lBlockColumns / 2;
        mGridStartPoint_BottomLeft.mRow = lBlockPoint.y;

        PutMovementBlockerOnTurretArea(lBlockRows, lBlockColumns);

		InitTurretAnimation();

    }

	/// <summary>
	/// Captures the current localScale as full size and then drops to 25%, so it must run only once
	/// per turret.
	/// </summary>
	private void InitTurretAnimation()
	{
		mIsAnimationDone = false;
		mAnimationTimer = new TimerUtility();
		mAnimationTimer.StartTimer();
		mTurretOriginalScale = transform.localScale;
		mTurret75PercentScale = transform.localScale * .75f;
		mTurret25PercentScale = transform.localScale * .25f;
		transform.localScale = mTurret25PercentScale;
	}

	/// <summary>
	/// Linear growth: scale is 0.25 of the original plus 0.75 of the original times the fraction
	/// done. With mAnimationTime 2 and 1 second elapsed, the percentage is 50 and the scale is
	/// 0.625 of the original. Past mAnimationTime, the percentage clamps to 100 and
	/// mIsAnimationDone stops further calls from Update.
	/// </summary>
	private void AnimateTurretGrowEffect()
	{
		Vector3 lNewScale = Vector3.zero;
		float lPercentageCompleted = 0f;
		float lTimerInSeconds = mAnimationTimer.GetElapsedTimeFromStart();

		if (lTimerInSeconds <= mAnimationTime)
		{
			lPercentageCompleted = (lTimerInSeconds*100f)/mAnimationTime;
		}
		else
		{
			lPercentageCompleted = 100f;
			mIsAnimationDone = true;
		}

		lNewScale = (mTurret75PercentScale*(lPercentageCompleted/100f)) + mTurret25PercentScale;
		transform.localScale = lNewScale;
	}


    public override void DestroyObjects()
    {
        Destroy(mBulletInstance);

        // Cells are released before the list is cleared so the recorded positions are still
        // available.
        ReleaseCenipedeBlockArea();
        mArrayOfSavedEnvironmentObjects.Clear();
    }

    // Update is called once per frame
    protected override void Update()
    {
        base.Update();

		if (!mIsAnimationDone)
		{
			AnimateTurretGrowEffect();
		}
    }


    private void PutMovementBlockerOnTurretArea(int aGridRows, int aGridColumns)
    {
        GridPoint2D lCurentObjectPosition2D;
        for (int iRow = 0; iRow < aGridRows; iRow++)
        {
            for (int iColumns = 0; iColumns < aGridColumns; iColumns++)
            {
                lCurentObjectPosition2D.mColumn = mGridStartPoint_BottomLeft.mColumn + iColumns;
                lCurentObjectPosition2D.mRow = mGridStartPoint_BottomLeft.mRow + iRow;
                AddCentipedeBlockArea(lCurentObjectPosition2D);

            }
        }
    }

    private void AddCentipedeBlockArea(GridPoint2D aCurentObjectPosition2D)
    {
        // Records only cells that were empty, then marks every cell, so cells that already held
        // something remain after release.
        bool lHasObject = Environment.hasObject(aCurentObjectPosition2D.mColumn, aCurentObjectPosition2D.mRow);
        if (!lHasObject)
        {
            mArrayOfSavedEnvironmentObjects.Add(aCurentObjectPosition2D);
        }
        Environment.addObject(aCurentObjectPosition2D.mColumn, aCurentObjectPosition2D.mRow, false);

    }

    /// <summary>
    /// Deletes only cells recorded as empty when they were marked.
    /// </summary>
    private void ReleaseCenipedeBlockArea()
    {
        bool lIsMesh = false;
        for (int i = 0; i < mArrayOfSavedEnvironmentObjects.Count; i++)
        {
            GridPoint2D lCurentObjectPosition2D = (GridPoint2D)mArrayOfSavedEnvironmentObjects[i];
            Environment.DeleteObject(lCurentObjectPosition2D.mColumn, lCurentObjectPosition2D.mRow, lIsMesh);
        }
    }

}

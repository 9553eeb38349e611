/*
 * Weapon that walks back and forth along the grid's column axis. It reverses at screen edges,
 * gaps, mushrooms and destructable objects, and on air levels at any tile that is not a flower
 * top. It fires one bullet when created and, every frame, publishes a bullet start point just
 * ahead of itself through a static field on MushroomManBulletsController. When its detection
 * sphere touches an enemy or a centipede segment, it kills that target and sets its own life to
 * zero. OnInit must run before Update, because UpdateMovement relies on the direction vectors,
 * shadow instance and speed that OnInit sets.
 */
using UnityEngine;
using System.Collections;
using System.Runtime;

public class MushroomMan : BaseWeapon
{

	public GameObject mBullet_Prefab;
    private GameObject mBulletInstance;

    public GameObject mTurretShadow_Prefab;
    private GameObject mTurretShadowInstance;

    protected AnimComp mAnimationComponent;

	private ArrayList mArrayOfDebugObjects;

    private float mAttackPower;

    /// <summary>
    /// Unit vectors along the grid's column axis, built in OnInit from grid points (2,2) and (3,2).
    /// </summary>
    private Vector3 mLeftDirectionVector;
    private Vector3 mRightDirectionVector;

    private Vector3 mDirectionUnitVector;

    private float mMovementSpeed;

    /// <summary>
    /// Set on a kill in UpdateMovement and turned into mLife = 0 at the end of that same frame.
    /// </summary>
    private bool mDoSelfDestruct;

    /// <summary>
    /// Radius of the overlap check in UpdateMovement, also drawn by OnDrawGizmos.
    /// </summary>
    private float mMushroomDetectionSpehricalRadius;

    private Vector3 mUpDirectionUnitVector;

    /// <summary>
    /// Offset of 0.2 units along the row direction, added to the position to form the bullet start
    /// point.
    /// </summary>
    private Vector3 mGapBetweenMushroomManAndArrow;


    public GameObject mParticleEffectPrefab;
    private GameObject mParticleEffectInstance;

    private ArrowEffController mArrowEffectController;



    protected override void OnInit(Vector3 aStartPosition3D)
    {
        DebugLogger.DEBUG_INFO("Start Function of Mushroom Man-----------------------");

        mLife = 15.0f;
        mPosition3D = transform.position;

        mRightDirectionVector = (BehaviorStructs.getGridPoint(3, 2) - BehaviorStructs.getGridPoint(2, 2)).normalized;
        mLeftDirectionVector = (-(mRightDirectionVector));
        mUpDirectionUnitVector = (BehaviorStructs.getGridPoint(2, 2) - BehaviorStructs.getGridPoint(2, 1)).normalized;

        mGapBetweenMushroomManAndArrow = (mUpDirectionUnitVector * 0.2f);

        Vector3 lStartPosition = mPosition3D ;

        Quaternion lRotation = CommonData.GetQuaternionRotationFacingTowardsCamera();

        // create bullets 
        mBulletInstance = Instantiate(mBullet_Prefab, lStartPosition, lRotation) as GameObject;

        // The shadow sits at a fixed height of 0.3 under the walker, laid flat by the 90-degree X
        // rotation.
        Vector3 lShadowPosition = mPosition3D;
        lShadowPosition.y = 0.3f;
        lRotation = Quaternion.Euler(90, 45, 0);

        mTurretShadowInstance = Instantiate(mTurretShadow_Prefab, lShadowPosition, lRotation) as GameObject;


        // Speed passed to the bullet controller, fixed here rather than set through a public
        // field.
        float lSpeedMultiplicationConstant = 4.0f;
        MushroomManBulletsController lBulletController = mBulletInstance.GetComponent<MushroomManBulletsController>();
        if (lBulletController)
        {
            Vector3 lDirectionUnitVector = (BehaviorStructs.getGridPoint(2, 2) - BehaviorStructs.getGridPoint(2, 1)).normalized;
            lBulletController.Init(lStartPosition, lDirectionUnitVector, lSpeedMultiplicationConstant);
        }


        mMovementSpeed = 0.7f;
        // SetNewDirection also mirrors the X scale, so the walker starts heading left with its
        // prefab scale flipped once.
        SetNewDirection(mLeftDirectionVector);

        mDoSelfDestruct = false;
        mMushroomDetectionSpehricalRadius = 0.05f;

        if (mParticleEffectPrefab)
        {
            if (mParticleEffectInstance == null)
            {
                // Created only once and parented to the bullet, so it moves with the bullet.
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

        SetupAnimation();

    }

    /// <summary>
    /// Plays animation 0 from the AnimComp on this object, swapping in its material if one is
    /// returned.
    /// </summary>
    void SetupAnimation()
    {
        mAnimationComponent = this.gameObject.GetComponent<AnimComp>();
        Material lMaterial = mAnimationComponent.ApplyNewAnimation(0);
        if (lMaterial)
        {
            MeshRenderer lRendererComponent = this.gameObject.GetComponent<MeshRenderer>();
            lRendererComponent.sharedMaterial = lMaterial;
        }

        mAnimationComponent.StartAnim(true);
    }

    /// <summary>
    /// The bullet and shadow are separate objects, so they are destroyed explicitly here.
    /// </summary>
    public override void DestroyObjects()
    {
        Destroy(mBulletInstance);
        Destroy(mTurretShadowInstance);
    }

    // Update is called once per frame
    protected override void Update()
    {
        base.Update();
        UpdateMovement();
    }

    /// <summary>
    /// Every call toggles the sign of the X scale. The facing stays correct only if it is called
    /// once per real change of direction.
    /// </summary>
    void SetNewDirection(Vector3 aDirectionUnitVector)
    {
        mDirectionUnitVector = aDirectionUnitVector;
        transform.localScale = new Vector3(-(transform.localScale.x), transform.localScale.y, transform.localScale.z);
    }
    /// <summary>
    /// Logic of moving Mushroom Man from one cell of grid to another cell of grid.
    /// The position gets updated every frame; on hitting a bug or centipede
    /// the object destructs itself.
    /// </summary>
    void UpdateMovement()
    {
        // At 0.7 units per second and 60 frames per second, the step is about 0.012 units.
        mPosition3D += (mDirectionUnitVector * mMovementSpeed * Time.deltaTime);

        // The cell index is taken once after the step and reused by the air-level and boundary
        // checks, even after a reversal moves the position again.
        Vector2Int lIndex2D = BehaviorStructs.pointToIndexInt(mPosition3D);
		if(GameLogic.IsAirLevel)
		{
			
			E_TILE_TYPE lTileType = Environment.getBlockTileType(lIndex2D.x, lIndex2D.y);
			
			if(lTileType == E_TILE_TYPE.TILE_FLOWER_TOP)
			{
				//do nothing position is ok to go.
			}
			else
			{
				//change direction now
				mDirectionUnitVector = (-(mDirectionUnitVector));
				SetNewDirection(mDirectionUnitVector);
				mPosition3D += (mDirectionUnitVector * mMovementSpeed * Time.deltaTime);
			}
		}


        // The left edge or a left gap forces rightward travel. The mirror is applied only when not
        // already heading right, but the extra step is taken whenever this condition holds.
        if ((lIndex2D.x <= CommonData.MOST_LEFT_COLUMN_ON_SCREEN) || (BehaviorStructs.isGap(lIndex2D.x, lIndex2D.y, BehaviorStructs.MoveDir.LEFT)))
        {
            DebugLogger.DEBUG_INFO("LEFT BOUNDARYHIT ");
            if (mDirectionUnitVector != mRightDirectionVector)
                SetNewDirection(mRightDirectionVector);
            mPosition3D += (mDirectionUnitVector * mMovementSpeed * Time.deltaTime);
            
        }

        // Mirror of the left check: the right edge or a right gap forces leftward travel.
        if ((lIndex2D.x >= CommonData.MOST_RIGHT_COLUMN_ON_SCREEN) || (BehaviorStructs.isGap(lIndex2D.x, lIndex2D.y, BehaviorStructs.MoveDir.RIGHT)))
        {
            DebugLogger.DEBUG_INFO("RIGHT BOUNDARY HIT");
            if (mDirectionUnitVector != mLeftDirectionVector)
                SetNewDirection(mLeftDirectionVector);
            mPosition3D += (mDirectionUnitVector * mMovementSpeed * Time.deltaTime);
           
        }

        // The first collider with one of the four tags decides the outcome and ends the loop.
        // Other hits are skipped.
        Collider[] lHitColliders = Physics.OverlapSphere(mPosition3D, mMushroomDetectionSpehricalRadius);

        foreach (Collider lCollider in lHitColliders)
        {
            if (lCollider != null)
            {
                if (lCollider.tag == CommonData.ENTITY_TAGS[(int)CommonData.TAGS.TAG_MUSHROOM])
                {
                    mDirectionUnitVector = (-(mDirectionUnitVector));
                    SetNewDirection(mDirectionUnitVector);
                    break;
                }
                else if (lCollider.tag == CommonData.ENTITY_TAGS[(int)CommonData.TAGS.TAG_DESTRUCTABLE_OBJECT])
                {
                    DebugLogger.DEBUG_INFO("--------------WOOT FOUND A DESTRUCTABLE OBJECT----------------------");
                    mDirectionUnitVector = (-(mDirectionUnitVector));
                    SetNewDirection(mDirectionUnitVector);
                    break;
                }
                else if (lCollider.tag == CommonData.ENTITY_TAGS[(int)CommonData.TAGS.TAG_ENEMY])
                {
                    // Enemy and centipede hits kill the target, and the walker then ends itself
                    // through mLife below.
                    AchievementManager.tryAchievementMasterOfDelegation(1);
                    BugsBehavior.killBug(lCollider.gameObject, false);
                    mDoSelfDestruct = true;
                    break;
                }
                else if (lCollider.tag == CommonData.ENTITY_TAGS[(int)CommonData.TAGS.TAG_CENTIPEDE])
                {
                    AchievementManager.tryAchievementMasterOfDelegation(1);
                    MoveControl.killCentipedeSegment(lCollider.gameObject, false);
                    mDoSelfDestruct = true;
                    break;
                }
            }
        }

        // The transform, shadow and bullet start point are all written from mPosition3D after
        // every adjustment made this frame.
        transform.position = mPosition3D;

        Vector3 lShadowPosition = mPosition3D;
        lShadowPosition.y = 0.3f;
        mTurretShadowInstance.transform.position = lShadowPosition;

        // update start position for bullet - always
        MushroomManBulletsController.mNewStartingPointForBullets = mPosition3D + mGapBetweenMushroomManAndArrow;

        // The walker still completes this frame's movement and bullet-point update before its life
        // is zeroed.
        if (mDoSelfDestruct)
        {
            mLife = 0;
        }

    }

    /// <summary>
    /// Filled sphere at the detection radius around mPosition3D.
    /// </summary>
    void OnDrawGizmos()
    {
        Gizmos.DrawSphere(mPosition3D, mMushroomDetectionSpehricalRadius);
    }
}

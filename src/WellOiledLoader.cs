using System.Collections;
using UnityEngine;

/// <summary>
/// Power-up which shoots three arrows side by side (middle, left and right) upwards from the gnome's position while
/// the player is shooting.
/// </summary>
public class WellOiledLoader : BaseWeapon
{
    /// <summary>
    /// Never read or written in this class.
    /// </summary>
    private float mOriginalProjectileSpeedForWellOiledLoader;
    public GameObject mBullet_Prefab;

    /// <summary>
    /// Instances of the arrows.
    /// </summary>
    private ArrayList mArrayOfBulletInstances;

    /// <summary>
    /// Speed of the arrows.
    /// </summary>
    public float mBulletSpeed;


    private Vector3 mDirectionUnitVectorLeft;
    private Vector3 mDirectionUnitVectorRight;
    private Vector3 mDirectionUnitVectorUp;
    private Vector3 mStartPositionBullet1;
    private Vector3 mStartPositionBullet2;
    private Vector3 mStartPositionBullet3;
    public float mGapBetweenBullets;

    /// <summary>
    /// Initialize all the data relation to position of the arrows and how to spawn in a specific path with specific
    /// data.
    /// </summary>
    /// <param name="aStartPosition3D"></param>
    protected override void OnInit(Vector3 aStartPosition3D)
    {
        DebugLogger.DEBUG_INFO("--------Well Oiled Loader Called-------------------");
        // Life is 5 seconds and counts down only while the gnome is shooting.
        mLife = 5.0f;
        mPosition3D = aStartPosition3D;
        mArrayOfBulletInstances = new ArrayList();

        //Calculation 1
        //Calculate the rotation facing towards the camera.
        Quaternion rotationInFacingTowardsCamera = CommonData.GetQuaternionRotationFacingTowardsCamera();

        //Calculation 2
        //Calculating the distance between the arrows.
        float distanceBetweenProjectiles = mGapBetweenBullets;
        
        //Calculation 3
        //Calculate the direction of the projectiles/arrows based on the grid.
        mDirectionUnitVectorLeft = (BehaviorStructs.getGridPoint(2, 2) - BehaviorStructs.getGridPoint(3, 2)).normalized;
        // Right is the exact negation of left, so the side arrows are symmetric about the middle
        // one.
        mDirectionUnitVectorRight = (BehaviorStructs.getGridPoint(3, 2) - BehaviorStructs.getGridPoint(2, 2)).normalized;
        mDirectionUnitVectorUp = (BehaviorStructs.getGridPoint(2, 4) - BehaviorStructs.getGridPoint(2, 2)).normalized;

        //Calculation 4
        //Calculate the start positions by adding the left and right offsets to the original point.
        mStartPositionBullet1 = mPosition3D;                                                //Position of middle arrow
        // With mGapBetweenBullets = 0.5 and a gnome at x = 0, the arrows start at offsets -0.5, 0
        // and +0.5 along the grid's row direction.
        mStartPositionBullet2 = mPosition3D + mDirectionUnitVectorLeft * distanceBetweenProjectiles;    //Position of left arrow
        mStartPositionBullet3 = mPosition3D + mDirectionUnitVectorRight * distanceBetweenProjectiles;   //Position of right arrow

        //Calculation 5
        //Instantiating the objects based on the data calculated above.
        GameObject bullet1 = Instantiate(mBullet_Prefab, mStartPositionBullet1, rotationInFacingTowardsCamera) as GameObject;
        float ProjectileSpeed = mBulletSpeed;
        WellOiledLoaderBulletController lBulletController = bullet1.GetComponent<WellOiledLoaderBulletController>();
        // A bullet is added to the list only if its prefab has the controller, so the list can
        // hold fewer than three entries.
        if (lBulletController)
        {
            lBulletController.Init(mStartPositionBullet1, mDirectionUnitVectorUp, E_DIRECTION.E_DIRECTION_UP, ProjectileSpeed);
            mArrayOfBulletInstances.Add(bullet1);
        }

        GameObject bullet2 = Instantiate(mBullet_Prefab, mStartPositionBullet2, rotationInFacingTowardsCamera) as GameObject;
        WellOiledLoaderBulletController lBulletController1 = bullet2.GetComponent<WellOiledLoaderBulletController>();
        if (lBulletController1)
        {
            lBulletController1.Init(mStartPositionBullet2, mDirectionUnitVectorUp, E_DIRECTION.E_DIRECTION_UP,
                ProjectileSpeed);
            mArrayOfBulletInstances.Add(bullet2);
        }

        GameObject bullet3 = Instantiate(mBullet_Prefab, mStartPositionBullet3, rotationInFacingTowardsCamera) as GameObject;
        WellOiledLoaderBulletController lBulletController2 = bullet3.GetComponent<WellOiledLoaderBulletController>();
        if (lBulletController2)
        {
            lBulletController2.Init(mStartPositionBullet3, mDirectionUnitVectorUp, E_DIRECTION.E_DIRECTION_UP,
                ProjectileSpeed);
            mArrayOfBulletInstances.Add(bullet3);
        }
    }

    /// <summary>
    /// Never called here, so the gnome's default shooting keeps running alongside these arrows.
    /// </summary>
    void StopAndResetDefaultProjecitleShooting()
    {
        GnomeController lGnomeController = GameLogic.Gnome.GetComponent<GnomeController>();
        lGnomeController.stopShootingProjectiles();
    }

    void ResumeProjectileShooting()
    {
        GnomeController lGnomeController = GameLogic.Gnome.GetComponent<GnomeController>();
        lGnomeController.resumeShootingProjectiles();
    }

    /// <summary>
    /// Decrement the life while the gnome is shooting.
    /// </summary>
    protected override void Update()
    {
        //If the gnome is shooting then decrease the life
        if (GameLogic.sGnomeController.isShooting)
        {
            // Life drains only while the gnome is shooting, scaled by SpeedScaleFactor like the
            // other power-ups.
            mLife -= Time.deltaTime * GameLogic.SpeedScaleFactor;
            CalculateBulletMovementLogic();
        }

        //Check to not go below 0.0f
        if (mLife <= 0.0f)
        {
            mLife = 0.0f;
        }
    }

    /// <summary>
    /// Release all the arrows, destroy their objects and resume the default shooting.
    /// </summary>
    public override void DestroyObjects()
    {
        for (int i = 0; i < mArrayOfBulletInstances.Count; i++)
        {
            //Get the arrow instance
            GameObject lBullets = mArrayOfBulletInstances[i] as GameObject;
            //Get the controller of the arrow
            WellOiledLoaderBulletController bulletController = lBullets.GetComponent<WellOiledLoaderBulletController>();
            //Call bullet deinitializer logic for each bullets
            bulletController.DestroyObjects();
            //Release the bullet instance
            Destroy(lBullets);
        }

        //Clear the bullet list
        mArrayOfBulletInstances.Clear();
        // After this the list is null, so a later Update that reaches CalculateBulletMovementLogic
        // would throw; DestroyObjects must be the last call.
        mArrayOfBulletInstances = null;

        ResumeProjectileShooting();
    }

    /// <summary>
    /// Respawns the arrows from the gnome's position once none of them is active.
    /// </summary>
    void CalculateBulletMovementLogic()
    {
        // Respawn positions follow the gnome each frame, so a new volley fires from wherever the
        // player now stands.
        mPosition3D = GameLogic.Gnome.transform.position;

        bool isActive = false;
        int activeBulletCount = 0;
        int k = 2;
        int totalCount = 0;

        for(int i = 0; i < mArrayOfBulletInstances.Count; i++)
        {
            GameObject lBulletInstance = mArrayOfBulletInstances[i] as GameObject;
            //Launch bullet movement calculation
            WellOiledLoaderBulletController bulletController = lBulletInstance.GetComponent<WellOiledLoaderBulletController>();
            isActive = bulletController.IsActive();
            if (isActive)
            {
                ++activeBulletCount;
            }
        }

        mStartPositionBullet1 = mPosition3D;
        mStartPositionBullet2 = mPosition3D + mDirectionUnitVectorLeft * mGapBetweenBullets;
        mStartPositionBullet3 = mPosition3D + mDirectionUnitVectorRight * mGapBetweenBullets;

        Vector3 startPos = Vector3.zero;
        // All three arrows are respawned together only when none is still in flight, so volleys
        // never overlap.
        if(activeBulletCount < 1)
        {
            for (int i = 0; i < mArrayOfBulletInstances.Count; i++)
            {
                GameObject lBulletInstance = mArrayOfBulletInstances[i] as GameObject;

                //Launch bullet movement calculation
                WellOiledLoaderBulletController bulletController = lBulletInstance.GetComponent<WellOiledLoaderBulletController>();
                if (!bulletController.IsActive())
                {
                    // The list index picks the slot: 0 middle, 1 left, 2 right; this holds only
                    // while all three controllers were found in OnInit.
                    if (i == 0)
                    {
                        startPos = mStartPositionBullet1;
                    }
                    else if (i == 1)
                    {
                        startPos = mStartPositionBullet2;
                    }
                    else if (i == 2)
                    {
                        startPos = mStartPositionBullet3;
                    }
                    bulletController.SpawnNewBullet(startPos, mDirectionUnitVectorUp, E_DIRECTION.E_DIRECTION_UP);
                }
                ++totalCount;
            }
        }
    }
}

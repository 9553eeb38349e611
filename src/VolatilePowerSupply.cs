using UnityEngine;

/// <summary>
/// Handles the turret power-up called Volatile Power Supply. It spawns the turret in front of the camera, takes over
/// the gnome's arrow shooting while it is alive and keeps spawning new bullets upwards.
/// </summary>
public class VolatilePowerSupply : BaseWeapon
{
    /// <summary>
    /// Gnome controller reference.
    /// </summary>
    private GnomeController mGnomeController;

    /// <summary>
    /// Public prefab of the arrows.
    /// </summary>
    public GameObject mBullet_Prefab;

    /// <summary>
    /// Spawned instance of the turret/bullet prefab.
    /// </summary>
    private GameObject mBulletInstance;

    /// <summary>
    /// Speed of the projectiles or arrows.
    /// </summary>
    public float mBulletSpeed;

    /// <summary>
    /// Controller of the arrow or projectiles.
    /// </summary>
    private VolatilePowerSupplyBulletsController mBulletController;

    /// <summary>
    /// Moving towards up, hence this is the unit vector in the camera view.
    /// </summary>
    private Vector3 mDirectionUnitVectorUp;

    /// <summary>
    /// Start fire and set the initial properties, then stop the gnome's default projectile shooting.
    /// </summary>
    /// <param name="aStartPosition3D"></param>
    protected override void OnInit(Vector3 aStartPosition3D)
    {
        DebugLogger.DEBUG_INFO("Start Function of Volatile power supply-----------------------");
        mLife = 15.0f;
        mPosition3D = GameLogic.Gnome.transform.position;

        //Alter the default speed by the scaling factor for enhanced.
        mBulletSpeed = 10.0f * this.mActionRate;

        // Unit vector pointing up the grid, taken from grid column 2 between rows 2 and 4, so
        // arrows follow the grid rather than world axes.
        mDirectionUnitVectorUp = (BehaviorStructs.getGridPoint(2, 4) - BehaviorStructs.getGridPoint(2, 2)).normalized;

        Vector3 startPosition = mPosition3D;
        //Move the turret forward along the camera direction.
        Vector3 lTurretForward = Camera.mainCamera.transform.forward.normalized;
        // Puts the turret 1.4 units ahead of the gnome along the camera's view direction; y is
        // then forced to 0.3 whatever the gnome's height.
        startPosition += lTurretForward * 1.4f;

        //Lift up the turret.
        startPosition.y = 0.3f;

        //Rotation facing towards the camera.
        Quaternion rotation = CommonData.GetQuaternionRotationFacingTowardsCamera();

        //Spawn the turret
        mBulletInstance = Instantiate(mBullet_Prefab, startPosition, rotation) as GameObject;
        mBulletController = mBulletInstance.GetComponent<VolatilePowerSupplyBulletsController>();
        if (mBulletController)
        {
            // The controller's initial direction comes from rows 1 to 2, while later respawns use
            // mDirectionUnitVectorUp from rows 2 to 4.
            Vector3 bulletMovementDirection = (BehaviorStructs.getGridPoint(2, 2) - BehaviorStructs.getGridPoint(2, 1)).normalized;
            mBulletController.Init(startPosition, bulletMovementDirection, mBulletSpeed, mActionRadiusFactor);
        }
        // Default shooting is stopped only after the turret exists, so the gnome keeps firing if
        // anything above throws first.
        StopAndResetProjecitleShooting();
    }

    /// <summary>
    /// Stop the gnome's default projectile shooting.
    /// </summary>
    void StopAndResetProjecitleShooting()
    {
        GnomeController lGnomeController = GameLogic.Gnome.GetComponent<GnomeController>();
        lGnomeController.stopShootingProjectiles();
    }

    /// <summary>
    /// Resume the old behavior of the arrows
    /// </summary>
    void ResumeProjectileShooting()
    {
        GnomeController lGnomeController = GameLogic.Gnome.GetComponent<GnomeController>();
        lGnomeController.resumeShootingProjectiles();
    }

    /// <summary>
    /// Resume default shooting and destroy the bullets.
    /// </summary>
    public override void DestroyObjects()
    {
        // Default shooting is restored before the bullets are destroyed, so it resumes even if
        // bullet cleanup throws.
        ResumeProjectileShooting();

        mBulletController.DestroyObjects();
        Object.DestroyObject(mBulletInstance);
    }

    /// <summary>
    /// Decrement the life while firing arrows is allowed.
    /// </summary>
    protected override void Update()
    {
        //If firing arrows is allowed then decrement the life.
        if (GameLogic.sGnomeController.mDoAllowFiringArrowsNow)
        {
            // Life drains only while arrows may be fired, so a paused or blocked gnome keeps the
            // full 15 seconds; SpeedScaleFactor makes it drain faster in sped-up play.
            mLife -= Time.deltaTime * GameLogic.SpeedScaleFactor;
            CalculateBulletMovementLogic();
        }

        //Check if mLife is not below 0.0f
        if (mLife < 0.0f)
            mLife = 0.0f;

        //Create string used for timer-like (it's not a timer, but a displayed alternative)
        mTimerString = string.Format(@"{0:0}", mLife);
    }

    /// <summary>
    /// Spawn a new bullet from the gnome's position when the previous one is no longer active.
    /// </summary>
    void CalculateBulletMovementLogic()
    {
        //If the bullet is not active, spawn a new one.
        if (!mBulletController.IsActive())
        {
            // Each new bullet starts from the gnome's current position, not from where the turret
            // was spawned.
            mPosition3D = GameLogic.Gnome.transform.position;
            mBulletController.SpawnNewBullet(mPosition3D, mDirectionUnitVectorUp, E_DIRECTION.E_DIRECTION_UP);
        }
    }
}

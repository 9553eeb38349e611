/*
 * Turns the gnome's shot into a spread of two or four arrow projectiles for a limited span of
 * shooting time, and tracks which kinds of bug are killed during that span for an achievement.
 * Start sets the weapon's life, builds the arrows for the current upgrade level, registers each
 * with BugsBehavior and MoveControl, and scales the shared fire time by the action rate;
 * DestroyObjects undoes each of those changes and removes the arrows. Update drains life only
 * while the gnome is shooting and stops the achievement tracking once life runs out. The static
 * AddKilledBugTypes fills a shared three-slot table of distinct bug types and unlocks the
 * achievement when the last slot is filled.
 */
using UnityEngine;
using System;

public class BeamSplitter : BaseWeapon
{  
  
    public GameObject mArrow_Prefab;   
    
    /// <summary>
    /// Number of filled slots in mArrowProjectileInstances; the registration loop and
    /// DestroyAllProjectiles walk exactly this many slots, so it must match what
    /// CreateAllProjectiles built.
    /// </summary>
    private int mCurrentMaxProjectilesCount;
    private const int MAX_PROJECTILES_COUNT = 4;
      
    /// <summary>
    /// Slot i holds the arrow created with ID i+1; the array is sized for the four-arrow layout.
    /// </summary>
    private GameObject[] mArrowProjectileInstances = new GameObject[MAX_PROJECTILES_COUNT];
    
    /// <summary>
    /// Spawn offset size: one arrow of each pair starts at (-0.1, 0, 0.1) from the weapon and the
    /// other at (0.1, 0, -0.1).
    /// </summary>
    private static float mGapBetweenSplit = 0.1f;
    
    private bool mBeamSplitterDestroyed;
    
    //achievement related fields
    public static  bool sIsCheckingAchieve = false;
    public static int sTypeNumber = 3;
    /// <summary>
    /// Shared by all instances: each of the sTypeNumber slots holds one distinct bug type, and 0
    /// marks an empty slot.
    /// </summary>
    protected static int[] sBugTypes = new int[sTypeNumber];
    
    protected override void OnInit(Vector3 aStartPosition3D)
    {
        // Dual-arrow default; CreateAllProjectiles overwrites it for each upgrade level.
        mCurrentMaxProjectilesCount = 2;
    }

    private void Awake()
    {
    }



    /// <summary>
    /// Handler for each arrow's PositionNeedReset event; it only logs the sender's name.
    /// </summary>
    public void OnProjectilePositionSet(System.Object sender, EventArgs e)
    {
        DebugLogger.DEBUG_INFO("My child reset position: " + (sender as GameObject).name);
    }

    /// <summary>
    /// Spawns one arrow at the weapon position plus aPositionOffset and gives it to the gnome. The
    /// flight direction is the normalized difference between the world positions of the two grid
    /// points, so a start of (3,2) and an end of (2,50) gives a mostly forward vector leaning one
    /// column sideways. Auto-fire is off, and bNewDir is set together with the new direction.
    /// </summary>
    private void CreateProjectile(int index, GridPoint aStartPoint, GridPoint aEndPoint, Vector3 aPositionOffset)
    {
        Vector3 projectilePosition = transform.position + aPositionOffset;

        mArrowProjectileInstances[index] = Instantiate(mArrow_Prefab, projectilePosition, 
            Quaternion.Euler(0.0f, 315.0f, 270.0f)) as GameObject;

        ProjectileController lProjectileControllerScript = mArrowProjectileInstances[index].GetComponent<ProjectileController>();
        lProjectileControllerScript.PositionOffset = aPositionOffset;

        lProjectileControllerScript.mProjectileOwnerObject = GameLogic.Gnome;

        // Always disable auto-fire
        lProjectileControllerScript.isAutomaticFire = false;

        // DestroyAllProjectiles removes this subscription again before the object is destroyed.
        mArrowProjectileInstances[index].GetComponent<ProjectileController>().PositionNeedReset += OnProjectilePositionSet;
        
        lProjectileControllerScript.bNewDir = true;
        lProjectileControllerScript.normalizedNewProjectileDir = (BehaviorStructs.getGridPoint(aEndPoint.x, aEndPoint.y) - 
                                                             BehaviorStructs.getGridPoint(aStartPoint.x, aStartPoint.y)).normalized;

        lProjectileControllerScript.becomeGnomeProjectile();        
        // IDs are one-based, so slot 0 gets ID 1.
        lProjectileControllerScript.SetProjectileID(index+1);
        
    }
    
    /// <summary>
    /// Picks the arrow layout from mUpgradeLevel, sets mCurrentMaxProjectilesCount to match, and
    /// passes a level-specific value to SetMaxCountProjectiles. It then registers every created
    /// arrow for collision handling. Each pair starts one column apart and aims one column across,
    /// so the two arrows fan out. A nearer end row widens the fan: ending at row 12 instead of row
    /// 50 keeps the one-column sideways step but shortens the forward span from 48 rows to 10.
    /// </summary>
    private void CreateAllProjectiles()
    {
         GnomeController lGnomeControllerScript = GameLogic.Gnome.GetComponent<GnomeController>();
         GridPoint lGridPoint1 = new GridPoint(3, 2);
         GridPoint lGridPoint2 = new GridPoint(2, 2);
         
        // Only levels 0 to 4 have a case; any other level creates no arrows here.
        switch (mUpgradeLevel)
        {
            case 0: // Dual Arrow
                mCurrentMaxProjectilesCount = 2;
                
                CreateProjectile(0, lGridPoint1, new GridPoint(2, 50), new Vector3(-mGapBetweenSplit, 0, mGapBetweenSplit));
                CreateProjectile(1, lGridPoint2, new GridPoint(3, 50), new Vector3(+mGapBetweenSplit, 0, -mGapBetweenSplit));
                
                lGnomeControllerScript.SetMaxCountProjectiles(0);
                
                break;
                
            case 1: // Dual Arrow
                mCurrentMaxProjectilesCount = 2;
                
                CreateProjectile(0, lGridPoint1, new GridPoint(2, 50), new Vector3(-mGapBetweenSplit, 0, mGapBetweenSplit));
                CreateProjectile(1, lGridPoint2, new GridPoint(3, 50), new Vector3(+mGapBetweenSplit, 0, -mGapBetweenSplit));
                
                lGnomeControllerScript.SetMaxCountProjectiles(0);
                break;
                
            case 2: // Dual Arrow
                mCurrentMaxProjectilesCount = 2;
                
                CreateProjectile(0, lGridPoint1, new GridPoint(2, 12), new Vector3(-mGapBetweenSplit, 0, mGapBetweenSplit));
                CreateProjectile(1, lGridPoint2, new GridPoint(3, 12), new Vector3(+mGapBetweenSplit, 0, -mGapBetweenSplit));
                
                lGnomeControllerScript.SetMaxCountProjectiles(1);
                break;
                
            // Levels 3 and 4 add a second pair in slots 2 and 3. These reuse the same start points
            // and offsets but aim at a farther row (40 or 30), so the four arrows form a wide pair
            // aimed at row 12 and a narrower pair.
            case 3: // Four Arrow
                mCurrentMaxProjectilesCount = 4;
                
                CreateProjectile(0, lGridPoint1, new GridPoint(2, 12), new Vector3(-mGapBetweenSplit, 0, mGapBetweenSplit));
                CreateProjectile(1, lGridPoint2, new GridPoint(3, 12), new Vector3(+mGapBetweenSplit, 0, -mGapBetweenSplit));

                CreateProjectile(2, lGridPoint1, new GridPoint(2, 40),  new Vector3(-mGapBetweenSplit, 0, mGapBetweenSplit));
                CreateProjectile(3, lGridPoint2, new GridPoint(3, 40),  new Vector3(+mGapBetweenSplit, 0, -mGapBetweenSplit));
                lGnomeControllerScript.SetMaxCountProjectiles(0);
                break;
                
            case 4: // Four Arrow
                mCurrentMaxProjectilesCount = 4;
                
                CreateProjectile(0, lGridPoint1, new GridPoint(2, 12),          new Vector3(-mGapBetweenSplit, 0, mGapBetweenSplit));
                CreateProjectile(1, lGridPoint2, new GridPoint(3, 12),          new Vector3(+mGapBetweenSplit, 0, -mGapBetweenSplit));
                CreateProjectile(2, lGridPoint1, new GridPoint(2, 30), new Vector3(-mGapBetweenSplit, 0, mGapBetweenSplit));
                CreateProjectile(3, lGridPoint2, new GridPoint(3, 30), new Vector3(+mGapBetweenSplit, 0, -mGapBetweenSplit));
                
                lGnomeControllerScript.SetMaxCountProjectiles(1);
                break;
        }
                                
        // Add newly created projectiles to collision handling buffer
        for (int i = 0; i < mCurrentMaxProjectilesCount; ++i)
        {
            ProjectileController lProjController = mArrowProjectileInstances[i].GetComponent<ProjectileController>();
            BugsBehavior.addProjectile(lProjController);
            MoveControl.addProjectile(lProjController);
            
            // While the weapon lasts, each arrow uses this fire sound; DestroyAllProjectiles
            // switches it back to Arrow_Fire_12.
            lProjController.SetCurrentProjectileSound("VolatilePowerSupply_Fire");
        }
    }

    
    
    
    /// <summary>
    /// Reverses CreateAllProjectiles for each filled slot: it unhooks the event, restores the
    /// sound, removes the arrow from both collision lists and destroys the object. Empty slots are
    /// skipped.
    /// </summary>
    private void DestroyAllProjectiles()
    {
        for (int i = 0; i < mCurrentMaxProjectilesCount; ++i)
        {
            if (null == mArrowProjectileInstances[i])
            {
                continue;
            }

            mArrowProjectileInstances[i].GetComponent<ProjectileController>().PositionNeedReset -= OnProjectilePositionSet;
            ProjectileController lProjController = (ProjectileController) (mArrowProjectileInstances[i].GetComponent("ProjectileController"));
            
            lProjController.SetCurrentProjectileSound("Arrow_Fire_12");
            
            BugsBehavior.removeProjectile(lProjController);
            MoveControl.removeProjectile(lProjController);
            GameObject.Destroy(mArrowProjectileInstances[i]);            
        }

    }
    
    /// <summary>
    /// Runs after OnInit; a life that is not positive falls back to 5.
    /// </summary>
    protected override void Start()
    {
        if (mLife <= 0.0f)
        {
            mLife = 5.0f;
        }
        mBeamSplitterDestroyed = false;
        
        Quaternion projectileRotation = CommonData.GetQuaternionRotationFacingTowardsCamera();   
        
        CreateAllProjectiles();
        // The fire-time multiplier is static and shared, so it stays changed until DestroyObjects
        // restores the default; an action rate of 2 gives 0.5.
        ProjectileController.FireTimeMultiplier = 1.0f / mActionRate;
        
        //achievement related init
        if (!AutoSaveManager.Instance.isAchievementAchieved(1))
        {
            // Tracking starts only while achievement 1 is still locked, and the shared table is
            // cleared so kills from an earlier use don't count.
            sIsCheckingAchieve = true;
            //initialize the typeNumber we will have
            for (int i = 0; i < sTypeNumber; ++i)
            {
            	//empty is zero, so we can check it out by checking == 0
                sBugTypes[i] = 0;
            }
        }
    }
    
    /// <summary>
    /// Undoes the weapon's effects in this order: shared fire time, then the gnome's projectile
    /// cap, then the arrows themselves.
    /// </summary>
    public override void DestroyObjects()
    {
        ProjectileController.RestoreDefaultFireTimeMultiplier();

        GnomeController lGnomeControllerScript = GameLogic.Gnome.GetComponent<GnomeController>();
        lGnomeControllerScript.RestoreDefaultMaxCountProjectiles();
        
        DestroyAllProjectiles();
    }
    
    /// <summary>
    /// Life counts down only on frames where the gnome is shooting, scaled by the game speed; with
    /// a factor of 1, the default 5 lasts five seconds of shooting. At zero, life clamps and the
    /// achievement count stops, but nothing here removes the weapon.
    /// </summary>
    protected override void Update() 
    {
        if (GameLogic.sGnomeController.isShooting)
        {
            mLife = mLife - Time.deltaTime * GameLogic.SpeedScaleFactor;
        }

        if (mLife <= 0.0f)
        {
            mLife = 0.0f;
            sIsCheckingAchieve = false;
        }
    }
    
    
    public static bool IsCheckingAchievement()
    {
        return sIsCheckingAchieve;
    }
    
    /// <summary>
    /// Records a newly killed bug type. Type 0 is ignored so it can't be mistaken for an empty
    /// slot. The scan stops at the first slot that already holds the type, or at the first empty
    /// slot, which takes it; filling the last slot unlocks the split-beam achievement. Trace: kills
    /// cast to 5, 27, 28 and 9 fill the slots as 5, 28, 9 and unlock on 9. Once all slots are full,
    /// a new type changes nothing.
    /// </summary>
    public static void AddKilledBugTypes(E_BUG_TYPE type)
    {
        if (!sIsCheckingAchieve || (int) type == 0)
        {
            return;
        }

        int tempType = (int) type;
        /*
         * In this game, most bugs have heads and body, what we want to check is if all on screen bugs has been killed, no matter what it is 'head' or 'body'
         * but if we take what passed by projectiles (ProjectileController.markBugAsKilled()) as bug type, it would be (head, body, head, body ...)
         * So we need to map head and body to a single type to make the calculation correct
         */
        if (27 <= tempType && 28 >= tempType)
        {
            tempType = 28;
        }
        
        for (int i = 0; i < sTypeNumber; ++i)
        {
            if (sBugTypes[i] == tempType)
            {
                break;
            }
            
            if (sBugTypes[i] == 0)
            {
                sBugTypes[i] = tempType;
                
                DebugLogger.DEBUG_INFO("checking achievement BeamSplitter: Bug type " + type);
                
                if (i == sTypeNumber - 1)
                {
                    AchievementManager.unlockAchievement(string.Empty, ACHIEVEMENT_TYPES.ACHIEVEMENT_SPLIT_BEAM, 0f);
                }
                
                break;
            }
        }
    }

    /// <summary>
    /// Column and row pair, turned into a world position through BehaviorStructs.getGridPoint.
    /// </summary>
    private struct GridPoint
    {
        public int x, y;

        public GridPoint(int _x, int _y)
        {
            x = _x;
            y = _y;   
        }
    }
}

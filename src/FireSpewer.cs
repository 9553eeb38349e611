/*
 * Replaces the gnome's shots with a swaying flame that follows the gnome and destroys what lies in
 * a short strip in front of it. OnInit places the flame effect, starts the damage timer and the
 * looping sound, and stops the gnome's normal projectile fire; DestroyObjects resumes that fire
 * and removes the effect. Each Update swings the flame and moves it to the gnome. Unless the gnome
 * is dead, it also kills insects in three overlap spheres every frame, while mushrooms in the same
 * spheres are damaged once per half-second interval. OnGnomeDied and OnGnoneComeBackToLife toggle
 * the effect, the sound and the damage together.
 */
using UnityEngine;
using System;
using System.Collections;

public class FireSpewer : BaseWeapon
{
    // Dragon Flame
    public GameObject mFlameFx_Prefab;
    private GameObject mDragonFlameInstance;
    private Vector3 mDragonFlameCollisionEffectPosition;
    
    // Sphere Collision
    private int mNumberOfCollisionSpheres;    
    private GridPoint2D mGridStartPoint;
    private ArrayList mArrayOfDebugObjects;
    
    private float mSnapDragonStartTime;
    private float mTimeIntervalBetweenApplyDamage;
    private TimerUtility mDamageTimer;
    private bool mWeaponEffectStarted;
    
    private Vector3 mCenterPointOfCollider;
    private Vector3 mCollisionBoxSize;
    private float mColliderRadius;
    
    private ArrayList mArrayOfSavedEnvironmentObjects;
    private float mAttackPower;
    
    private float mSphericalRadius;
    private float mPreviousProjectileSpeed;
    
    private Vector3 mFrontDirectionVector;
    private Vector3 mGapBetweenGnomeAndFlameEffect;
    private float mFlameRotationAngleX;
    private float mFlameRotationAngleY;
    public float mMinFlameRotationAngleY;
    public float mMaxFlameRotationAngleY;
    public float mFlameRotationSpeed;
    private bool mFlameRotationDirectionToggle;
    
    private float mGapBeteenSpheres;
    
    private bool mGnomeIsDead;
    
    protected override void OnInit(Vector3 aStartPosition3D) 
    {
        DebugLogger.DEBUG_INFO("Start Function of Fire Spewer WORK-----------------------");
        mLife = 25.0f;
        mPosition3D = transform.position;
            
        // The forward direction is one grid row, from (2,2) to (2,3), in world space; only its
        // normalized form is used to place the spheres and the effect offset.
        mFrontDirectionVector = BehaviorStructs.getGridPoint(2, 3) - 
                                BehaviorStructs.getGridPoint(2, 2);
                                    
        mGapBetweenGnomeAndFlameEffect = mFrontDirectionVector.normalized * 1.0f;
        
        
        mDragonFlameCollisionEffectPosition = mPosition3D + mGapBetweenGnomeAndFlameEffect;
        
        //Initializing Sphere Colliders
        mNumberOfCollisionSpheres = 3;   
        
        //Gnome is Alive
        mGnomeIsDead = false;
        
        //Fire Rotation Initialization
        mFlameRotationAngleX = 90;
        mFlameRotationAngleY = 45;
        
        // The starting pose tilts the effect 90 degrees around X and puts it at 45 degrees, midway
        // through the Y sweep.
        Quaternion rotationQuaternion = Quaternion.identity * Quaternion.Euler(mFlameRotationAngleX, mFlameRotationAngleY 
                                        ,0.0f);                
        
        //Flame Effect Instantiation
        mDragonFlameInstance = Instantiate(mFlameFx_Prefab, mPosition3D, rotationQuaternion) as GameObject;
        
        mDamageTimer = new TimerUtility();
        mDamageTimer.StartTimer();
        mAttackPower = 1.0f;
        // Mushrooms take at most one hit per sphere they touch every 0.5 seconds, while insects
        // are killed on contact every frame.
        mTimeIntervalBetweenApplyDamage = 0.5f;
        mSphericalRadius = 0.4f;
        // These overwrite the public inspector values, so the sweep is 25 to 65 degrees; only
        // mFlameRotationSpeed keeps its inspector value.
        mMinFlameRotationAngleY = 25.0f;
        mMaxFlameRotationAngleY = 65.0f;
        // Sphere centres sit 0.7, 1.4 and 2.1 units ahead of the gnome. With radius 0.4,
        // neighbouring spheres overlap by 0.1, and the strip reaches from 0.3 to 2.5 units out.
        mGapBeteenSpheres = 0.7f;
        
        // Normal projectile fire stays stopped for the weapon's lifetime and is resumed in
        // DestroyObjects.
        StopAndResetProjecitleShooting();
        AudioManager.Instance.PlayEffect("Firespewer_lp", Convert.ToBoolean(CommonData.E_SOUND_STATE.E_LOOP));
    }
    
    private void StopAndResetProjecitleShooting()
    {
        GnomeController lGnomeControllerScript = GameLogic.Gnome.GetComponent<GnomeController>();
        lGnomeControllerScript.stopShootingProjectiles();
    }
    
    private void ResumeProjectileShooting()
    {
        GnomeController lGnomeControllerScript = GameLogic.Gnome.GetComponent<GnomeController>();
        lGnomeControllerScript.resumeShootingProjectiles();
    }
    
    public override void DestroyObjects()
    {
        ResumeProjectileShooting();
        
        GameObject.Destroy(mDragonFlameInstance);        
        AudioManager.Instance.StopEffect("Firespewer_lp");
    }
    
    protected void Update()
    {        
        base.Update();       
        RotateFlameLogic();
      
        // Position is refreshed after the rotation step, so this frame's damage uses this frame's
        // gnome position.
        mPosition3D = GameLogic.Gnome.transform.position;
        mDragonFlameInstance.transform.position = mPosition3D;
        mDragonFlameCollisionEffectPosition = mPosition3D + mGapBetweenGnomeAndFlameEffect;       
        
        if (!mGnomeIsDead)
        {
            ApplyDamageToInsects();
            // The timer resets only after a mushroom pass, so the interval is at least 0.5 s,
            // rounded up to whole frames.
            if (mDamageTimer.GetElapsedTimeFromStart() > mTimeIntervalBetweenApplyDamage)
            {
                ApplyDamageToMushroom();
                mDamageTimer.ResetTimer();
            }
        }
    }    
    
    /// <summary>
    /// Hides the flame and halts damage without destroying anything, so revival can restore both.
    /// </summary>
    public void OnGnomeDied()
    {
        mDragonFlameInstance.SetActiveRecursively(false);
        mGnomeIsDead = true;
        AudioManager.Instance.StopEffect("Firespewer_lp");
    }
    
    public void OnGnoneComeBackToLife()
    {
        mDragonFlameInstance.SetActiveRecursively(true);        
        mGnomeIsDead = false;
        AudioManager.Instance.PlayEffect("Firespewer_lp", 
                                         Convert.ToBoolean(CommonData.E_SOUND_STATE.E_LOOP));
    }
    
    /// <summary>
    /// Each sphere runs its own overlap query, so a mushroom in the overlap between two spheres
    /// takes two hits in the same tick. decreaseHealth receives the same true flag that
    /// killMushroom gets afterwards.
    /// </summary>
    private void ApplyDamageToMushroom()
    {
        bool lDoSpawnMushrooms = true;
        GameObject lGameObject = null;
        
        for (int i = 1; i <= mNumberOfCollisionSpheres; ++i)
        {
            Vector3 lCenterSphere = mPosition3D + mFrontDirectionVector.normalized * (mGapBeteenSpheres * i);
            
            Collider[] lColliders = Physics.OverlapSphere(lCenterSphere, mSphericalRadius); 
            foreach (Collider lCol in lColliders) 
            {            
                if (null != lCol && lCol.tag == CommonData.ENTITY_TAGS[2]) 
                {
                    lGameObject = lCol.gameObject;
                    if (lGameObject)
                    {
                        MushroomBehavior lMushroomBehaviorScript = lGameObject.GetComponent<MushroomBehavior>();
                        lMushroomBehaviorScript.decreaseHealth(lDoSpawnMushrooms);
                                
                        if (lMushroomBehaviorScript.isDead())
                        {
                            MushroomBehavior.killMushroom(lGameObject, lDoSpawnMushrooms);
                        }
                    }
                }
            }                      
        }        
    }
    
    /// <summary>
    /// Compares each collider's tag with two entries of CommonData.ENTITY_TAGS. Index 0 goes to
    /// BugsBehavior.killBug and index 4 to MoveControl.killCentipedeSegment, both with false; any
    /// other tag is ignored.
    /// </summary>
    private void ApplyDamageToInsects() 
    {
        for (int i = 1; i <= mNumberOfCollisionSpheres; ++i)
        {
            Vector3 lCenterSphere = mPosition3D + mFrontDirectionVector.normalized * (mGapBeteenSpheres * i);
            
            Collider[] lColliders = Physics.OverlapSphere(lCenterSphere, mSphericalRadius); 
            foreach (Collider lCol in lColliders) 
            {            
                if (null != lCol) 
                {
                    if (lCol.tag == CommonData.ENTITY_TAGS[0])
                    {
                        BugsBehavior.killBug(lCol.gameObject, false);
                        
                    }
                    else if(lCol.tag == CommonData.ENTITY_TAGS[4])
                    {
                        MoveControl.killCentipedeSegment(lCol.gameObject, false);
                    }
                }
            }                      
        }
    }
    
    /// <summary>
    /// Ping-pongs the Y angle by mFlameRotationSpeed per frame, not per second. The toggle starts
    /// false, so from 45 the angle first falls; once it is at 25 or lower it rises until it is at
    /// 65 or higher. A step that doesn't divide the range evenly can pass a bound by less than one
    /// step before turning.
    /// </summary>
    private void RotateFlameLogic()
    {
        if (mFlameRotationAngleY >= mMaxFlameRotationAngleY)
        {
            mFlameRotationDirectionToggle = false;
        }

        if (mFlameRotationAngleY <= mMinFlameRotationAngleY)
        {
            mFlameRotationDirectionToggle = true;
        }

        if (!mFlameRotationDirectionToggle)
        {
            mFlameRotationAngleY = mFlameRotationAngleY - mFlameRotationSpeed;
        }
        else
        {
            mFlameRotationAngleY = mFlameRotationAngleY + mFlameRotationSpeed;
        }

        mDragonFlameInstance.transform.rotation = Quaternion.Euler(mFlameRotationAngleX, mFlameRotationAngleY, 
                                            0.0f);
    }
    
    /// <summary>
    /// Draws the same three damage spheres in the editor, using the last stored gnome position.
    /// </summary>
    private void OnDrawGizmos()
    {        
        for (int i = 1; i <= mNumberOfCollisionSpheres; ++i)
        {
            Vector3 lCenterSphere = mPosition3D + mFrontDirectionVector.normalized * (mGapBeteenSpheres * i);
            Gizmos.DrawSphere(lCenterSphere, mSphericalRadius);
        }
                
    }
}

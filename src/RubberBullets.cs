/*
 * Fires rubber bullets from the gnome along left and right diagonals for 25 units of shooting
 * time. OnInit creates three bullet objects from one prefab and starts one to the left and two to
 * the right. While the gnome is shooting, each Update drains life, moves the shared bullet start
 * point to the gnome and relaunches idle bullets when too few are active. DestroyObjects tears
 * down every bullet and releases the list.
 */
using UnityEngine;
using System.Collections;

public class RubberBullets : BaseWeapon
{
    /// <summary>
    /// Matches the three bullet objects created in OnInit.
    /// </summary>
    private const int kMAX_NUMBER_OF_RUBBER_BULLETS = 3;
    
    public GameObject mRubberBulletsAmmoPrefab;
    private ArrayList mArrayOfRubberBulletAmmoInstances;
    public float mBulletSpeed;
    
    
    Vector3 mDirectionUnitVectorLeft;
    Vector3 mDirectionUnitVectorRight;
    
    protected override void OnInit(Vector3 aStartPosition3D)
    {
        DebugLogger.DEBUG_INFO("Start Function of Rubber Bullets-----------------------");
        mLife = 25.0f;
        mArrayOfRubberBulletAmmoInstances = new ArrayList();
        
        Quaternion rotationQuaternion = CommonData.GetQuaternionRotationFacingTowardsCamera();
                
        GameObject lNewRubberBulletAmmoGameObject = Instantiate(mRubberBulletsAmmoPrefab, aStartPosition3D, rotationQuaternion) as GameObject;
        
        float lBulletSpeed = mBulletSpeed; 

        // The left direction runs from grid (3,3) to (2,4) and the right from (2,2) to (3,3): one
        // column sideways and one row forward each, mirror images in the grid.
        mDirectionUnitVectorLeft = BehaviorStructs.getGridPoint(2, 4) - 
                    BehaviorStructs.getGridPoint(3, 3);
                    
        mDirectionUnitVectorLeft = mDirectionUnitVectorLeft.normalized;

        mDirectionUnitVectorRight = BehaviorStructs.getGridPoint(3, 3) - 
                    BehaviorStructs.getGridPoint(2, 2);
        
        mDirectionUnitVectorRight = mDirectionUnitVectorRight.normalized;
                
        RubberBulletAmmoController lRubberBulletAmmoControllerScript = lNewRubberBulletAmmoGameObject.GetComponent<RubberBulletAmmoController>();

        // A bullet object without a RubberBulletAmmoController stays in the scene but is never
        // added to the list, so this weapon neither relaunches nor destroys it.
        if (lRubberBulletAmmoControllerScript)
        {
            lRubberBulletAmmoControllerScript.Init(aStartPosition3D, mDirectionUnitVectorLeft, 
                                            E_DIRECTION.E_DIRECTION_LEFT, lBulletSpeed);
            mArrayOfRubberBulletAmmoInstances.Add(lNewRubberBulletAmmoGameObject);
        }


        
        GameObject lNewRubberBulletAmmoGameObject1 = Instantiate(mRubberBulletsAmmoPrefab, aStartPosition3D, rotationQuaternion) as GameObject;
       
        RubberBulletAmmoController lRubberBulletAmmoControllerScript1 = lNewRubberBulletAmmoGameObject1.GetComponent<RubberBulletAmmoController>();

        if (lRubberBulletAmmoControllerScript1)
        {
            lRubberBulletAmmoControllerScript1.Init(aStartPosition3D, mDirectionUnitVectorRight, 
                                            E_DIRECTION.E_DIRECTION_RIGHT, lBulletSpeed);
            mArrayOfRubberBulletAmmoInstances.Add(lNewRubberBulletAmmoGameObject1);
        }
        
        GameObject lNewRubberBulletAmmoGameObject2 = Instantiate(mRubberBulletsAmmoPrefab, aStartPosition3D, rotationQuaternion) as GameObject;
        
        RubberBulletAmmoController lRubberBulletAmmoControllerScript2 = lNewRubberBulletAmmoGameObject2.GetComponent<RubberBulletAmmoController>();
        
        if (lRubberBulletAmmoControllerScript2)
        {
            lRubberBulletAmmoControllerScript2.Init(aStartPosition3D, mDirectionUnitVectorRight, 
                                            E_DIRECTION.E_DIRECTION_RIGHT, lBulletSpeed);
            mArrayOfRubberBulletAmmoInstances.Add(lNewRubberBulletAmmoGameObject2);
        }
    }

    /// <summary>
    /// Calls each controller's own teardown before destroying its object; the list is then cleared
    /// and set to null.
    /// </summary>
    public override void DestroyObjects()
    {
        for (int i = 0; i < mArrayOfRubberBulletAmmoInstances.Count; ++i)
        {
            GameObject lNewRubberBulletObject = mArrayOfRubberBulletAmmoInstances[i] as GameObject;
            RubberBulletAmmoController lRubberBulletAmmoControllerScript = (RubberBulletAmmoController)(lNewRubberBulletObject.GetComponent<RubberBulletAmmoController>());
            lRubberBulletAmmoControllerScript.DestroyObjects();
            GameObject.Destroy(lNewRubberBulletObject);
        }
        
        mArrayOfRubberBulletAmmoInstances.Clear();
        mArrayOfRubberBulletAmmoInstances = null;
    }
    
    protected override void Update() {
        if (GameLogic.sGnomeController.isShooting)
        {
            mLife = mLife - Time.deltaTime  * GameLogic.SpeedScaleFactor;
            CalculateBulletMovementLogic();            
        }
        
        if (mLife < 0.0f)
        {
            mLife = 0.0f;
        }
        
        // Remaining life rounded to a whole number for display, so 24.6 shows as 25.
        mTimerString =  string.Format("{0:0}",mLife); 
    }

    private void CalculateBulletMovementLogic()
    {
        // Static, so every bullet reads the gnome's current position as its next spawn point.
        RubberBulletAmmoController.mNewStartingPointForBullets = GameLogic.Gnome.transform.position;
        bool lAmmoState = false;
        
        //First iteration: Calculate Number of Active Bullets
        int lBulletCount = 0;
        for (int i = 0; i < mArrayOfRubberBulletAmmoInstances.Count; ++i)
        {
            GameObject lNewRubberBulletObject = mArrayOfRubberBulletAmmoInstances[i] as GameObject;
            RubberBulletAmmoController lRubberBulletAmmoControllerScript 
                = lNewRubberBulletObject.GetComponent<RubberBulletAmmoController>();
            
            lAmmoState = lRubberBulletAmmoControllerScript.IsActive();
            if (lAmmoState)
            {
                ++lBulletCount;
            }
        }
        
        //Inner logic to fire 2 bullets at a time. Not more than 2 bullets at a time 
        //and first bullet direction is always to the left
        //and second bullet direction is always to the right
        
        
        if (lBulletCount <= 1)
        {
            // A refill runs only when at most one bullet is active. Idle bullets are taken in list
            // order: the first is relaunched left, the second right, and at most two per call.
            // With all three idle, slots 0 and 1 fire and slot 2 waits; with slot 0 still active,
            // slots 1 and 2 fire, so three can be in flight. With two or more active, nothing is
            // spawned.
            int lCountOfBulletsFired = 0;
            int lTotalBulletToFire = 2;
            
            for (int i = 0; i < mArrayOfRubberBulletAmmoInstances.Count; ++i)
            {
                GameObject lNewRubberBulletObject = mArrayOfRubberBulletAmmoInstances[i] as GameObject;
                RubberBulletAmmoController lRubberBulletAmmoControllerScript 
                    = lNewRubberBulletObject.GetComponent<RubberBulletAmmoController>();
                                
                if (!lRubberBulletAmmoControllerScript.IsActive()) 
                {
                    if (lCountOfBulletsFired == 0) 
                    {
                        lRubberBulletAmmoControllerScript.SpawnNewBullet(mDirectionUnitVectorLeft, E_DIRECTION.E_DIRECTION_LEFT);
                    } 
                    else if (lCountOfBulletsFired == 1)
                    {
                        lRubberBulletAmmoControllerScript.SpawnNewBullet(mDirectionUnitVectorRight, E_DIRECTION.E_DIRECTION_RIGHT);
                    }
                    
                    ++lCountOfBulletsFired;
                }
                
                if (lCountOfBulletsFired >= lTotalBulletToFire)
                {
                    break;
                }
            }
        }
    }
}

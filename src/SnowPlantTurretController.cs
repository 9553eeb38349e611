/*
 * A weapon that spawns a snow effect, registers a 5 by 5 block area with BugsBehavior and freezes
 * the insects and centipede segments reported inside it, up to ten distinct objects. OnInit places
 * the effect, computes the grid origin, creates the tracking lists and then registers the
 * detection and death handlers. BugDetectedAtLocationEventHandler calls CheckIfFrozenAlready,
 * which both freezes a new object and records its hash, then files the object in a list by kind.
 * When the cap is hit the weapon's life is set to zero and detections are ignored. DestroyObjects
 * stops the effect, unregisters with the same values used at registration and unfreezes everything
 * it tracked.
 */
using UnityEngine;

public class SnowPlantTurretController : BaseWeapon
{
    /// <summary>
    /// Counts distinct frozen objects; the next new detection after ten sets mLife to zero instead
    /// of freezing.
    /// </summary>
    private const int kMAX_NUMBER_OF_KILLS_ALLOWED_FOR_THIS_WEAPON = 10;

    public GameObject mSnowFieldArea_Prefab;
    public GameObject mFrozenInsect_Prefab;

    private GameObject mSnowingEffectInstance;
    /// <summary>
    /// GameObjects of frozen insects, used only to unfreeze them later.
    /// </summary>
    private System.Collections.ArrayList mArrayofFrozenInsectInstances;
    /// <summary>
    /// Frozen centipede segment GameObjects, unfrozen through MoveControl in DestroyObjects.
    /// </summary>
    private System.Collections.ArrayList mArrayofFrozenCentipedeSegmentInstances;
    private Vector3 mSnowEffectPosition;

    private GridPoint2D mGridStartPoint;
    private float mWeaponEffectStartTime;

    // Debug Variable
    private System.Collections.ArrayList mArrayOfDebugObjects;
    /// <summary>
    /// Boxed hash codes of every object frozen so far, used to avoid freezing the same object
    /// twice.
    /// </summary>
    private System.Collections.ArrayList mArrayOfFrozenInsects;
    private int mNumberOfBugsFrozen;

    protected override  void OnInit(Vector3 aStartPosition3D) 
   {
      mNumberOfBugsFrozen = 0;
       
      DebugLogger.DEBUG_INFO("Start Function of SNOW PLANT-----------------------");
      mLife = 15.0f;

      // The effect sits at the turret's x and z, lowered to height 0.3; the grid below is centred
      // on this point.
      mSnowEffectPosition = transform.position;
      mSnowEffectPosition.y = 0.3f;

      // Instantiate Snow Prefab 
      Quaternion aRotation = mSnowFieldArea_Prefab.transform.rotation;
      Vector3 aCameraForward = Camera.mainCamera.transform.forward.normalized;

      mSnowingEffectInstance = Instantiate(mSnowFieldArea_Prefab  
                                            ,mSnowEffectPosition
                                            ,aRotation) as GameObject;
      
      SnowingEffectController aSnowingEffectController = mSnowingEffectInstance.GetComponent<SnowingEffectController>();
      aSnowingEffectController.StartEffect();

      mGridRows = 5;
      mGridColumns = 5;
      mGridSize = mGridRows * mGridColumns;

      Vector2Int aIndex = BehaviorStructs.pointToIndexInt(mSnowEffectPosition);
      // Integer halving centres the grid: block index (12,6) gives a start column of 10 and start
      // row of 4.
      mGridStartPoint.mColumn = (aIndex.x - (mGridColumns / 2));
      mGridStartPoint.mRow = (aIndex.y - (mGridRows / 2));

      // The lists exist before the handlers are registered, so the handlers find them ready
      // whenever they are called.
      mArrayOfDebugObjects = new System.Collections.ArrayList();
      mArrayOfFrozenInsects = new System.Collections.ArrayList();
      mArrayofFrozenInsectInstances = new System.Collections.ArrayList();
      mArrayofFrozenCentipedeSegmentInstances = new System.Collections.ArrayList();

      mWeaponEffectStartTime = Time.time;
      // Row, column, start time, handler and generator ID are passed again unchanged to
      // EndWeaponEffect in DestroyObjects.
      BugsBehavior.StartWeaponEffect(mGridStartPoint.mRow
                                   ,mGridStartPoint.mColumn
                                   ,mGridRows
                                   ,mGridColumns
                                   ,mWeaponEffectStartTime
                                   ,BugDetectedAtLocationEventHandler
                                   ,(int)E_EVENT_GENERATOR_ID.SNOW_PLANT);

      BugsBehavior.RegisterCallbackForInsectDieEvent (mWeaponEffectStartTime
                                                    , OnInsectDeadEventHandler
                                                    , (int)E_EVENT_GENERATOR_ID.SNOW_PLANT);
   }

    // For Debugging Purposes
    private void CreateAreaOfEffectGrid()
    {
        // Marks each of the 25 grid blocks with a red crumb just above the snow, storing them so
        // DestroyObjects removes them.
        Point2D aPointInGrid;

        Vector3 aPositionInWorld = Vector3.zero;
        for (int aRow = 0; aRow < mGridRows; aRow++)
        {
            for (int aColumn = 0; aColumn < mGridColumns; aColumn++)
            {
                aPointInGrid.x = mGridStartPoint.mColumn + aColumn;
                aPointInGrid.y = mGridStartPoint.mRow + aRow;

                 aPositionInWorld = Environment.getBlock(aPointInGrid.x, aPointInGrid.y).pos;
                aPositionInWorld.y = 0.301f;

                GameObject aInstance = MoveControl.DebugDropCrumb("SnowPlantCrumb", aPositionInWorld, Quaternion.identity, Color.red);
                mArrayOfDebugObjects.Add(aInstance);
            }
        }

    }
    
   // Destroy all objects of this weapon
   public override void DestroyObjects () 
   {
      // The effect is stopped through its controller before its GameObject is destroyed.
      SnowingEffectController aSnowingEffectController = mSnowingEffectInstance.GetComponent<SnowingEffectController>();
      aSnowingEffectController.StopEffect();

      Destroy (mSnowingEffectInstance);

      GameObject aDebugInstance = null;
      for (int aIndex = 0; aIndex < mArrayOfDebugObjects.Count; aIndex++)
      {
          aDebugInstance = (mArrayOfDebugObjects[aIndex] as GameObject);
          Destroy(aDebugInstance);
      }
      mArrayOfDebugObjects.Clear();
      mArrayOfDebugObjects = null;

      // Unregisters with the same values OnInit registered, so both calls refer to the same area
      // and handler.
      BugsBehavior.EndWeaponEffect (mGridStartPoint.mRow,
                                    mGridStartPoint.mColumn,
                                    mWeaponEffectStartTime,
                                    BugDetectedAtLocationEventHandler,
                                    (int)E_EVENT_GENERATOR_ID.SNOW_PLANT);
      UnFreezeAllInsects();
      // Removes the death handler from BugsBehavior.mOnBeforeInsectDead.
      BugsBehavior.mOnBeforeInsectDead -= OnInsectDeadEventHandler;

      MoveControl aCentipedeObject = null;
      for (int aIndex = 0; aIndex < mArrayofFrozenCentipedeSegmentInstances.Count; aIndex++)
      {
         aDebugInstance = (mArrayofFrozenCentipedeSegmentInstances[aIndex] as GameObject);
         // Unity's bool conversion is false for destroyed GameObjects, so segments destroyed since
         // freezing are skipped; the insect loop below uses the same check.
         if (aDebugInstance)
         {
            aCentipedeObject = aDebugInstance.GetComponent<MoveControl>();
            aCentipedeObject.UnFreezeCentipedeSegementToNormal();
         }
      }
      mArrayofFrozenCentipedeSegmentInstances.Clear();
      mArrayOfFrozenInsects.Clear();
   }

    // Unfreeze all frozen insects
   private void UnFreezeAllInsects()
   {
      GameObject aInsectGameObject = null;
      BugsBehavior aInsectBugBehavior = null;
      for (int aIndex = 0; aIndex < mArrayofFrozenInsectInstances.Count; aIndex++)
      {
         aInsectGameObject = ( mArrayofFrozenInsectInstances[aIndex] as GameObject);
         if (aInsectGameObject)
         {
            aInsectBugBehavior = aInsectGameObject.GetComponent<BugsBehavior>();
            aInsectBugBehavior.UnFreezeInsect();
         }
      }
      mArrayofFrozenInsectInstances.Clear();
   }

    // Called from Insects BugBemavior class when an insect is detected within are of influence
   private void BugDetectedAtLocationEventHandler (GameObject aGameObject, int aEventGeneratorID)
   {
   
      // mLife is zero once the freeze cap has been reached, which stops all further freezing.
      if (mLife >  0.0f)
      {
         DebugLogger.DEBUG_INFO ("new Bug Detected .....CHECKING IF WE need to Freeze it!!!");
         // CheckIfFrozenAlready returns false both when it has just frozen the object and when the
         // cap stopped it, so in either case the object is filed below.
         if (!CheckIfFrozenAlready (aGameObject, aEventGeneratorID))
         {
            switch (aEventGeneratorID)
            {
                case (int)E_EVENT_GENERATOR_ID.ANTANIA:
                {
                    mArrayofFrozenInsectInstances.Add(aGameObject);
                }
                break;

                case (int)E_EVENT_GENERATOR_ID.CENTIPEDE:
                {
                    mArrayofFrozenCentipedeSegmentInstances.Add(aGameObject);
                }
                break;

                default:
                {
                    DebugLogger.DEBUG_INFO("Error Wrong Evnet Genretor ID");
                }
                break;
            }
         }
      }
   }

   private void OnInsectDeadEventHandler (GameObject aInsectGameObject, int aEventGeneratorID)
   {
      DebugLogger.DEBUG_INFO("OnInsectDeadEventHandler CAlled---------------");
   }

   private bool CheckIfFrozenAlready (GameObject aGameObject, int aEventGeneratorID)
   {
      bool aIsFrozen = false;
      // Objects are matched by GetHashCode, compared against the hashes stored in
      // mArrayOfFrozenInsects.
      int aHashID = aGameObject.GetHashCode();
      for (int aIndex = 0; aIndex < mArrayOfFrozenInsects.Count; aIndex++)
      {
         int aFrozenHashID = (int)mArrayOfFrozenInsects[aIndex];
         if (aFrozenHashID == aHashID)
         {
            aIsFrozen = true;
            break;
         }
      }

      // If Not Already Frozen
      if (!aIsFrozen)
      {
         // Example: after ten freezes mNumberOfBugsFrozen is 10, so the next unseen object sets
         // mLife to 0 and is not frozen.
         if (mNumberOfBugsFrozen < kMAX_NUMBER_OF_KILLS_ALLOWED_FOR_THIS_WEAPON)
         {
            switch (aEventGeneratorID)
            {
                case (int)E_EVENT_GENERATOR_ID.ANTANIA:
                {
                    BugsBehavior aBugBehavior = aGameObject.GetComponent<BugsBehavior>();
                    if (aBugBehavior)
                    {
                        aBugBehavior.FreezeInsect(mFrozenInsect_Prefab);
                    }
                }
                break;

                case (int)E_EVENT_GENERATOR_ID.CENTIPEDE:
                {
                    MoveControl aCentipedeObject = aGameObject.GetComponent<MoveControl>();
                    aCentipedeObject.FreezeCentipedeSegementToCrystal (mFrozenInsect_Prefab);
                }
                break;

                default:
                {
                    DebugLogger.DEBUG_INFO("Error Wrong Evnet Genretor ID");
                }
                break;
            }
            // Add it to Already Frozen List
            mArrayOfFrozenInsects.Add(aHashID);
            // The hash is recorded and the count raised even for an unknown generator ID, which
            // freezes nothing.
            mNumberOfBugsFrozen++;
         }
         else
         {
            DebugLogger.DEBUG_INFO("SNowPlant : I AM DYING!!! --------------");
            mLife = 0.0f;
         }
      }
      // True only for an object already in the frozen list.
      return aIsFrozen;
   }
}

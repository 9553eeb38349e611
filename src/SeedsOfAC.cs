/*
 * A weapon that scatters flower models over a 5 by 5 block area and periodically damages mushrooms
 * within a sphere around its centre. OnInit sets its life, grid size, radius and damage interval
 * and starts a timer; CreateTheGridOfFlowers then places the flowers, sets the damage centre and
 * starts the visual effect and sound. Update applies damage every half second while the timer
 * exists, and DestroyObjects removes the flowers and effect and drops the timer, which stops
 * further damage.
 */
using UnityEngine;

public class SeedsOfAC : BaseWeapon
{
   public GameObject mFlower_Prefab;
   public GameObject mSeedsOfAppropriateCompositionEffect_Prefab;
   private GameObject mSpecialEffectInstance;
   private System.Collections.ArrayList mArrayOfFlowerInstances ;
   private Point2D mFlowerGridStartPoint;

   private float mInitTimeOfTurret;
   private float mSphericalRadius ;

   private TimerUtility mDamageTimer; 
   private float mTimeIntervalBetweenApplyDamage;
   
   protected override void OnInit(Vector3 aStartPosition3D) 
   {
      DebugLogger.DEBUG_INFO("Start Function of SEEDSAC-----------------------");
      // Lifetime handling lives in BaseWeapon; this only sets the value it starts from.
      mLife = 5.0f;
    
      mGridRows = 5;
      mGridColumns = 5;
	  mGridSize = mGridRows * mGridColumns;
      
      mArrayOfFlowerInstances = new System.Collections.ArrayList();
	   mDamageTimer = new TimerUtility();
      mSphericalRadius = 1.0f;
      // Damage is applied each time more than 0.5 seconds have passed since the last reset.
      mTimeIntervalBetweenApplyDamage = 0.5f;
   }

    // Create a grid of flower instances  
	public void CreateTheGridOfFlowers (Vector3 aStartPoint3D)
	{
      Vector3 aHealPosition = aStartPoint3D;
      // mPosition3D becomes the centre of the damage sphere used by ApplyDamageOnMushrooms and
      // OnDrawGizmos.
      mPosition3D = aStartPoint3D;

      // Find out index for aStartPotion3D
      Vector2Int aIndex = BehaviorStructs.pointToIndexInt(aStartPoint3D);
      // Integer halving centres the grid on the start block: block index (10,7) with 5 columns and
      // 5 rows gives a start of (8,5), covering columns 8 to 12 and rows 5 to 9.
      mFlowerGridStartPoint.x = aIndex.x - (mGridColumns / 2);
      mFlowerGridStartPoint.y = aIndex.y - (mGridRows / 2);

      Point2D aStartPoint;
     
      Quaternion aRotation = Quaternion.Euler(0.0f, 45.0f, 0.0f);
      GameObject aFlowerInstance;
      Point2D aFlowerPointInGrid;

      Vector3 aFlowerPositionInWorld = Vector3.zero;
      int aMiddleColumn = mGridColumns / 2;
      int aMiddleRow = mGridRows / 2;

      for (int aRow = 0; aRow < mGridRows; aRow++)
      {
         for (int aColumn = 0; aColumn < mGridColumns; aColumn++)
         {
            aFlowerPointInGrid.x = mFlowerGridStartPoint.x + aColumn;
            aFlowerPointInGrid.y = mFlowerGridStartPoint.y + aRow;

            aFlowerPositionInWorld = Environment.getBlock(aFlowerPointInGrid.x, aFlowerPointInGrid.y).pos;

            Vector3 aCameraForward = Camera.mainCamera.transform.forward.normalized;
           
            // Flowers sit at a fixed height with up to 0.4 units of random jitter on x and z, then
            // are shifted 1.4 units along the camera's forward direction.
            aFlowerPositionInWorld.y = 0.29f;
            aFlowerPositionInWorld.x += Random.Range(0.0f,0.4f);
            aFlowerPositionInWorld.z += Random.Range(0.0f,0.4f);

            // Skips the whole middle row and middle column, leaving a cross-shaped gap: of 25
            // cells, 4 rows by 4 columns = 16 flowers are created.
            if (aColumn != aMiddleColumn && aRow != aMiddleRow)
            {
               aFlowerInstance = Instantiate(mFlower_Prefab
                                            , aFlowerPositionInWorld + aCameraForward * 1.4f
                                            , aRotation) as GameObject;
               mArrayOfFlowerInstances.Add(aFlowerInstance);
            }
         }
      }
      StartSpecialEffect(aStartPoint3D);

      AudioManager.Instance.PlayEffect("Seed_Explode");
	}

   // Start effect
   private void StartSpecialEffect (Vector3 aFlowerPositionInWorld)
   {
      Quaternion aRotation = Quaternion.Euler(0.0f,0.0f,0.0f);
      mSpecialEffectInstance = Instantiate(mSeedsOfAppropriateCompositionEffect_Prefab
                                          ,aFlowerPositionInWorld
                                          ,aRotation) as GameObject;
   }
   
   // End Effect
   private void EndSpecialEffect ()
   {
      Destroy (mSpecialEffectInstance);
   }
	
   public override void DestroyObjects () 
   {
	  GameObject aFlower;
	  for (int aCounter = 0; aCounter < mArrayOfFlowerInstances.Count; aCounter++)
	  {
	     aFlower = ( mArrayOfFlowerInstances[aCounter] as GameObject);
         Destroy (aFlower);
	  }
      mArrayOfFlowerInstances.Clear();

      EndSpecialEffect();

      // A null timer is what makes Update stop applying damage after the weapon is destroyed.
      mDamageTimer = null;
   }

	// Our update routine
	protected override void Update () 
	{
      // Runs BaseWeapon's update before the damage tick.
      base.Update();
      if (mDamageTimer != null && mDamageTimer.GetElapsedTimeFromStart() > mTimeIntervalBetweenApplyDamage ) 
      {
         ApplyDamageOnMushrooms();
         // Resetting after the damage pass starts the next half-second interval.
         mDamageTimer.ResetTimer();
      }
	}

   private void ApplyDamageOnMushrooms () 
   {
      bool aDisableDebugLogs = true;

      GameObject aGameObject = null;
      // Every collider inside the sphere is checked, so damage is dealt once per tagged collider
      // found.
      Collider[] aHitColliders = Physics.OverlapSphere(mPosition3D, mSphericalRadius);
     
	  foreach (Collider aCollider in aHitColliders) 
	  {
         // Only colliders carrying the mushroom tag and a MushroomBehavior component take damage.
         if (aCollider != null && aCollider.tag == CommonData.ENTITY_TAGS[(int)CommonData.TAGS.TAG_MUSHROOM])
         {
            MushroomBehavior cMushroomBehavior =   aCollider.gameObject.GetComponent<MushroomBehavior>();
            if (cMushroomBehavior)
            {
               cMushroomBehavior.decreaseHealth ();
               if ( cMushroomBehavior.isDead())
               {
                  // aDisableDebugLogs is always true here and is passed as killMushroom's second
                  // argument.
                  MushroomBehavior.killMushroom (aCollider.gameObject, aDisableDebugLogs);
               }
            }
         }
      } 
   }

   void OnDrawGizmos()
   {
      // Shows the damage sphere in the editor at the same centre and radius used for damage.
      Gizmos.DrawSphere (mPosition3D, mSphericalRadius);
   }
}

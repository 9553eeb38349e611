/*
 * Runs bullets that fly straight, damage or kill what they overlap, and then re-fire from a start
 * point shared by every bullet of this type. The start point is static, so each Init and each use
 * of the mNewStartingPointForBullets setter move it for all instances, while direction and speed
 * stay per bullet. Each frame checks the top boundary, moves at speed times frame time, then tests
 * for hits.
 */
using UnityEngine;

public class MushroomManBulletsController : MonoBehaviour 
{
	/// <summary>
	/// Shared by all instances; the most recent Init or property set decides where every bullet
	/// re-fires from.
	/// </summary>
	private static Vector3 mInitialPositon3D;
	
	private Vector3 mPosition3D;
	private Vector3 mDirectionUnitVector;
	private Vector3 mInitialDirectionUnitVector;
	private float mSpeed;
	private float mSphericalRadius;
	public GameObject mDesctructableObjectBlockedExplosionEffect_Prefab;
	// Use this for initialization
	void Start () 
	{
	}
	
	public void Init(Vector3 aPosition, Vector3 aDirectionUnitVector, float aSpeed)
	{
		mPosition3D = aPosition;
		mInitialPositon3D = aPosition;
		mDirectionUnitVector = aDirectionUnitVector;
		mInitialDirectionUnitVector = aDirectionUnitVector;
		mSpeed = aSpeed;
		// Radius of the overlap test around the bullet.
		mSphericalRadius = 0.1f;
	}
	
	void SetNewPosition(Vector3 aPosition)
	{
		mPosition3D = aPosition;
	}
	
	void SetNewDirection(Vector3 aDirectionUnitVector)
	{
		mDirectionUnitVector = aDirectionUnitVector;
	}
	
	void Update () 
	{
		CheckBoundariesAndSetDirection();
		// No game speed factor is applied; distance per frame is speed times frame time.
		mPosition3D = mPosition3D + mDirectionUnitVector * mSpeed*Time.deltaTime;
		
		this.transform.position = mPosition3D;
		
		CheckCollision();
	}
	
	private void CheckBoundariesAndSetDirection()
	{
		Vector2Int lElementGridIndex2D = BehaviorStructs.pointToIndexInt(mPosition3D);

		if((lElementGridIndex2D.y) >= CommonData.MOST_TOP_COLUMN_ON_SCREEN)
		{
			DebugLogger.DEBUG_INFO ("TOP BOUNDARYHIT ");
			ResetToStartingPosition();
		}
	}
	
	private void CheckCollision()
	{
		Collider[] hitColliders = Physics.OverlapSphere(mPosition3D, mSphericalRadius);
		bool lIsPointCountOn = true;

		// There is no break, so every collider overlapping this frame is handled, and each handled
		// hit resets the bullet and plays the fire sound again.
		foreach(Collider iHitCollider in hitColliders)
		{
			if(iHitCollider != null)
			{
				if(iHitCollider.gameObject.tag == CommonData.ENTITY_TAGS[2])
				{
					GameObject lDetectedObject = (GameObject)iHitCollider.gameObject;
					Vector3 lDetectedObjectPosition = lDetectedObject.transform.position;		
					
					//call destroy method
					MushroomBehavior lMushroomBehavior = (MushroomBehavior)lDetectedObject.GetComponent(typeof(MushroomBehavior));
					lMushroomBehavior.decreaseHealth();

					if(lMushroomBehavior.isDead())
					{
						MushroomBehavior.killMushroom(lDetectedObject, lIsPointCountOn);	
					}
					ResetToStartingPosition();
				}
				//A  Tag comparison is better way to work on type of objects rather than using GetComponent 
				//that eventually increases garbage collection
				else if(iHitCollider.gameObject.tag == CommonData.ENTITY_TAGS[7])
				{
					// Objects with tag index 7 take no damage; an explosion effect is queued at
					// their position and the bullet re-fires.
					GenericEffectRoutines.Instance.enqueueExplosion(iHitCollider.gameObject.transform.position,mDesctructableObjectBlockedExplosionEffect_Prefab);
					ResetToStartingPosition();
				}
				else if(iHitCollider.gameObject.tag == CommonData.ENTITY_TAGS[0])
				{
					GameObject lDetectedObject = (GameObject)iHitCollider.gameObject;
					Vector3 lDetectedObjectPosition = lDetectedObject.transform.position;		
					AchievementManager.tryAchievementMasterOfDelegation(1);
					// Bugs and segments are killed outright with point counting off, and each
					// counts towards the delegation achievement.
					BugsBehavior.killBug(lDetectedObject, false, true);
					ResetToStartingPosition();
				}
				else if(iHitCollider.gameObject.tag == CommonData.ENTITY_TAGS[4])
				{
					GameObject lDetectedObject = (GameObject)iHitCollider.gameObject;
					Vector3 lDetectedObjectPosition = lDetectedObject.transform.position;		
					AchievementManager.tryAchievementMasterOfDelegation(1);
					MoveControl.killCentipedeSegment(iHitCollider.gameObject, false);
					ResetToStartingPosition();
				}
			}
		}
	}
	/// <summary>
	/// Lets other code move the shared re-fire point of all these bullets at once.
	/// </summary>
	public static Vector3 mNewStartingPointForBullets
	{
		get{return mInitialPositon3D;}
		set{mInitialPositon3D = value;}
	}
	void ResetToStartingPosition()
	{
    		// Uses the shared start point but this bullet's own starting direction.
    		mPosition3D = mInitialPositon3D;
			mDirectionUnitVector = mInitialDirectionUnitVector;
            AudioManager.Instance.PlayEffect("MushroomMan_Fire");
	}
}

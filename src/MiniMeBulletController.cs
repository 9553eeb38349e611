/*
 * Runs one bullet that flies in a straight line and hits the first mushroom, bug or centipede
 * segment it overlaps. It is then sent back to its firing point in its starting direction with the
 * fire sound, so the same object keeps re-firing. Init must run before the first Update; each
 * frame checks the top boundary, moves the bullet, then tests for hits.
 */
using UnityEngine;

public class MiniMeBulletController : MonoBehaviour
{
	private Vector3 mPosition3D;
	private Vector3 mInitialPositon3D;
	private Vector3 mDirectionUnitVector;
	private Vector3 mInitialDirectionUnitVector;
	private float mSpeed;
	/// <summary>
	/// Radius of the overlap test around the bullet; Init sets it to 0.2.
	/// </summary>
	private float mSphericalRadius;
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
		mSphericalRadius = 0.2f;
	}

	void SetNewPosition(Vector3 aPosition)
	{
		mPosition3D = aPosition;
	}
	
	void Update () 
	{
		CheckBoundariesAndSetDirection();
		// Distance per frame is scaled by GameLogic.SpeedScaleFactor as well as by frame time.
		mPosition3D = mPosition3D + mDirectionUnitVector * mSpeed*Time.deltaTime*GameLogic.SpeedScaleFactor;
		
		this.transform.position = mPosition3D;
		
		CheckCollision();
	}
	
	private void CheckBoundariesAndSetDirection()
	{
		Vector2Int lElementGridIndex2D = BehaviorStructs.pointToIndexInt(mPosition3D);

		// Reaching the top row counts as a miss, and the bullet re-fires from the start.
		if((lElementGridIndex2D.y) >= CommonData.MOST_TOP_COLUMN_ON_SCREEN)
		{
			DebugLogger.DEBUG_INFO ("TOP BOUNDARYHIT ");
			ResetToStartingPosition();
		}
	}
	
	private void CheckCollision()
	{
		// Tag index 2 is handled as a mushroom, 0 as a bug and 4 as a centipede segment; the break
		// after each handled hit limits the bullet to one target per frame.
		Collider[] hitColliders = Physics.OverlapSphere(mPosition3D, mSphericalRadius);
		bool lIsPointCountOn = true;
		foreach(Collider iHitCollider in hitColliders)
		{
			if(iHitCollider != null)
			{
                if (iHitCollider.gameObject.tag == CommonData.ENTITY_TAGS[2])
				{
					GameObject lDetectedObject = (GameObject)iHitCollider.gameObject;
					Vector3 lDetectedObjectPosition = lDetectedObject.transform.position;		
					
					//call destroy method
					MushroomBehavior lMushroomBehavior = (MushroomBehavior)lDetectedObject.GetComponent(typeof(MushroomBehavior));
					// A mushroom loses health per hit and dies, with points counted, only when its
					// health runs out.
					lMushroomBehavior.decreaseHealth();

					if(lMushroomBehavior.isDead())
					{
						MushroomBehavior.killMushroom(lDetectedObject, lIsPointCountOn);	
					}
				
					ResetToStartingPosition();
				
					break;
				}
                else if (iHitCollider.gameObject.tag == CommonData.ENTITY_TAGS[0])
				{
					GameObject lDetectedObject = (GameObject)iHitCollider.gameObject;
					Vector3 lDetectedObjectPosition = lDetectedObject.transform.position;		
					AchievementManager.tryAchievementMasterOfDelegation(1);
					// Bugs and segments are killed outright with point counting off, and each
					// counts towards the delegation achievement.
					BugsBehavior.killBug(lDetectedObject, false, true);
					ResetToStartingPosition();
				
					break;
				}
                else if (iHitCollider.gameObject.tag == CommonData.ENTITY_TAGS[4])
				{
					GameObject lDetectedObject = (GameObject)iHitCollider.gameObject;
					Vector3 lDetectedObjectPosition = lDetectedObject.transform.position;		
					AchievementManager.tryAchievementMasterOfDelegation(1);
					MoveControl.killCentipedeSegment(iHitCollider.gameObject, false);
					ResetToStartingPosition();
					break;
				}
			}
		}
		
	}
	
	/// <summary>
	/// Re-fires: restores the start position and direction and plays the fire sound.
	/// </summary>
	void ResetToStartingPosition()
	{

		mPosition3D = mInitialPositon3D;
		mDirectionUnitVector = mInitialDirectionUnitVector;
		AudioManager.Instance.PlayEffect("MiniMe_Fire");
	}
	private void OnDrawGizmos() 
	{
	}
}

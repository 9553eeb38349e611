/*
 * A pooled single-hit projectile that flies in a straight line until it hits something or reaches
 * the top row. Init stores the position, direction, speed and a collision radius of 0.3 grid
 * blocks, then deactivates the object. SpawnNewBullet places, aims and reactivates it. Each Update
 * moves it and tests a sphere around it against tagged colliders. Any hit deactivates it through
 * KillAndDisableBullet.
 */
using UnityEngine;

public class WellOiledLoaderBulletController : MonoBehaviour {
	
	private const float mShadowPositionInY =0.48f;
	private const float mDifferenceInShadowPositionInY=0.12f;

	private Vector3 	mInitialPositon3D;
	private Vector3		mPosition3D;
	private Vector3		mDirectionUnitVector;
	private Vector3 	mInitialDirectionUnitVector;
	private E_DIRECTION	mCurrentDirection;
	public GameObject mDesctructableObjectBlockedExplosionEffect_Prefab;

	private float		mSpeed;
	//sphere collider
	private float   mSphericalRadius;
	private Vector3	mShadowPosition3D;

	private bool mIsActive;

	private int mBounceCount;

	
	// Use this for initialization
	void Start () {
	}

	public void Init(Vector3 aPosition,Vector3 aDirectionUnitVector,E_DIRECTION aCurrentDirection,float aSpeed){
		
		mPosition3D = aPosition;
		mIsActive = false;
		mCurrentDirection = aCurrentDirection;

		mInitialPositon3D = aPosition;
		mDirectionUnitVector = aDirectionUnitVector;
		mInitialDirectionUnitVector = aDirectionUnitVector;
		mSpeed = aSpeed;
		//Collider related assignment 
		mSphericalRadius = Environment.gridBlkSize * 0.3f ;


		// Bullets start inactive. Unity does not call Update on inactive objects, so nothing runs
		// until SpawnNewBullet.
		KillAndDisableBullet();
		
	}
	
	public void DestroyObjects()
	{

	}
	
	void SetNewPosition(Vector3 aPosition){
		mPosition3D = aPosition;
	}
	
	void SetNewDirection(Vector3 aDirectionUnitVector){
		mDirectionUnitVector = aDirectionUnitVector;
	}
	
	// Update is called once per frame
	void Update () {
		Vector3 mTempPosition  = Vector3.zero;
		
		CheckBoundariesAndSetDirection();

		// Example: speed 10, a 0.02-second frame and a scale factor of 1 move it 0.2 units along
		// its direction.
		mPosition3D += mDirectionUnitVector * mSpeed * Time.deltaTime * GameLogic.SpeedScaleFactor  ; 

		transform.position = mPosition3D;

		CheckCollision();

	}
	
	void CheckBoundariesAndSetDirection(){

		Vector3 mTempPosition  = Vector3.zero;
		
		Vector3 objScreenPos = Camera.mainCamera.WorldToScreenPoint(mPosition3D);
		
		Vector2Int vectorForPoint = BehaviorStructs.pointToIndexInt(mPosition3D);

		// Only the top row ends the shot here; the sides and bottom are not checked.
		if(vectorForPoint.y >= CommonData.MOST_TOP_COLUMN_ON_SCREEN){
			DebugLogger.DEBUG_INFO("TOP BOUNDARYHIT ");
			KillAndDisableBullet();
		}
		
	}


	void CheckCollision()
	{
		
		bool mIsPlayer = true;
		//collision with mushroom
		Collider[] cols =  Physics.OverlapSphere(mPosition3D, mSphericalRadius);
		foreach(Collider col in cols)
		{
			
			
			if(col != null)
			{
				// A mushroom loses health and is killed only if dead; in either case the shot
				// ends.
				if(col.tag == CommonData.ENTITY_TAGS[(int)CommonData.TAGS.TAG_MUSHROOM])
				{
					Vector3 mushPos = col.gameObject.transform.position;
					
					MushroomBehavior mushBehav = col.gameObject.GetComponent<MushroomBehavior>();
					mushBehav.decreaseHealth(mIsPlayer);
					if(mushBehav.isDead())
						MushroomBehavior.killMushroom(col.gameObject,mIsPlayer) ;
					KillAndDisableBullet();
					break;
				}else if(col.tag == CommonData.ENTITY_TAGS[(int)CommonData.TAGS.TAG_STATICOBJECT]){
					// A static object is not destroyed. An explosion effect is only queued at its
					// position.
					GenericEffectRoutines.Instance.enqueueExplosion(col.gameObject.transform.position,mDesctructableObjectBlockedExplosionEffect_Prefab);
					KillAndDisableBullet() ;
					break;
					
				}else if(col.tag == CommonData.ENTITY_TAGS[(int)CommonData.TAGS.TAG_ENEMY] )
				{
					
					Vector3 mushPos = col.gameObject.transform.position;
					BugsBehavior.killBug(col.gameObject,false) ;
					KillAndDisableBullet() ;
					
					break;
				}//^-- collision with BUG ------<
				else if( col.tag == CommonData.ENTITY_TAGS[(int)CommonData.TAGS.TAG_CENTIPEDE]){
					
					Vector3 mushPos = col.gameObject.transform.position;
					MoveControl.killCentipedeSegment( col.gameObject , false ) ;
					
					KillAndDisableBullet() ;		
					break;
					
					
				}//-----> end of collision with CENTIPEDE SEGMENT checks
				else if(col.tag == CommonData.ENTITY_TAGS[(int)CommonData.TAGS.TAG_LADYBUG])
				{				
					GameObject ladyBugObj = col.gameObject;
					
					KillAndDisableBullet();
					
					//code to damage Lady bug
					LadyBug ladyBug = ladyBugObj.GetComponent<LadyBug>();
					if(ladyBug!=null){
						
						ladyBug.onCollisionWithWeapons(5);					
					}
					
				}
				
			}
			
		}
	}

	public bool IsActive(){
		return mIsActive;
	}
	
	void KillAndDisableBullet(){
		gameObject.SetActiveRecursively(false);
		mIsActive = false;
	}

	/// <summary>
	/// Position and direction come from the caller, and the object is reactivated before the sound
	/// plays.
	/// </summary>
	public void SpawnNewBullet(Vector3 aPosition,Vector3 aDirectionUnitVector,E_DIRECTION aDirectionType){
		
		mInitialDirectionUnitVector         = aDirectionUnitVector;
		mCurrentDirection           		= aDirectionType;
		gameObject.SetActiveRecursively(true);
		mIsActive = true;

		mPosition3D = aPosition;
		mDirectionUnitVector                = mInitialDirectionUnitVector;

		AudioManager.Instance.PlayEffect("WellOiledLoader_Fire");
		mBounceCount = 0;

	}

	void OnDrawGizmos() {
		// Draws the hit-test sphere in the editor only while the shot is in flight.
		if(mIsActive){
			Gizmos.DrawSphere(mPosition3D, mSphericalRadius);
		}
	}
}

/*
 * A pooled bouncing projectile that zigzags diagonally up the grid with a shadow object beneath
 * it. Init builds the two diagonal directions and the shadow, then deactivates the bullet.
 * SpawnNewBullet reactivates it at the static start point, which all instances share and which
 * each Init overwrites. While active, Update turns it back at the side columns, moves it, places
 * the shadow and checks overlaps. Each obstacle hit flips the diagonal and counts as a bounce, up
 * to mMaxNumberOfBouncesAllowed.
 */
using UnityEngine;

public class RubberBulletAmmoController : MonoBehaviour {

	private const float mShadowPositionInY =0.48f;
	private const float mDifferenceInShadowPositionInY=0.12f;

	/// <summary>
	/// Static, so every instance spawns from the same point. It is read and written through
	/// mNewStartingPointForBullets.
	/// </summary>
	static private Vector3 	mInitialPositon3D;
	private Vector3	mPosition3D;
	private Vector3	mDirectionUnitVector;
	private Vector3	mInitialDirectionUnitVector;
	private E_DIRECTION	mCurrentDirection;

	/// <summary>
	/// The bullet is deactivated on the bounce that brings mBounceCount to this value. With 3, the
	/// third hit ends it; with 0 or less, the first hit does.
	/// </summary>
	public int mMaxNumberOfBouncesAllowed;
	private float	mSpeed;
	private Vector3  mLeftDirectionVector;
	private Vector3  mRightDirectionVector;

	//sphere collider
	private float   mSphericalRadius;
	public GameObject mShadowPrefab;
	private GameObject mShadowInstance;
	private Vector3  mShadowPosition3D;

	private bool mIsActive;

	private int mBounceCount;

	public GameObject mDesctructableObjectBlockedExplosionEffect_Prefab;


	// Use this for initialization
	void Start () {
	}
	
	public void Init(Vector3 aPosition,Vector3 aDirectionUnitVector,E_DIRECTION aCurrentDirection,float aSpeed){

		mPosition3D = aPosition;
		mIsActive = false;
		mCurrentDirection = aCurrentDirection;
		mBounceCount = 0;

		mShadowPosition3D = new Vector3(0.0f,0.0f,0.0f);
		mShadowPosition3D = mPosition3D;
		mShadowPosition3D.y = mShadowPositionInY;

		mInitialPositon3D = aPosition;
		mDirectionUnitVector = aDirectionUnitVector;
		mInitialDirectionUnitVector = aDirectionUnitVector;
		mSpeed = aSpeed;
		//Collider related assignment 
		mSphericalRadius = Environment.gridBlkSize * 0.3f ;


		// getGridPoint takes the column, then the row. The right diagonal steps one column up and
		// one row up, and the left diagonal steps one column down and one row up. Both keep the
		// bullet climbing the rows while it switches sides.
		mRightDirectionVector = (BehaviorStructs.getGridPoint(3,3) - BehaviorStructs.getGridPoint(2,2)).normalized;
		mLeftDirectionVector  = (BehaviorStructs.getGridPoint(2,4) - BehaviorStructs.getGridPoint(3,3)).normalized;

		// The shadow must exist before KillAndDisableBullet below, because that call deactivates
		// the shadow too.
		mShadowInstance = Instantiate(mShadowPrefab) as GameObject;

		mShadowInstance.transform.localScale = new Vector3(Environment.gridBlkSize*0.3f,Environment.gridBlkSize*0.3f,Environment.gridBlkSize*0.3f);

		// Bullets start inactive. Unity does not call Update on an inactive object, so nothing
		// moves until SpawnNewBullet.
		KillAndDisableBullet();

	}

	public void DestroyObjects()
	{
		GameObject.Destroy(mShadowInstance);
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
		
		mPosition3D += mDirectionUnitVector *mSpeed*Time.deltaTime*GameLogic.SpeedScaleFactor;

		transform.position = mPosition3D;

		mShadowPosition3D = mPosition3D;

		// The shadow follows 0.12 units below the bullet. This replaces the 0.48 height set in
		// Init on the first Update.
		mShadowPosition3D.y = mPosition3D.y - mDifferenceInShadowPositionInY;

		mShadowInstance.transform.position = mShadowPosition3D;


		CheckCollision();

		// Spin in degrees per frame, for looks only.
		transform.Rotate(20.0f,30.75f,20.5f);

	}

	/// <summary>
	/// The side columns turn the bullet back toward the playfield without counting as a bounce. The
	/// bottom check uses screen space, and the top check uses grid rows.
	/// </summary>
	void CheckBoundariesAndSetDirection(){
		

		Vector3 mTempPosition  = Vector3.zero;
		
		//Check for x-axis out of boundaries
		Vector3 objScreenPos = Camera.mainCamera.WorldToScreenPoint(mPosition3D);
		
		Vector2Int vectorForPoint = BehaviorStructs.pointToIndexInt(mPosition3D);


		if (vectorForPoint.x <= CommonData.MOST_LEFT_COLUMN_ON_SCREEN) {
			mCurrentDirection           		= E_DIRECTION.E_DIRECTION_RIGHT;
			SetNewDirection(mRightDirectionVector);

		}
		if (vectorForPoint.x >= CommonData.MOST_RIGHT_COLUMN_ON_SCREEN) {
			mCurrentDirection           		= E_DIRECTION.E_DIRECTION_LEFT;
			SetNewDirection(mLeftDirectionVector);

		}


		// A screen y below zero means the bullet has passed below the bottom edge of the camera
		// view.
		if(objScreenPos.y < 0.0f)
			KillAndDisableBullet();

		if(vectorForPoint.y >= CommonData.MOST_TOP_COLUMN_ON_SCREEN)
			KillAndDisableBullet();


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
				// Mushroom, enemy and centipede hits bounce the bullet and stop the scan. Static
				// objects and ladybugs bounce it without a break, so later colliders in the same
				// array can flip it again in the same frame. Each flip counts toward the limit.
				if(col.tag == CommonData.ENTITY_TAGS[(int)CommonData.TAGS.TAG_MUSHROOM])
				{
					Vector3 mushPos = col.gameObject.transform.position;
					
					MushroomBehavior mushBehav = col.gameObject.GetComponent<MushroomBehavior>();
					mushBehav.decreaseHealth(mIsPlayer);
					if(mushBehav.isDead())
						MushroomBehavior.killMushroom(col.gameObject,mIsPlayer) ;
					BounceOnObstacle();
					break;
				}
				else if(col.tag == CommonData.ENTITY_TAGS[(int)CommonData.TAGS.TAG_STATICOBJECT]){
					GenericEffectRoutines.Instance.enqueueExplosion(col.gameObject.transform.position,mDesctructableObjectBlockedExplosionEffect_Prefab);
					BounceOnObstacle() ;
					
				}else if(col.tag == CommonData.ENTITY_TAGS[(int)CommonData.TAGS.TAG_ENEMY] )
				{

					Vector3 mushPos = col.gameObject.transform.position;
					BugsBehavior.killBug(col.gameObject,false) ;
					BounceOnObstacle() ;

					break;
			
				}//^-- collision with BUG ------<
				else if( col.tag == CommonData.ENTITY_TAGS[(int)CommonData.TAGS.TAG_CENTIPEDE]){
				
					Vector3 mushPos = col.gameObject.transform.position;
					MoveControl.killCentipedeSegment( col.gameObject , false ) ;

					BounceOnObstacle() ;		
					break;


				}//-----> end of collision with CENTIPEDE SEGMENT checks

				else if(col.tag == CommonData.ENTITY_TAGS[(int)CommonData.TAGS.TAG_LADYBUG])
				{				
					GameObject ladyBugObj = col.gameObject;
					
					BounceOnObstacle();
					
					//code to damage Lady bug
					LadyBug ladyBug = ladyBugObj.GetComponent<LadyBug>();
					if(ladyBug!=null){
						
						ladyBug.onCollisionWithWeapons(5);
					}
					
				}
				
			}

		}
	}
	

	
	static public Vector3 mNewStartingPointForBullets {
		get {
			return mInitialPositon3D;
		}
		set {
			mInitialPositon3D = value;
		}
	}

	public bool IsActive(){
		return mIsActive;
	}

	void BounceOnObstacle(){

		// Any direction other than left, including the straight direction given to SpawnNewBullet,
		// switches to the left diagonal.
		if(mCurrentDirection== E_DIRECTION.E_DIRECTION_LEFT){
			mCurrentDirection           		= E_DIRECTION.E_DIRECTION_RIGHT;
			SetNewDirection(mRightDirectionVector);
		}
		else
		{
			mCurrentDirection           		= E_DIRECTION.E_DIRECTION_LEFT;
			SetNewDirection(mLeftDirectionVector);
		}


		mBounceCount++;
		if(mBounceCount>=mMaxNumberOfBouncesAllowed)
			KillAndDisableBullet();

	}

	void KillAndDisableBullet(){
		gameObject.SetActiveRecursively(false);
		mShadowInstance.SetActiveRecursively(false);
		mIsActive = false;
	}

	public void SpawnNewBullet(Vector3 aDirectionUnitVector,E_DIRECTION aDirectionType){

		mInitialDirectionUnitVector         = aDirectionUnitVector;

		mCurrentDirection           		= aDirectionType;

		gameObject.SetActiveRecursively(true);
		mShadowInstance.SetActiveRecursively(true);
		mIsActive = true;

		// The position comes from the shared static start point, not from this instance's own
		// state.
		mPosition3D = mInitialPositon3D;
		mDirectionUnitVector                = mInitialDirectionUnitVector;

		AudioManager.Instance.PlayEffect("RubberBullet_Fire");
		mBounceCount = 0;
	}
}

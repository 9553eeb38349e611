/*
 * Flies an air strike straight up the map's middle column, from the grid point at row 1 to the one
 * at the last row, and hits targets on both sides of its path. OnInit sets the route, the spacing
 * between drops and the side offsets, then starts the AirAttack visual effect. Each Update moves
 * the plane through MoveAirPlane, which calls DropBomb once the plane has moved more than half a
 * grid block since the last drop. When the distance flown reaches the route length, mLife is set
 * to zero.
 */
using UnityEngine;

public class DDTAirStrike : BaseWeapon {
	
	private Vector3 mAiroplanePosition3D;
	private Vector3 mAiroplanePreviousPosition3D;
	private Vector3 mAiroplaneInitialPosition3D;
	
	private Vector3 mAirPlaneDirectionUnitVector;
	private Vector3 mLeftSideDirectionUnitVector;
	private Vector3 mRightSideDirectionUnitVector;
	
	/// <summary>
	/// Spacing between drops. A drop fires only when the distance since the last drop is strictly
	/// greater than this value.
	/// </summary>
	private float mDistanceIntervalBetweenBombDrops;
	
	//sphere collider
	private float   mRadiusOfBombEffect;
	
	/// <summary>
	/// Distance added along the route on each Update call. It is not scaled by Time.deltaTime.
	/// </summary>
	public float mMovemenSpeed;
	
	/// <summary>
	/// Route length from the first row to the last, used as the stopping distance.
	/// </summary>
	private float mBottomToTopDistance;
	
	
	public GameObject mAirplaneBombingEffect_Prefab;
	private GameObject  mAirplaneBombingEffectInstance;
	
	protected override void OnInit (Vector3 aStartPosition3D) 
	{
		DebugLogger.DEBUG_INFO("Start Function of DDTAirStrike-----------------------");
		
		mLife =15f;
		
		// Example: with gridBlkSize 2, each bomb sphere has radius 2 and drops are 1 unit apart.
		mRadiusOfBombEffect = Environment.gridBlkSize*1f;
		mDistanceIntervalBetweenBombDrops = Environment.gridBlkSize*0.5f;
		
		Quaternion mTempQuaternion = Quaternion.Euler(90,45,0);
		mAiroplanePosition3D = BehaviorStructs.getGridPoint( CommonData.mMapSize.mColumn/2 , 1);
		Vector3 mAiroplaneFinalPosition3D =	BehaviorStructs.getGridPoint( CommonData.mMapSize.mColumn/2 , CommonData.mMapSize.mRow );
		mBottomToTopDistance = (mAiroplanePosition3D - mAiroplaneFinalPosition3D).magnitude;
		
		mAiroplanePreviousPosition3D = mAiroplanePosition3D;
		mAiroplaneInitialPosition3D = mAiroplanePosition3D;
		
		Vector3 cameraForwardVector = Camera.mainCamera.transform.forward.normalized;
		mAirPlaneDirectionUnitVector = (mAiroplaneFinalPosition3D - mAiroplanePosition3D).normalized;
		// Crossing the flight direction with world up gives a horizontal unit vector perpendicular
		// to the route. For a route along +z this is (-1, 0, 0), and the right side is its
		// negation. Bomb centres therefore sit one world unit to each side, whatever the grid
		// block size.
		mLeftSideDirectionUnitVector = Vector3.Cross(mAirPlaneDirectionUnitVector,Vector3.up);
		mRightSideDirectionUnitVector = -mLeftSideDirectionUnitVector;
		
		// The instance is kept so DestroyObjects can reach its AirAttack component. OnInit must
		// run before DestroyObjects, or the instance is null.
		mAirplaneBombingEffectInstance = Instantiate(mAirplaneBombingEffect_Prefab) as GameObject;
		AirAttack mAirAttack = mAirplaneBombingEffectInstance.GetComponent<AirAttack>();
		mAirAttack.StartEffect();

		AudioManager.Instance.PlayEffect("DDTAirStrike_Fire");

	}
	
	public override void DestroyObjects()
	{
		AirAttack mAirAttack = mAirplaneBombingEffectInstance.GetComponent<AirAttack>();
		mAirAttack.SetToDestroy();
	}
	
	protected override void Update () 
	{
		base.Update();
		
		MoveAirPlane();
		
	}
	
	
	private void MoveAirPlane(){
		
		// Example: speed 0.3 and interval 1.0 give 0.3, 0.6, 0.9 and then 1.2 since the last drop.
		// The fourth step drops a bomb and resets the reference point to the current position.
		mAiroplanePosition3D += mAirPlaneDirectionUnitVector*mMovemenSpeed;
		
		float mDistanceLength = (mAiroplanePreviousPosition3D - mAiroplanePosition3D).magnitude;
		
		if(mDistanceLength > mDistanceIntervalBetweenBombDrops){
			mAiroplanePreviousPosition3D = mAiroplanePosition3D;
			DropBomb();
		}
		
		// Motion is a straight line from the initial point, so this distance equals the total
		// distance flown. The ">=" test ends the flight on the step that reaches or passes the
		// last row.
		float mAiroplaneToInitialPositionDistance = (mAiroplaneInitialPosition3D - mAiroplanePosition3D).magnitude;
		
		if(mAiroplaneToInitialPositionDistance >= mBottomToTopDistance){
			mLife = 0;
		}
	}
	
	/// <summary>
	/// Checks one sphere of mRadiusOfBombEffect at each side offset and handles the mushrooms,
	/// enemies and centipede segments found in it. A collider inside both spheres is handled by
	/// both loops.
	/// </summary>
	private void DropBomb(){
		Vector3 mLeftBombPosition3D = mAiroplanePosition3D + mLeftSideDirectionUnitVector;
		Vector3 mRightBombPosition3D = mAiroplanePosition3D + mRightSideDirectionUnitVector;
		
		//mushroom collision		
		bool mIsPlayer = true;
		
		Collider[] cols =  Physics.OverlapSphere(mLeftBombPosition3D, mRadiusOfBombEffect);
		foreach(Collider col in cols)
		{
			
			
			if(col != null)
			{
				// In the left sphere, a mushroom loses health and is killed only once it is dead.
				if(col.tag == CommonData.ENTITY_TAGS[(int)CommonData.TAGS.TAG_MUSHROOM])
				{
					Vector3 mushPos = col.gameObject.transform.position;
					
					MushroomBehavior mushBehav = col.gameObject.GetComponent<MushroomBehavior>();
					mushBehav.decreaseHealth(mIsPlayer);
					if(mushBehav.isDead())
						MushroomBehavior.killMushroom(col.gameObject,false) ;
				}
				else if(col.tag == CommonData.ENTITY_TAGS[(int)CommonData.TAGS.TAG_ENEMY])
				{
					
					Vector3 mushPos = col.gameObject.transform.position;
					BugsBehavior.killBug(col.gameObject,false) ;
				}//^-- collision with BUG ------<
				else if( col.tag == CommonData.ENTITY_TAGS[(int)CommonData.TAGS.TAG_CENTIPEDE])
				{ Vector3 mushPos = col.gameObject.transform.position;
					MoveControl.killCentipedeSegment( col.gameObject , false ) ;
				}//-----> end of collision with CENTIPEDE SEGMENT checks
				
			}
			
		}
		
		cols =  Physics.OverlapSphere(mRightBombPosition3D, mRadiusOfBombEffect);
		foreach(Collider col in cols)
		{
			
			
			if(col != null)
			{
				// In the right sphere, a mushroom is killed outright, with no health check.
				if(col.tag == CommonData.ENTITY_TAGS[(int)CommonData.TAGS.TAG_MUSHROOM])
				{
					Vector3 mushPos = col.gameObject.transform.position;
					
					MushroomBehavior.killMushroom(col.gameObject, false) ;
				}
				else if(col.tag == CommonData.ENTITY_TAGS[(int)CommonData.TAGS.TAG_ENEMY])
				{
					
					Vector3 mushPos = col.gameObject.transform.position;
					BugsBehavior.killBug(col.gameObject,false) ;
				}//^-- collision with BUG ------<
				else if( col.tag == CommonData.ENTITY_TAGS[(int)CommonData.TAGS.TAG_CENTIPEDE])
				{ Vector3 mushPos = col.gameObject.transform.position;
					MoveControl.killCentipedeSegment( col.gameObject , false ) ;
				}//-----> end of collision with CENTIPEDE SEGMENT checks
				
			}
			
		}
	}
	
	/// <summary>
	/// Draws both bomb spheres at the plane's current position in the editor Scene view.
	/// </summary>
	void OnDrawGizmos() {
		Vector3 mLeftBombPosition3D = mAiroplanePosition3D + mLeftSideDirectionUnitVector;
		Vector3 mRightBombPosition3D = mAiroplanePosition3D + mRightSideDirectionUnitVector;
		
		Gizmos.DrawSphere(mLeftBombPosition3D, mRadiusOfBombEffect);
		Gizmos.DrawSphere(mRightBombPosition3D, mRadiusOfBombEffect);
		
		
	}
	
}

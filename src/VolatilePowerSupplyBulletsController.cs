/*
 * A pooled explosive projectile that flies in a straight line until it hits something, then sets
 * off an area blast. Init sets the speed, collision radius and blast radius, attaches a particle
 * effect once and deactivates the object. SpawnNewBullet places and reactivates it. While active,
 * Update moves it, ends it at the top row and runs CheckCollision. Enemies, static objects and
 * mushrooms cause a blast at the hit object, centipede segments are scored and killed as the shot
 * passes through, and nearby spider webs are destroyed with blasts of their own.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class VolatilePowerSupplyBulletsController : MonoBehaviour {
	private Vector3 	mPosition3D;
	private Vector3 	mInitialPositon3D;
	private Vector3		mDirectionUnitVector;
	private Vector3 	mInitialDirectionUnitVector;
	
	
	private float		mSpeed;
	//sphere collider
	private float   mSphericalRadius;
	public GameObject mExplosionEffect_Prefab;
	
	private bool mIsActive;


	// particle explosion
	public GameObject mParticleEffect_Prefab;
	private GameObject mParticleEffectInstance;
	private ProjectileEffController mArrowEffectController;
	
	private E_DIRECTION	mCurrentDirection;
	
	private float   mRadiusOfExplosion;
	/// <summary>
	/// Set in the inspector and must be set before Init. Init multiplies it by gridBlkSize, so 1.5
	/// tiles with a block size of 2 gives a blast radius of 3.
	/// </summary>
	public float mNumOfTilesInRadius;
	
	// Use this for initialization
	void Start () {
	}
	
	/// <summary>
	/// The hit-test radius is 0.15 grid blocks scaled by aCollisionRadiusFactor. With gridBlkSize 2
	/// and a factor of 1, that is 0.3.
	/// </summary>
	public void Init(Vector3 aPosition,Vector3 aDirectionUnitVector,float aSpeed,float aCollisionRadiusFactor){
		mPosition3D = aPosition;
		mInitialPositon3D = aPosition;
		
		mDirectionUnitVector = aDirectionUnitVector;
		mInitialDirectionUnitVector = aDirectionUnitVector;
		
		mSpeed = aSpeed;
		
		//Collider related assignment
		mSphericalRadius =  Environment.gridBlkSize*0.15f*aCollisionRadiusFactor;


		mIsActive = false;

		
		// The effect is created only when a prefab is assigned and none exists yet, so repeated
		// Init calls reuse the first instance.
		if(mParticleEffect_Prefab && mParticleEffectInstance == null){
			mParticleEffectInstance = Instantiate(mParticleEffect_Prefab,new Vector3(0,0,0), Quaternion.identity) as GameObject;
			// Parenting keeps the effect moving with the projectile.
			mParticleEffectInstance.transform.parent = transform;
			mArrowEffectController = mParticleEffectInstance.GetComponent<ProjectileEffController>();
			
			GameObject mLightmap = transform.FindChild("lightmap").gameObject;
			
			if(mArrowEffectController != null && mLightmap != null){
				mArrowEffectController.UpdateLightmap(mLightmap);
				mArrowEffectController.Reset();
			}
		}
		
		mRadiusOfExplosion = Environment.gridBlkSize*mNumOfTilesInRadius;
		
		KillAndDisableBullet();		
	}
	
	void SetNewPosition(Vector3 aPosition){
		mPosition3D = aPosition;
	}

	public void DestroyObjects()
	{
		DestroyObject(mParticleEffectInstance);
	}
	
	// Update is called once per frame
	void Update () {
		// Nothing runs while the bullet is inactive.
		if(mIsActive){
			
			CheckBoundariesAndSetDirection();
			
			mPosition3D += mDirectionUnitVector *mSpeed*Time.deltaTime*GameLogic.SpeedScaleFactor;
			
			transform.position = mPosition3D;
			
			CheckCollision();
		}
	}
	
	void CheckBoundariesAndSetDirection(){
		
		if(BehaviorStructs.pointToIndexInt(mPosition3D).y >= CommonData.MOST_TOP_COLUMN_ON_SCREEN){
			DebugLogger.DEBUG_INFO("TOP BOUNDARYHIT ");
			KillAndDisableBullet();
		}
		
	}

	
	void CheckCollision()
	{
		int centipedeexactnumber = 0;
		//collision with mushroom
		Collider[] cols =  Physics.OverlapSphere(mPosition3D, mSphericalRadius);
		foreach(Collider col in cols)
		{
			bool mIsPlayer = true;
			if(col != null)
			{
				Vector3 Pos = col.gameObject.transform.position;

				E_BUG_TYPE mLocalBugType;
				BugsBehavior bb = col.gameObject.GetComponent<BugsBehavior>();
				if( null != bb)
				{
					mLocalBugType = bb.BugType;
					if(mLocalBugType == E_BUG_TYPE.BUG_CENTIPEDE )
					{
						mLocalBugType = E_BUG_TYPE.BUG_CENTIPEDE;
						
					}
				}
				
				
				// An enemy or static object hit causes a blast around that object, ends the shot
				// and tries the delegation achievement, then the loop stops.
				if(col.tag == CommonData.ENTITY_TAGS[(int)CommonData.TAGS.TAG_ENEMY] || col.tag ==CommonData.ENTITY_TAGS[(int)CommonData.TAGS.TAG_STATICOBJECT] ){
					
					GameObject mushObj = col.gameObject;
					GenericEffectRoutines.Instance.killGrenadeBombObjects(Pos, mRadiusOfExplosion, mExplosionEffect_Prefab);
					KillAndDisableBullet();
					
					AchievementManager.tryAchievementMasterOfDelegation(1);
					
					break;
				}
				else if(col.tag == CommonData.ENTITY_TAGS[(int)CommonData.TAGS.TAG_MUSHROOM] ){
					
					GameObject mushObj = col.gameObject;
					
					GenericEffectRoutines.Instance.killGrenadeBombObjects(Pos, mRadiusOfExplosion, mExplosionEffect_Prefab);
					KillAndDisableBullet();
					
					
					break;
				}	
				else if(col.tag == CommonData.ENTITY_TAGS[(int)CommonData.TAGS.TAG_CENTIPEDE]){
					// A centipede hit does not end the shot. Each segment adds score by its part
					// and is then killed. After three segments in one frame, the achievement is
					// tried and the scan stops. A segment with no MoveControl, or one that is not
					// head, body or tail, is killed with no score.
					MoveControl mct=col.gameObject.GetComponent<MoveControl>();
					
					
					if(mct != null){
						
						if(mct.isHead()){
							GameLogic.sGnomeController.AddScoreToPlayer((int)E_BUG_TYPE.BUG_CENTIPEDE_HEAD,Pos);
							
						}
						else if(mct.isBody()){
							GameLogic.sGnomeController.AddScoreToPlayer((int)E_BUG_TYPE.BUG_CENTIPEDE,Pos);
							
						}
						else if(mct.isTail()){
							GameLogic.sGnomeController.AddScoreToPlayer((int)E_BUG_TYPE.BUG_CENTIPEDE,Pos);
							
						}
					}
					
					MoveControl.killCentipedeSegment( col.gameObject , false );
					centipedeexactnumber++;
					
					if(centipedeexactnumber>=3){
						AchievementManager.tryAchievementMasterOfDelegation(1);
						
						break;
					}
				
				}//end of centipede checking >---
				else if(col.tag == CommonData.ENTITY_TAGS[(int)CommonData.TAGS.TAG_LADYBUG])
				{				
					GameObject ladyBugObj = col.gameObject;
					
					// A ladybug hit ends the shot and deals 5 damage, but the loop goes on to
					// later colliders.
					KillAndDisableBullet();
					
					//code to damage Lady bug
					LadyBug ladyBug = ladyBugObj.GetComponent<LadyBug>();
					if(ladyBug!=null){
						
						ladyBug.onCollisionWithWeapons(5);
						
					}
					
					
				}
				
			}
			
		}
		//break the shot if it hits a spiderweb
		List <SpiderWeb> Webs= new List<SpiderWeb>();
		
		// The web check runs every active frame after the collider scan, even when that scan has
		// already ended the shot. Each web found is killed, causes a blast at its own position and
		// is removed, until the list is empty.
		SpiderWeb.CollideWithSpiderWeb(this.transform.position, ((1000 + mSphericalRadius*1000)), ref Webs);
		int spidercount = Webs.Count;
		while(Webs.Count>0){
				Vector3 position = Webs[0].transform.position;
				SpiderWeb.killSpiderWeb(Webs[0]);
				GenericEffectRoutines.Instance.killGrenadeBombObjects(position, mRadiusOfExplosion, mExplosionEffect_Prefab);
		
			Webs.Remove(Webs[0]);
		}
		
		// Example: a counter at 8 plus 3 webs reaches 11 and unlocks the achievement. Once it is
		// achieved, the counter is no longer increased.
		if(spidercount > 0){
			KillAndDisableBullet();

			if(AutoSaveManager.Instance.isAchievementAchieved((int)ACHIEVEMENT_TYPES.ACHIEVEMENT_ARACHNOPHOBES_REVENGE) == false)
			{
				GameLogic.sGameLogic.GenericUserProfile.iArachnophobesRevenge+= spidercount;
				
				if(GameLogic.sGameLogic.GenericUserProfile.iArachnophobesRevenge>= 10){
					AchievementManager.unlockAchievement(string.Empty,ACHIEVEMENT_TYPES.ACHIEVEMENT_ARACHNOPHOBES_REVENGE,0.0f);
					DebugLogger.DEBUG_INFO("unlockAchievement: "+"ACHIEVEMENT_ARACHNOPHOBES_REVENGE!");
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
	
	public void SpawnNewBullet(Vector3 aPosition,Vector3 aDirectionUnitVector,E_DIRECTION aDirectionType){
		
		mInitialDirectionUnitVector         = aDirectionUnitVector;
		mCurrentDirection           		= aDirectionType;
		mIsActive = true;

		// The start position comes from the caller.
		mPosition3D = aPosition;
		mDirectionUnitVector                = mInitialDirectionUnitVector;

		gameObject.SetActiveRecursively(true);

		AudioManager.Instance.PlayEffect("VolatilePowerSupply_Fire");
	}
	
	void OnDrawGizmos() {
		
	}
	
	
}

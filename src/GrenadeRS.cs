/*
 * Throws this object along the same arc as the other grenades, spinning it each physics tick. On
 * landing it spawns an explosion at the target and kills everything within five tiles of it,
 * scaled by weapon level. Start sets the life and effect scale, InitGrenade prepares the throw and
 * shadow, and FixedUpdate moves the object until it drops below launch height.
 * KaboomEverythingInTheArea then creates the explosion and sets mLife to 0 so IsDead turns true.
 * DestroyObjects reads that explosion, so landing has to come first.
 */
using UnityEngine;
using System;

public class GrenadeRS : MonoBehaviour
{
	private float mLife;
	public Vector3 mStartPosition3D;
	public Vector3 mDestinationPosition3D;
	public GameObject mExplosionPrefab; //prefab to spawn as explosion
	private GameObject mExplosionInstance;
    public GameObject mGrenadeBombShadow_Prefab;
	private GameObject mGrenadeBombShadowInstance;

	private Vector3 mVelocityVector;
	private float mSpeed;
	
	private float mInitialHeightOfProjectile;
	private float mInitialGrenadeHeight = 0.5f;
	private float mCurrentGrenadeHeight;
	
	private float mVelocityInYAxis;
	
	private bool mDoUpdatePosition;
	
	private Vector3 mNormalizedCameraDirection;
	private Vector3 mNormalizedProjectileDirection;
	
	private Vector3 mCurrentPosition;
	private Vector3 mGrenadePosition3D;
	public float mfBombEffectScale = 1.0f;

	// Use this for initialization
	void Start () 
	{
		mLife = 5;
		
		mNormalizedProjectileDirection = (BehaviorStructs.getGridPoint(1,1) - BehaviorStructs.getGridPoint(0, 2)).normalized;
		mNormalizedCameraDirection = (Camera.mainCamera.transform.position - BehaviorStructs.getGridPoint(15, 50)).normalized;
		
		int lCurrentWeaponLevel = 0;
		lCurrentWeaponLevel = AutoSaveManager.Instance.GetWeaponCurrentLevel(17);
		// Uses the grenade bomb's level and scale table, but only from level 4 up: level 4 reads
		// scale index 3, and lower levels keep scale 1.
		if(lCurrentWeaponLevel > 3)
		{
			mfBombEffectScale = WeaponsManager.GetWeaponScaleByLevel(E_WEAPON_TYPES.E_WEAPON_GRENADE_BOMB,lCurrentWeaponLevel - 1);
		}
	}


	public void InitGrenade(Vector3 aStartPosition3D, Vector3 aDestination3D)
	{	
		if(mDoUpdatePosition == true)
		{
			return;
		}
		AudioManager.Instance.PlayEffect("Gadget_Drag-Drop-To-Activate");
		mStartPosition3D = aStartPosition3D;
		mDestinationPosition3D = aDestination3D;
		
		float lMagnitudeVector;
		// Horizontal unit direction with y dropped; the flight time below uses the full 3D
		// distance over speed 6.
		Vector3 lVelocityVector = ((mDestinationPosition3D - mStartPosition3D).normalized);
		lVelocityVector.y = 0f;//bugfix 1868 see also FireTosser.cs <--- FireTosser.cs Needs this as well.
		lVelocityVector = lVelocityVector.normalized;
		
		lMagnitudeVector = (mDestinationPosition3D - mStartPosition3D).magnitude;
		
		mCurrentGrenadeHeight = mInitialGrenadeHeight;
		
		mCurrentPosition = new Vector3(mStartPosition3D.x, mInitialGrenadeHeight, mStartPosition3D.z);		
		mGrenadePosition3D = new Vector3(mStartPosition3D.x, mInitialGrenadeHeight, mStartPosition3D.z);
		
		mSpeed = 6f;
		
		// An upward speed of g*T/2 brings the object back to launch height after T = distance / 6;
		// for example, 6 units gives T = 1 s and 4.905 upward.
		mVelocityInYAxis = 9.81f/2 * (lMagnitudeVector / mSpeed);
		
		mVelocityVector = lVelocityVector;
		
		mDoUpdatePosition = true;

        Quaternion lRotationToAlignForwardToFaceTowardsCamera = Quaternion.Euler(90, 45, 0);
        Vector3 mGrenadeBombShadow_Prefabpos = mCurrentPosition;
        mGrenadeBombShadow_Prefabpos.y = 0.3f;


        mGrenadeBombShadowInstance = Instantiate(mGrenadeBombShadow_Prefab, mGrenadeBombShadow_Prefabpos, lRotationToAlignForwardToFaceTowardsCamera) as GameObject;
    }

	/// <summary>
	/// Tells the impact explosion to destroy itself and removes the shadow if it still exists.
	/// </summary>
	public void DestroyObjects()
	{
		NukeExplosion lNukeExplosionController = mExplosionInstance.GetComponent<NukeExplosion>();
		lNukeExplosionController.SetToDestroy ();
        if (mGrenadeBombShadowInstance != null)
            UnityEngine.Object.DestroyObject(mGrenadeBombShadowInstance);
	}
	public bool IsDead()
	{
		Boolean lGorsImpactOccurred = false;
		
		if(mLife <= 0f)
		{
			lGorsImpactOccurred = true;
		}
		
		return lGorsImpactOccurred;
	}
	
	void FixedUpdate()
	{
		if(mDoUpdatePosition == false)
			return;
		
		float lHorizontalDistanceMoved = mSpeed * Time.fixedDeltaTime;
		
		mCurrentPosition += mVelocityVector * lHorizontalDistanceMoved;
		
		mVelocityInYAxis = mVelocityInYAxis - (9.81f * Time.fixedDeltaTime);
		
		mCurrentGrenadeHeight = mCurrentGrenadeHeight + (mVelocityInYAxis*Time.fixedDeltaTime);
		
		mGrenadePosition3D.x = mCurrentPosition.x;
		mGrenadePosition3D.y =mCurrentGrenadeHeight;
		mGrenadePosition3D.z = mCurrentPosition.z;
		
		transform.position = mGrenadePosition3D;

		Vector3 mGrenadeBombShadow_Prefabpos = mGrenadePosition3D;
        mGrenadeBombShadow_Prefabpos.y = 0.3f;


        mGrenadeBombShadowInstance.transform.position = mGrenadeBombShadow_Prefabpos;
		
		// Spins the object 10° about z each physics tick.
		transform.Rotate(0f,0f,10f);
		
		// Landing check; clearing the flag stops movement, so the blast happens once.
		if(mCurrentGrenadeHeight < mInitialGrenadeHeight)
		{			
			KaboomEverythingInTheArea();
			mDoUpdatePosition = false;
		}
	}
	
	public void KaboomEverythingInTheArea()
	{
		// Five tiles times the grid block size, then times the effect scale: block size 1 and
		// scale 2 kill within 10 units of the target.
		float lBombRadius = Environment.gridBlkSize * 5f; 
		
		// The explosion is spawned at the target point, not where the object came down.
		mExplosionInstance = Instantiate(mExplosionPrefab, mDestinationPosition3D, Quaternion.identity) as GameObject;
		NukeExplosion lNukeExplosionController = mExplosionInstance.GetComponent<NukeExplosion> ();
		lNukeExplosionController.StartEffect (mfBombEffectScale);

		GenericEffectRoutines.Instance.killGrenadeBombObjects(mDestinationPosition3D, lBombRadius*mfBombEffectScale, mExplosionPrefab);
		AudioManager.Instance.PlayEffect("GORS_Impact");
		mLife = 0;
        UnityEngine.Object.DestroyObject(mGrenadeBombShadowInstance);
	}
}

/*
 * Moves this object along a ballistic arc to a target and, on landing, kills everything within a
 * radius of the target and plays a grenade explosion. Start creates the explosion object in
 * advance and picks an effect scale from the saved weapon level. InitGrenade sets up the throw and
 * the ground shadow, and FixedUpdate moves the object until it falls below launch height, then
 * calls KaboomEverythingInTheArea. That method sets mLife to 0, the only change after Start that
 * makes IsDead true, and OnDestroy tells the explosion to destroy itself.
 */
using UnityEngine;
using System;

public class GrenadeBomb : MonoBehaviour
{
	private float mLife;
	public Vector3 mStartPosition3D;
	public Vector3 mDestinationPosition3D;
	public GameObject mExplosionPrefab; //prefab to spawn as explosion
	public GameObject mGrenadeExplosionPrefab;
	protected GameObject mGrenadeExplosionInstance;
	protected GrenadeExplosion mGrenadeExplosionController;
    public GameObject mGrenadeBombShadow_Prefab;
	private GameObject mGrenadeBombShadowInstance;

	private Vector3 mVelocityVector;
	private float mSpeed;
	
	private float mInitialHeightOfProjectile;
	private float mInitialGrenadeHeight = 0.5f;
    private float mCurrentGrenadeHeight;
	
	private float mVelocityInYAxis;
	
	private bool mDoUpdatePosition;
	
	private Vector3 mCurrentPosition;
	private Vector3 mGrenadePosition3D;
	/// <summary>
	/// Radius in grid tiles, set in the Inspector; at impact it is multiplied by the grid block
	/// size and the effect scale.
	/// </summary>
	public int mNumOfTilesInRadius;
	public float mfBombEffectScale = 1.0f;
	// Use this for initialization
	void Start () 
	{
		mLife = 5;

		// Created at the origin now and moved to the grenade on impact, so the explosion exists
		// before landing.
		mGrenadeExplosionInstance = Instantiate(mGrenadeExplosionPrefab, new Vector3 (0,0,0), Quaternion.identity) as GameObject;

		mGrenadeExplosionController = mGrenadeExplosionInstance.GetComponent<GrenadeExplosion> ();

		int lCurrentWeaponLevel = 0;
		// Level for weapon slot 17; the scale table is read at level minus one, so level 3 uses
		// index 2, and level 0 keeps the default scale of 1.
		lCurrentWeaponLevel = AutoSaveManager.Instance.GetWeaponCurrentLevel(17);
		if(lCurrentWeaponLevel > 0)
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
		// Horizontal unit direction with y dropped. Flight time is the 3D distance over speed 6,
		// and the vertical speed g*T/2 brings the grenade back to 0.5 height after T. Example: 9
		// units gives T = 1.5 s and about 7.36 upward, so the peak is about 2.76 above the start
		// height.
		Vector3 lVelocityVector = ((mDestinationPosition3D - mStartPosition3D).normalized);
		lVelocityVector.y = 0f; //bugfix 1868 see also FireTosser.cs <--- FireTosser Needs this to prevent the ball from overshoot its target when aimed directly upwards
		
		lVelocityVector = lVelocityVector.normalized;
		
		lMagnitudeVector = (mDestinationPosition3D - mStartPosition3D).magnitude;
		
		mCurrentGrenadeHeight = mInitialGrenadeHeight;
		
		mCurrentPosition = new Vector3(mStartPosition3D.x, mInitialGrenadeHeight, mStartPosition3D.z);		
		mGrenadePosition3D = new Vector3(mStartPosition3D.x, mInitialGrenadeHeight, mStartPosition3D.z);
		
		mSpeed = 6f;
		
		mVelocityInYAxis = 9.81f/2 * (lMagnitudeVector / mSpeed);
		
		mVelocityVector = lVelocityVector;
		
		mDoUpdatePosition = true;

        Quaternion lRotationToAlignForwardToFaceTowardsCamera = Quaternion.Euler(90, 45, 0);
        Vector3 mGrenadeBombShadow_Prefabpos = mCurrentPosition;
        mGrenadeBombShadow_Prefabpos.y = 0.3f;


        mGrenadeBombShadowInstance = Instantiate(mGrenadeBombShadow_Prefab, mGrenadeBombShadow_Prefabpos, lRotationToAlignForwardToFaceTowardsCamera) as GameObject;
    }
	public bool IsDead()
	{
		Boolean lGrenadeInflictionDone = false;
		
		if(mLife <= 0f)
		{
			lGrenadeInflictionDone = true;
		}
		
		return lGrenadeInflictionDone;
	}
	
	void FixedUpdate()
	{
		if(mDoUpdatePosition == false)
			return;
		
		float lHorizontalDistanceMoved = mSpeed * Time.fixedDeltaTime;
		
		mCurrentPosition += mVelocityVector * lHorizontalDistanceMoved;
		
		mVelocityInYAxis = mVelocityInYAxis - (9.81f * Time.fixedDeltaTime);
		
		// There is no height multiplier here, so the peak is v0²/(2g) above launch height.
		mCurrentGrenadeHeight = mCurrentGrenadeHeight + (mVelocityInYAxis*Time.fixedDeltaTime);
		
		mGrenadePosition3D.x = mCurrentPosition.x;
		mGrenadePosition3D.y =mCurrentGrenadeHeight;
		mGrenadePosition3D.z = mCurrentPosition.z;
		
		transform.position = mGrenadePosition3D;

        Vector3 lElipsisGrenadeShadow = mGrenadePosition3D;
        lElipsisGrenadeShadow.y = 0.3f;
        mGrenadeBombShadowInstance.transform.position = lElipsisGrenadeShadow;
		
		// Dropping below launch height counts as landing; clearing the flag makes the blast run
		// once.
		if(mCurrentGrenadeHeight < mInitialGrenadeHeight)
		{			
			KaboomEverythingInTheArea();
			mDoUpdatePosition = false;
		}
	}

    public void KaboomEverythingInTheArea()
	{
		float lBombRadius = Environment.gridBlkSize * mNumOfTilesInRadius; 

		if(mGrenadeExplosionController != null && mGrenadeExplosionInstance != null)
		{
			// The explosion is drawn where this object came down, while the kill circle is centred
			// on the target point.
			mGrenadeExplosionInstance.transform.localPosition = transform.localPosition;
			mGrenadeExplosionController.StartEffect (mfBombEffectScale);
		}

		// Example: 3 tiles of block size 1 with scale 1.5 kill within 4.5 units of the target.
		GenericEffectRoutines.Instance.killGrenadeBombObjects(mDestinationPosition3D, lBombRadius * mfBombEffectScale, mExplosionPrefab);
		AudioManager.Instance.PlayEffect("Grenade_Impact");
        UnityEngine.Object.DestroyObject(mGrenadeBombShadowInstance);
		mLife = 0;
	}

	/// <summary>
	/// Tells the pre-made explosion to clean itself up when this object goes, and logs if Start
	/// never found the controller.
	/// </summary>
	void OnDestroy()
	{
		if(mGrenadeExplosionController != null)
		{
			mGrenadeExplosionController.SetToDestroy ();
		}
		else
		{
			DebugLogger.DEBUG_INFO("ERROR: mGrenadeExplosionController could not be used  as it was NULL");
		}
	}

    /// <summary>
    /// Removes the shadow if it still exists.
    /// </summary>
    public void DestroyObjects()
    {
        if(mGrenadeBombShadowInstance != null)
            UnityEngine.Object.DestroyObject(mGrenadeBombShadowInstance);
    }
}

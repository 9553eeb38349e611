/*
 * An explosion that spawns its core, flame, smoke and lightmap prefabs one frame apart, then
 * starts a lingering burn after PostBurnDelay seconds. Start creates the burn instance ahead of
 * time, inactive, at this position. The coroutine arms a countdown that FixedUpdate runs; when it
 * hits zero, FixedUpdate moves the burn to this position, starts it and marks the explosion done.
 * Destruction waits for both SetToDestroy and completion, and it also asks the burn instance to
 * destroy itself.
 */
using UnityEngine;
using System.Collections;

public class FireTosserExplosion : FxEffectBase
{
	// Fire Core ------------------------
	public GameObject ExpCorePref;

	// Exp Flame ------------------------
	public GameObject ExpBigFlamePref;
	public GameObject ExpSmallFlamePref;

	// Post flame -----------------------
	public GameObject ExpSmokePref;
	public GameObject ExpLightmapPref;

	// Delay for flame burning prefabs -------
	protected float PostBurnDelayTimer = 0f;
	public float PostBurnDelay = 0.2f;

	// Flame burnning ------------------
	public GameObject ExplosionBurnPref;

	/// <summary>
	/// Set at the end of the spawn coroutine and cleared once the burn has started.
	/// </summary>
	protected bool trigered = false;
	
	protected GameObject mExplosionBurnInst;
	protected FlameburningController mExplosionBurnSpt;
	// Use this for initialization
	void Start()
	{
		if (mExplosionBurnInst == null && ExplosionBurnPref != null)
		{
			mExplosionBurnInst = (Instantiate(ExplosionBurnPref,
					new Vector3(0f, 0f, 0f), Quaternion.identity)) as GameObject;

			// The burn stays inactive until FlameburningController.StartEffect activates its
			// hierarchy.
			mExplosionBurnInst.SetActiveRecursively(false);

			mExplosionBurnSpt = mExplosionBurnInst.GetComponent<FlameburningController>();
			mExplosionBurnInst.transform.position = transform.position;
		}
	

		mToDestroy = false;
		mIsEffDone = false;
	}

	// Update is called once per frame
	void Update()
	{

	}

	void FixedUpdate()
	{
		if (_debugtrigered)
		{
			_debugtrigered = false;

			StartEffect();
		}

		if (trigered)
		{
			// With the default 0.2 s delay and a 0.02 s fixed step, the burn starts after about
			// ten steps.
			PostBurnDelayTimer -= Time.deltaTime;

			if (PostBurnDelayTimer <= 0.0f)
			{

				if (mExplosionBurnSpt)
				{
					// Moves the burn again because this object may have moved since Start.
					mExplosionBurnInst.transform.position = transform.position;
					mExplosionBurnSpt.StartEffect();
				}

				trigered = false;
				PostBurnDelayTimer = 0.0f;

				mIsEffDone = true;
			}

		}



		if (mToDestroy && mIsEffDone)
		{
			
			// destroy burning flame
			if (mExplosionBurnSpt)
			{
				mExplosionBurnSpt.SetToDestroy();
			}

			Object.Destroy(gameObject);
		}


	}

	public override void StartEffect()
	{
		mIsEffDone = false;
		StartCoroutine(CreateEffectRoutine());
	}

	private IEnumerator CreateEffectRoutine()
	{
		if (ExpCorePref != null)
		{
			Instantiate(ExpCorePref, transform.position, Quaternion.identity);

			// Each yield spreads the spawns out to one per frame.
			yield return null;
		}

		if (ExpBigFlamePref != null)
		{
			Instantiate(ExpBigFlamePref, transform.position, Quaternion.identity);
			yield return null;
		}

		if (ExpSmallFlamePref != null)
		{
			Instantiate(ExpSmallFlamePref, transform.position, Quaternion.identity);
			yield return null;
		}
	
		if (ExpSmokePref != null)
		{
			Instantiate(ExpSmokePref, transform.position, Quaternion.identity);
			yield return null;
		}

		if (ExpLightmapPref != null)
		{
			Instantiate(ExpLightmapPref, transform.position, Quaternion.identity);
			yield return null;
		}



		trigered = true;
		// The countdown is armed only after every spawn frame has passed.
		PostBurnDelayTimer = PostBurnDelay;
	}

}

/*
 * Runs for SnowingTimer seconds from Start, or again from each StartEffect. It then deactivates
 * its children while keeping the root active, so FixedUpdate keeps running. It is destroyed once
 * SetToDestroy has been called and the effect has stopped.
 */
using UnityEngine;

public class SnowingEffectController : FxEffectBase
{
	public float SnowingTimer = 6f;

	private float mTimerCnt = 0f;
	private float mAlphaTimerCnt = 0f;

	// Use this for initialization
	void Start()
	{
		mTimerCnt = SnowingTimer;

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


		mTimerCnt -= Time.deltaTime;

		if (mTimerCnt <= 0f)
		{
			StopEffect();
		}

		if (mToDestroy && mIsEffDone)
		{
			Object.Destroy(gameObject);
		}
	}

	public void StartEffect()
	{
		mIsEffDone = false;
		gameObject.SetActiveRecursively(true);
		mTimerCnt = SnowingTimer;
	}

	public void StopEffect()
	{
		mIsEffDone = true;
		gameObject.SetActiveRecursively(false);
		gameObject.active = true;
		mTimerCnt = 0f;
	}


}

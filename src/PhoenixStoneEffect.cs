/*
 * Runs for RunTimer seconds after StartEffect, then deactivates its children but keeps the root
 * active. It is destroyed once SetToDestroy has been called and the run has stopped. Because Awake
 * zeroes the timer, the first FixedUpdate stops the effect, so it stays off until started.
 */
using UnityEngine;

public class PhoenixStoneEffect : FxEffectBase
{
	public float RunTimer = 3f;

	private float mTimerCnt = 0f;
	// Use this for initialization
	void Awake()
	{
		mTimerCnt = 0.0f;

		mToDestroy = false;
		mIsEffDone = false;
	}

	// Use this for initialization
	void Start()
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

		transform.gameObject.SetActiveRecursively(true);
		mTimerCnt = RunTimer;
	}

	public void StopEffect()
	{
		mIsEffDone = true;

		transform.gameObject.SetActiveRecursively(false);
		gameObject.active = true;

		mTimerCnt = 0f;
	}
}

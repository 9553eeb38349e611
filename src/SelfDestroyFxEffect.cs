/*
 * Destroys its object after m_SelfDestroyTimer seconds; Start already sets the destroy request, so
 * only the timer decides.
 */
using UnityEngine;

public class SelfDestroyFxEffect : FxEffectBase
{

	public float m_SelfDestroyTimer = 1f;
	// Use this for initialization
	void Start()
	{
		mToDestroy = true;
		mIsEffDone = false;
	}

	void FixedUpdate()
	{
		m_SelfDestroyTimer -= Time.deltaTime;

		if (m_SelfDestroyTimer <= 0f)
		{
			mIsEffDone = true;
		}

		if (mToDestroy && mIsEffDone)
		{
			Object.Destroy(gameObject);
		}
	}
}

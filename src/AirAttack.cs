/*
 * Places one explosion instance at each position in aExpPosList when the object starts, then plays
 * them as a timed wave. StartEffect runs a coroutine that may spawn a jet shadow, waits
 * mDelayforAirPlane, and then starts each explosion's effect with mDelayforAttackWave between
 * them. SetToDestroy passes the request on to every explosion instance. The object is destroyed
 * only after the request has been made and the wave has finished. Start must run before
 * StartEffect or SetToDestroy, because those methods walk mExpInstList, which is built in Start.
 */
using UnityEngine;

using System.Collections;

public class AirAttack : FxEffectBase
{
	public float mDelayforAirPlane = 0.2f;
	public float mDelayforAttackWave = 0.1f;

	/// <summary>
	/// World positions of the explosions, in the order they fire.
	/// </summary>
	public Vector3[] aExpPosList;
	public GameObject mExpPref;
	public GameObject mJetShadowPref;
	public Vector3 mShadowStartPos;
					
	
	public bool mDebugDestroy = false;

	/// <summary>
	/// Filled in Start at the same indexes as aExpPosList. It is left unassigned when that list is
	/// empty, and it holds null entries when mExpPref is null.
	/// </summary>
	protected GameObject[] mExpInstList;
	
	// Use this for initialization
	void Start()
	{
		mToDestroy = false;
		mIsEffDone = false;
		mDebugDestroy = false;

		bool bInit = false;

		if (aExpPosList.Length > 0)
		{
			bInit = true;
		}


		if (bInit)
		{
			mExpInstList = new GameObject[aExpPosList.Length];

			if (mExpPref != null)
			{
				int enumIndex = 0;
				foreach (Vector3 ePos in aExpPosList)
				{

					mExpInstList[enumIndex] = (Instantiate(mExpPref, ePos, Quaternion.identity)) as GameObject;
					enumIndex++;
				}
			}

		}


	}

	void FixedUpdate()
	{
		if (_debugtrigered)
		{
			_debugtrigered = false;

			StartEffect();
		}

		// Both flags are required, so a destroy request made during the wave waits for the
		// coroutine to finish.
		if (mToDestroy && mIsEffDone)
		{
			UnityEngine.Object.Destroy(gameObject);
		}

		if (mDebugDestroy)
		{
			this.SetToDestroy();
			mDebugDestroy = false;
		}
	}

	public override void SetToDestroy()
	{
		foreach (GameObject ExpInst in mExpInstList)
		{
			FxEffectBase ExpInstSpt = ExpInst.GetComponent<FxEffectBase>();

			if (ExpInstSpt != null)
			{
				ExpInstSpt.SetToDestroy();
			}

		}

		mToDestroy = true;

	}

	public override void StartEffect()
	{
		mIsEffDone = false;

		StartCoroutine(CreateEffectRoutine());
	}


	private IEnumerator CreateEffectRoutine()
	{
		if (mJetShadowPref)
		{
			Instantiate(mJetShadowPref, mShadowStartPos, Quaternion.identity);

			// The shadow gets this head start before the first explosion.
			yield return new  WaitForSeconds(mDelayforAirPlane);
		}


		foreach (GameObject ExpInst in mExpInstList)
		{

			FxEffectBase ExpInstSpt = ExpInst.GetComponent<FxEffectBase>();

			if (ExpInstSpt != null)
			{
				ExpInstSpt.StartEffect();

				// The wait happens only after an explosion that actually started. With the shadow
				// at 0.2 and three explosions at 0.1, the explosions start at 0.2, 0.3 and 0.4 s,
				// and the wave is done at 0.5 s.
				yield return new WaitForSeconds(mDelayforAttackWave);

			}

		}

		mIsEffDone = true;

	}

}

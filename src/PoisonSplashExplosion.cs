/*
 * Spawns every non-null prefab in aPoisonSplashEffPrefs at this position in the same frame, waits
 * one frame, then marks the effect done.
 */
using UnityEngine;
using System.Collections;

public class PoisonSplashExplosion : FxEffectBase
{
	
	public GameObject[] aPoisonSplashEffPrefs;


	// Update is called once per frame
	void Update()
	{

	}

	public override void StartEffect()
	{
		mIsEffDone = false;
		StartCoroutine(CreateEffectRoutine());
	}

	private IEnumerator CreateEffectRoutine()
	{
		foreach (GameObject effctPref in aPoisonSplashEffPrefs)
		{
			if (effctPref != null)
			{
				Instantiate(effctPref, transform.position, Quaternion.identity);
			}
		}
		
		yield return null;

		mIsEffDone = true;
	}



}

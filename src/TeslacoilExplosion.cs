/*
 * Spawns every non-null prefab in aTeslacoilEffPrefs at this position in one frame, waits a frame,
 * then marks the effect done.
 */
using UnityEngine;
using System.Collections;

public class TeslacoilExplosion : FxEffectBase
{
	
	public GameObject[] aTeslacoilEffPrefs;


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
		foreach (GameObject effctPref in aTeslacoilEffPrefs)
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

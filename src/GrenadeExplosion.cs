/*
 * On StartEffect(scale), spawns up to six particle prefabs at this position, one per frame, and
 * multiplies each new emitter's min and max size by the scale. It marks the effect done after the
 * last spawn frame. The parameterless StartEffect is the inherited one, which only marks the
 * effect done.
 */
using UnityEngine;
using System.Collections;

public class GrenadeExplosion : FxEffectBase
{
	
	public GameObject ExpCorePref;
	public GameObject ExpOuterPref;
	public GameObject ExpSparkPref;
	public GameObject ExpHeatwavePref;
	public GameObject ExpSmokePref;
	public GameObject ExpLightmapPref;

	/// <summary>
	/// A value of 1.0 keeps the prefab's own sizes. A value of 1.5 turns min 2 / max 4 into 3 / 6.
	/// </summary>
	private float mfWeaponEffectScale = 1.0f;

	// Use this for initialization
	void Start()
	{
		mToDestroy = false;
		mIsEffDone = false;
	}

	public override void StartEffect(float _fWeaponScale)
	{
		// The coroutine reads this field, so it must be stored before the coroutine starts.
		mfWeaponEffectScale = _fWeaponScale;
		StartCoroutine(CreateEffectRoutine());
	}


	private IEnumerator CreateEffectRoutine()
	{

		if (ExpCorePref != null)
		{
			GameObject newObj = Instantiate(ExpCorePref, transform.position, Quaternion.identity) as GameObject;
			// Scales the new instance's legacy ParticleEmitter. The prefab asset itself is left
			// unchanged.
			newObj.particleEmitter.minSize *= mfWeaponEffectScale;
			newObj.particleEmitter.maxSize *= mfWeaponEffectScale;
			// Each yield puts the next spawn on a later frame.
			yield return null;
		}

		if (ExpLightmapPref != null)
		{
			GameObject newObj = Instantiate(ExpLightmapPref, transform.position, Quaternion.identity) as GameObject;
			newObj.particleEmitter.minSize *= mfWeaponEffectScale;
			newObj.particleEmitter.maxSize *= mfWeaponEffectScale;
			yield return null;
		}

		if (ExpSparkPref)
		{
			GameObject newObj = Instantiate(ExpSparkPref, transform.position, Quaternion.identity) as GameObject;
			newObj.particleEmitter.minSize *= mfWeaponEffectScale;
			newObj.particleEmitter.maxSize *= mfWeaponEffectScale;
			yield return null;
		}

		if (ExpOuterPref != null)
		{
			GameObject newObj = Instantiate(ExpOuterPref, transform.position, Quaternion.identity) as GameObject;
			newObj.particleEmitter.minSize *= mfWeaponEffectScale;
			newObj.particleEmitter.maxSize *= mfWeaponEffectScale;
			yield return null;

		}

		if (ExpHeatwavePref != null)
		{
			GameObject newObj = Instantiate(ExpHeatwavePref, transform.position, Quaternion.identity) as GameObject;
			newObj.particleEmitter.minSize *= mfWeaponEffectScale;
			newObj.particleEmitter.maxSize *= mfWeaponEffectScale;
			yield return null;
		}

		if (ExpSmokePref != null)
		{
			GameObject newObj = Instantiate(ExpSmokePref, transform.position, Quaternion.identity) as GameObject;
			newObj.particleEmitter.minSize *= mfWeaponEffectScale;
			newObj.particleEmitter.maxSize *= mfWeaponEffectScale;
			yield return null;

		}

		// Done is set only after every spawn frame has passed, so an earlier destroy request waits
		// until then.
		mIsEffDone = true;


	}


}

/*
 * Spawns a nuclear cloud from nine optional prefabs, one per frame, in a fixed order: cloud 2, the
 * LM prefab, then clouds 3, 4, 0, 1, 5, 6 and 7. Each instance is placed at this position plus the
 * prefab's own local position, so the layout set in each prefab is kept. StartEffect takes an
 * absolute scale and divides it by baseScale to get the multiplier for each emitter's min and max
 * particle size. The class derives from MonoBehaviour directly and keeps its own debug trigger,
 * destroy-request and done flags. FixedUpdate destroys the object once SetToDestroy has been
 * called and the spawn coroutine has finished.
 */
using UnityEngine;
using System.Collections;

public class NukeExplosion : MonoBehaviour
{
	/// <summary>
	/// The scale that maps to a multiplier of 1.
	/// </summary>
	private const float baseScale = 1.8f;
    
	public GameObject Nukecloud0Pref;
	public GameObject Nukecloud1Pref;
	public GameObject Nukecloud2Pref;
	public GameObject Nukecloud3Pref;
	public GameObject Nukecloud4Pref;
	public GameObject Nukecloud5Pref;
	public GameObject Nukecloud6Pref;
	public GameObject Nukecloud7Pref;

	public GameObject Nuke_LMPref;

	public bool _debugtrigered = false;

	protected bool mToDestroy;
	protected bool mIsEffDone;

	/// <summary>
	/// StartEffect overwrites this before the coroutine reads it.
	/// </summary>
	private float mfWeaponEffectScale = baseScale;

	// Use this for initialization
	void Start()
	{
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

			// Passing baseScale gives a multiplier of exactly 1.
			StartEffect(baseScale);
		}

		if (mToDestroy && mIsEffDone)
		{
			Object.Destroy(gameObject);
		}
	}

	public void SetToDestroy()
	{
		mToDestroy = true;
	}

	public void StartEffect(float _lScale)
	{
		// For example, 3.6 / 1.8 = 2.0 doubles the particle sizes, and 0.9 gives 0.5.
		mfWeaponEffectScale = _lScale / baseScale;

		StartCoroutine(CreateEffectRoutine());
	}


	private IEnumerator CreateEffectRoutine()
	{
		if (Nukecloud2Pref != null)
		{
			// Rotation is always identity; only the prefab's local position carries over as an
			// offset.
			GameObject newObj = Instantiate(Nukecloud2Pref, transform.position + Nukecloud2Pref.transform.localPosition, Quaternion.identity) as GameObject;
			newObj.particleEmitter.minSize *= mfWeaponEffectScale;
			newObj.particleEmitter.maxSize *= mfWeaponEffectScale;
			yield return null;
		}

		if (Nuke_LMPref != null)
		{
			GameObject newObj = Instantiate(Nuke_LMPref, transform.position + Nuke_LMPref.transform.localPosition, Quaternion.identity) as GameObject;
			newObj.particleEmitter.minSize *= mfWeaponEffectScale;
			newObj.particleEmitter.maxSize *= mfWeaponEffectScale;
			yield return null;
		}

		if (Nukecloud3Pref != null)
		{
			GameObject newObj = Instantiate(Nukecloud3Pref, transform.position + Nukecloud3Pref.transform.localPosition, Quaternion.identity) as GameObject;
			newObj.particleEmitter.minSize *= mfWeaponEffectScale;
			newObj.particleEmitter.maxSize *= mfWeaponEffectScale;
			yield return null;
		}

		if (Nukecloud4Pref != null)
		{
			GameObject newObj = Instantiate(Nukecloud4Pref, transform.position + Nukecloud4Pref.transform.localPosition, Quaternion.identity) as GameObject;
			newObj.particleEmitter.minSize *= mfWeaponEffectScale;
			newObj.particleEmitter.maxSize *= mfWeaponEffectScale;
			yield return null;
		}

		if (Nukecloud0Pref != null)
		{
			GameObject newObj = Instantiate(Nukecloud0Pref, transform.position + Nukecloud0Pref.transform.localPosition, Quaternion.identity) as GameObject;
			newObj.particleEmitter.minSize *= mfWeaponEffectScale;
			newObj.particleEmitter.maxSize *= mfWeaponEffectScale;
			yield return null;
		}

		if (Nukecloud1Pref != null)
		{
			GameObject newObj = Instantiate(Nukecloud1Pref, transform.position + Nukecloud1Pref.transform.localPosition, Quaternion.identity) as GameObject;
			newObj.particleEmitter.minSize *= mfWeaponEffectScale;
			newObj.particleEmitter.maxSize *= mfWeaponEffectScale;
			yield return null;
		}

		if (Nukecloud5Pref != null)
		{
			GameObject newObj = Instantiate(Nukecloud5Pref, transform.position + Nukecloud5Pref.transform.localPosition, Quaternion.identity) as GameObject;
			newObj.particleEmitter.minSize *= mfWeaponEffectScale;
			newObj.particleEmitter.maxSize *= mfWeaponEffectScale;
			yield return null;
		}

		if (Nukecloud6Pref != null)
		{
			GameObject newObj = Instantiate(Nukecloud6Pref, transform.position + Nukecloud6Pref.transform.localPosition, Quaternion.identity) as GameObject;
			newObj.particleEmitter.minSize *= mfWeaponEffectScale;
			newObj.particleEmitter.maxSize *= mfWeaponEffectScale;
			yield return null;
		}

		if (Nukecloud7Pref != null)
		{
			GameObject newObj = Instantiate(Nukecloud7Pref, transform.position + Nukecloud7Pref.transform.localPosition, Quaternion.identity) as GameObject;
			newObj.particleEmitter.minSize *= mfWeaponEffectScale;
			newObj.particleEmitter.maxSize *= mfWeaponEffectScale;
			yield return null;
		}

		// Done is set after the last spawn frame, so destruction cannot happen mid-sequence.
		mIsEffDone = true;
	}

	/// <summary>
	/// Does nothing. The spawned clouds are separate objects and are not tracked here.
	/// </summary>
	public void StopEffect()
	{
		
	}


}

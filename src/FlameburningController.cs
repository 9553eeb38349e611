/*
 * A flame whose child object "lightmap" flickers: at random intervals of FlameAlphaTimerMin to
 * FlameAlphaTimerMax seconds, the child's material alpha is set to LightmapBaseAlpha plus a random
 * extra of up to LightmapBaseAlphaDelta. After FlameTimer seconds the flame stops itself.
 * StopEffect deactivates the children but re-activates the root, so FixedUpdate keeps running and
 * a later destroy request is still honoured. StartEffect reactivates everything and restarts the
 * timer.
 */
using UnityEngine;

public class FlameburningController : FxEffectBase
{
	public float FlameTimer = 3f;

	private float mTimerCnt = 0f;

	/// <summary>
	/// On a 0–255 scale; it is divided by 255 when applied.
	/// </summary>
	public float LightmapBaseAlpha = 200.0f;
	public float FlameAlphaTimerMin = 0.1f;
	public float FlameAlphaTimerMax = 0.3f;
	public float LightmapBaseAlphaDelta = 50f;

	public Color FlameLightmapColor = new Color(1f, 1f, 1f, 1f);

	private float mAlphaTimerCnt = 0f;

	private GameObject mLightmap;
	// Use this for initialization
	void Start()
	{
		mLightmap = transform.FindChild("lightmap").gameObject;

		mTimerCnt = FlameTimer;
		mAlphaTimerCnt = 0.0f;

		if (mLightmap)
		{
			mLightmap.GetComponent<MeshRenderer>().material.SetColor("_Color",
				new Color(FlameLightmapColor.r, FlameLightmapColor.g, FlameLightmapColor.b, LightmapBaseAlpha / 255f));
		}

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

		// randomized alpha timer
		// update light map alpha
		mAlphaTimerCnt -= Time.deltaTime;
		if (mAlphaTimerCnt <= 0.0f)
		{
			// Picks the length of the next flicker interval.
			mAlphaTimerCnt = Random.Range(FlameAlphaTimerMin, FlameAlphaTimerMax);

			if (mLightmap)
			{
				// Only the base is clamped. With the defaults, 200 plus 0–50 gives 200–250, which
				// is an alpha of about 0.78–0.98.
				if (LightmapBaseAlpha > 255.0f)
				{
					LightmapBaseAlpha = 255.0f;
				}

				Color mScreenColor = mLightmap.GetComponent<MeshRenderer>().material.color;
				

				float newgameOverlayAlpha = (LightmapBaseAlpha + Random.Range(0f, LightmapBaseAlphaDelta)) / 255.0f;

				mLightmap.GetComponent<MeshRenderer>().material.SetColor("_Color",
					new Color(FlameLightmapColor.r, FlameLightmapColor.g, FlameLightmapColor.b, newgameOverlayAlpha));
			}
		}

		mTimerCnt -= Time.deltaTime;

		// StopEffect resets the timer to 0, so this branch repeats each step until StartEffect
		// sets the timer again.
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
		mTimerCnt = FlameTimer;
	}

	public void StopEffect()
	{
		mIsEffDone = true;
		gameObject.SetActiveRecursively(false);
		gameObject.active = true;
		mTimerCnt = 0f;
	}


}

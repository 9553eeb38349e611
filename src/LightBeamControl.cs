/*
 * Scrolls this object's material texture sideways: a timer wraps every mAnimSpeed seconds, its
 * fraction of that period becomes the texture offset, and the texture repeats mMaxScale times
 * across.
 */
using UnityEngine;
public class LightBeamControl : MonoBehaviour
{
	public float 	mAnimSpeed =5.0f;
	public float 	mMinScale = 1.0f;
	public float 	mMaxScale = 5.0f;

	float 			mCurrentTimer;
	Material		mMyMaterial;

	// Use this for initialization
	void Start () {
		if (mMyMaterial==null)
		{
			mMyMaterial = this.GetComponent<Renderer>().material;
		}
	}
	
	// Update is called once per frame
	void Update () {
		mCurrentTimer += Time.fixedDeltaTime;
		if (mCurrentTimer >= mAnimSpeed)
		{
			mCurrentTimer = 0.0f;
		}

		float halfWay = mCurrentTimer/mAnimSpeed*2.0f-1.0f;

		float scale = mMinScale * ((halfWay>=0)? 1:-1);

		// With mAnimSpeed 5 and a timer of 2.5, the offset is 0.5; after each wrap it starts again
		// from 0.
		float offset = mCurrentTimer/mAnimSpeed;
		float maxScale = mMaxScale;

		mMyMaterial.mainTextureScale = new Vector2(maxScale,1);
		mMyMaterial.mainTextureOffset = new Vector2(offset,1);
	}

	 
}

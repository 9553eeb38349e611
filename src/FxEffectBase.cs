/*
 * A base class for effect components that holds a destroy-request flag and a done flag.
 * FixedUpdate destroys the object once both are set. The default StartEffect overloads mark the
 * effect done at once, and setting _debugtrigered starts the effect on the next fixed step.
 */
using UnityEngine;

public class FxEffectBase : MonoBehaviour
{
	public bool _debugtrigered = false;

	protected bool mToDestroy;
	protected bool mIsEffDone;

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

			StartEffect();
		}

		if (mToDestroy && mIsEffDone)
		{
			UnityEngine.Object.Destroy(gameObject);
		}
	}

	public virtual void SetToDestroy()
	{
		mToDestroy = true;
	}

	public virtual void StartEffect()
	{
		mIsEffDone = true;
	}

	public virtual void StartEffect(float _fEffectScale)
	{
		mIsEffDone = true;
	}

	public virtual void StopEffect()
	{

	}

}

/*
 * Drives a projectile's trail effects from how far it has flown. Start finds the "maintail" and
 * "sparktail" children, caches their particle components and records each animator's starting
 * vertical force and random force. Every frame, Update scales those forces by the travel ratio
 * (distance travelled over the travel limit, capped at 1), and stretches and moves the lightmap
 * object handed in through UpdateLightmap in the same way. Reset empties both emitters and returns
 * the lightmap to unit scale at the local origin. Reset and UpdateLightmap also call the base
 * class first.
 */
using UnityEngine;

public class RomancandleEffController : ProjectileEffController
{
	
	void Start ()
	{
		GameObject tmpGO = transform.FindChild("maintail").gameObject;
		if (tmpGO)
		{
			myMainTailParticleAnimator = tmpGO.GetComponent<ParticleAnimator>();
			myMainTailParticleEmitter = tmpGO.GetComponent<ParticleEmitter>();
		}
		if (myMainTailParticleAnimator != null)
		{
			// Only the y parts are stored; Update rebuilds force and rndForce with x and z at
			// zero.
			mfMainTailForce = myMainTailParticleAnimator.force.y;
			mfMainTailRndForce = myMainTailParticleAnimator.rndForce.y;
		}
		
		tmpGO = transform.FindChild("sparktail").gameObject;
		if (tmpGO)
		{
			mySparkParticleAnimator = tmpGO.GetComponent<ParticleAnimator>();
			mySparkParticleEmitter = tmpGO.GetComponent<ParticleEmitter>();
		}
		if (mySparkParticleAnimator != null)
		{
			mfSparkForce = mySparkParticleAnimator.force.y;
			mfSparkRndForce = mySparkParticleAnimator.rndForce.y;
		}
	}
	
	public override void Reset ()
	{
		base.Reset();
		if (myMainTailParticleEmitter)
			myMainTailParticleEmitter.ClearParticles();
		if (mySparkParticleEmitter)
			mySparkParticleEmitter.ClearParticles();
		if (myLightmap)
		{
			// Restores the unstretched state, so a reused projectile starts without the previous
			// flight's trail.
			myLightmap.transform.localScale = new Vector3(1f, 1f, 1f);
			myLightmap.transform.localPosition = new Vector3(0f, 0, 0f);		
		}
	}
	
	public override void UpdateLightmap(GameObject lightmap)
	{
		base.UpdateLightmap(lightmap);
		// Keeps the reference so Update can scale it each frame.
		myLightmap = lightmap;		
	}

	
	void Update ()
	{
		// mfTravelledDist and mfTravelDist_LMT are not declared here. Example: 5 travelled of a 10
		// limit gives 0.5, so a stored force of 2 becomes 1; past the limit the ratio stays at 1.
		float travelRatio = mfTravelledDist/mfTravelDist_LMT;
		if (travelRatio > 1.0f)
		{
			travelRatio = 1.0f;
		}
		
		if (myMainTailParticleAnimator != null)
		{
			myMainTailParticleAnimator.force = new Vector3(0, travelRatio * mfMainTailForce, 0);
			myMainTailParticleAnimator.rndForce = new Vector3(0, travelRatio * mfMainTailRndForce, 0);
		}
		
		if (mySparkParticleAnimator != null)
		{
			mySparkParticleAnimator.force = new Vector3(0, travelRatio * mfSparkForce, 0);
			mySparkParticleAnimator.rndForce = new Vector3(0, travelRatio * mfSparkRndForce, 0);
		}
		
		if (myLightmap)
		{
			// Only y is scaled; x and z keep the stored lightmap scale and position.
			myLightmap.transform.localScale = new Vector3(mv3LightmapLScale.x, mv3LightmapLScale.y * travelRatio, mv3LightmapLScale.z);
			myLightmap.transform.localPosition = new Vector3(mv3LightmapLPos.x, mv3LightmapLPos.y * travelRatio, mv3LightmapLPos.z);		
		}
		
	}
	
	#region Variables
	private float mfMainTailForce;
	private float mfMainTailRndForce;
	private float mfSparkForce;
	private float mfSparkRndForce;

	private ParticleAnimator myMainTailParticleAnimator;
	private ParticleEmitter myMainTailParticleEmitter;

	private ParticleAnimator mySparkParticleAnimator;
	private ParticleEmitter mySparkParticleEmitter;

	private GameObject myLightmap;

	#endregion
}

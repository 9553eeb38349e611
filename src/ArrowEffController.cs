/*
 * Scales a particle trail's vertical force and random force from zero up to their configured
 * values as the projectile travels, using distance fields from ProjectileEffController; Start
 * keeps the animator's configured values as full strength.
 */
using UnityEngine;

public class ArrowEffController : ProjectileEffController {
	float mfparticleForce;
	float mfparticleRndForce;
	ParticleAnimator myParticleAnimator;
	ParticleEmitter myParticleEmitter;
	// Use this for initialization
	void Start () {
		myParticleAnimator = GetComponent<ParticleAnimator> ();
		if (myParticleAnimator != null) {
			mfparticleForce = myParticleAnimator.force.y;
			mfparticleRndForce = myParticleAnimator.rndForce.y;
		}
		myParticleEmitter = GetComponent<ParticleEmitter> ();
	}

	public override void Reset (){
		base.Reset ();
		if(myParticleEmitter){
			myParticleEmitter.ClearParticles ();
		}
	}
	// Update is called once per frame
	void Update () {
		// Example: 5 of 10 units travelled gives half the cached force, and the ratio is capped at
		// 1 beyond the limit.
		float distRatio = mfTravelledDist/mfTravelDist_LMT;
		if (distRatio > 1.0f) {
			distRatio = 1.0f;
		}
		if ( myParticleAnimator != null) {
			myParticleAnimator.force = new Vector3 (0, distRatio*mfparticleForce, 0);
			myParticleAnimator.rndForce = new Vector3 (0, distRatio*mfparticleRndForce, 0);
		}
	}
}

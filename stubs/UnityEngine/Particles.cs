// Stand-in for the Unity engine (UnityEngine): the legacy particle components. State only; no particles exist.
namespace UnityEngine
{
	public class ParticleEmitter : Component
	{
		public float minSize { get; set; } = 0.1f;

		public float maxSize { get; set; } = 0.1f;

		public float minEnergy { get; set; } = 3f;

		public float maxEnergy { get; set; } = 3f;

		public float emitterVelocityScale { get; set; } = 0.05f;

		/// <summary>
		/// Empty here, as no particles exist; Unity's ClearParticles removes every particle the
		/// emitter has.
		/// </summary>
		public void ClearParticles()
		{
		}

		internal override void CopyFrom(Component source, System.Func<object, object> remap)
		{
			ParticleEmitter e = (ParticleEmitter)source;
			minSize = e.minSize;
			maxSize = e.maxSize;
			minEnergy = e.minEnergy;
			maxEnergy = e.maxEnergy;
			emitterVelocityScale = e.emitterVelocityScale;
		}
	}

	public sealed class ParticleAnimator : Component
	{
		public Vector3 force { get; set; }

		public Vector3 rndForce { get; set; }

		internal override void CopyFrom(Component source, System.Func<object, object> remap)
		{
			ParticleAnimator a = (ParticleAnimator)source;
			force = a.force;
			rndForce = a.rndForce;
		}
	}
}

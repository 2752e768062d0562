// Stand-in for the Unity engine: legacy particles (ParticleEmitter, ParticleAnimator, ParticleRenderer): counts and colours kept, nothing is drawn.
namespace UnityEngine
{
	public class ParticleEmitter : Component
	{
		public float minEmission = 50f, maxEmission = 50f;
		int count;

		public int particleCount { get { return count; } }

		public void Emit() { count += (int)((minEmission + maxEmission) * 0.5f); }
		public void ClearParticles() { count = 0; }
	}

	public class ParticleAnimator : Component
	{
		public Color[] colorAnimation = { Color.white, Color.white, Color.white, Color.white, Color.white };
	}

	public class ParticleRenderer : Renderer
	{
	}
}

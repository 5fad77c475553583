// Stands in for the Unity engine: the legacy particles, UnityEngine.ParticleEmitter and ParticleAnimator.
namespace UnityEngine
{
    public class ParticleEmitter : Component
    {
        public bool emit = true;

        // Removes the particles alive now; none are simulated here.
        public void ClearParticles()
        {
        }
    }

    public class ParticleAnimator : Component
    {
        public Vector3 force;
    }
}

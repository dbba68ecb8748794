// Stand-in for UnityEngine.ParticleSystem (Unity engine), written from its callers: play state only. No particles
// are simulated, so a system never has live particles.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        bool m_Playing;

        public bool isPlaying { get { return m_Playing; } }
        public void Play() { m_Playing = true; }
        public void Stop() { m_Playing = false; }
        public bool IsAlive() { return false; }
    }
}

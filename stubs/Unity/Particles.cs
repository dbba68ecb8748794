// Stand-in for UnityEngine.ParticleSystem (Unity engine), written from its callers: it only records
// whether it plays; nothing is emitted or drawn.
namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }

        public void Play() { isPlaying = true; }

        public void Stop() { isPlaying = false; }
    }
}

/*
 * Stands in for UnityEngine.ParticleSystem: an effect emitter. It emits nothing and only keeps
 * its state: playing from Play until Stop, and its start colour.
 */
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        bool _playing;

        public ParticleSystem()
        {
            startColor = Color.white;
        }

        public bool isPlaying { get { return _playing; } }

        public bool isStopped { get { return !_playing; } }

        public Color startColor { get; set; }

        public bool IsAlive()
        {
            return _playing;
        }

        public void Play(bool withChildren = true)
        {
            _playing = true;
        }

        public void Stop()
        {
            _playing = false;
        }

        public void Emit(int count)
        {
        }

        public void Simulate(float t, bool withChildren = true, bool restart = true)
        {
        }
    }
}

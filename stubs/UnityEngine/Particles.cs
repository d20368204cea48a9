// Stand-in for UnityEngine (Unity engine): ParticleSystem, ParticleCollisionEvent (plain state, no simulation)
namespace UnityEngine
{
    public struct ParticleCollisionEvent
    {
        public Vector3 intersection { get; }
    }

    public class ParticleSystem : Component
    {
        public struct MinMaxCurve
        {
            public MinMaxCurve(float constant) { }
        }

        public struct EmissionModule
        {
            public MinMaxCurve rate { set { } }
        }

        public bool playOnAwake = true;
        bool m_Playing;
        bool m_Paused;

        void Awake() { if (playOnAwake) m_Playing = true; }

        public EmissionModule emission { get { return new EmissionModule(); } }
        public bool isPlaying { get { return m_Playing && !m_Paused; } }

        public void Play() { Play(true); }
        public void Play(bool withChildren)
        {
            m_Playing = true; m_Paused = false;
            if (withChildren) foreach (var p in Children()) { p.m_Playing = true; p.m_Paused = false; }
        }
        public void Stop() { Stop(true); }
        public void Stop(bool withChildren)
        {
            m_Playing = false; m_Paused = false;
            if (withChildren) foreach (var p in Children()) { p.m_Playing = false; p.m_Paused = false; }
        }
        public void Pause(bool withChildren)
        {
            m_Paused = true;
            if (withChildren) foreach (var p in Children()) p.m_Paused = true;
        }
        public bool IsAlive() { return IsAlive(true); }
        public bool IsAlive(bool withChildren)
        {
            if (m_Playing) return true;
            if (withChildren) foreach (var p in Children()) if (p.m_Playing) return true;
            return false;
        }

        ParticleSystem[] Children() { return GetComponentsInChildren<ParticleSystem>(true); }

        public int GetSafeCollisionEventSize() { return 0; }
        public int GetCollisionEvents(GameObject go, ParticleCollisionEvent[] collisionEvents) { return 0; }
    }
}

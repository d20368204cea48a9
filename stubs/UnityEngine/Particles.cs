// Stand-in for UnityEngine (Unity engine): ParticleSystem, ParticleCollisionEvent (plain state; a playing system's stream hits the first collider ahead)
namespace UnityEngine
{
    public struct ParticleCollisionEvent
    {
        internal Vector3 m_Intersection;
        public Vector3 intersection { get { return m_Intersection; } }
    }

    public class ParticleSystem : Component
    {
        public struct MinMaxCurve
        {
            public MinMaxCurve(float constant) { }
        }

        public struct EmissionModule
        {
            /// <summary>
            /// Setting the rate is ignored here; in Unity it changes how many particles the system
            /// emits.
            /// </summary>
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
            // Here a system counts as alive only while its flag says it is playing. Unity also
            // counts a stopped system alive until its last particles die.
            if (m_Playing) return true;
            if (withChildren) foreach (var p in Children()) if (p.m_Playing) return true;
            return false;
        }

        ParticleSystem[] Children() { return GetComponentsInChildren<ParticleSystem>(true); }

        // Plain collision: while playing, the stream runs along the system's forward axis; the first collider it
        // meets makes one collision event a frame, and the system's scripts hear OnParticleCollision(its object).
        GameObject m_CollisionOther;
        ParticleCollisionEvent m_CollisionEvent;

        void Update()
        {
            m_CollisionOther = null;
            if (!isPlaying || !Physics.Raycast(new Ray(transform.position, transform.forward), out var hit)) return;
            m_CollisionOther = hit.collider.gameObject;
            m_CollisionEvent.m_Intersection = hit.point;
            Engine.SendMessageToScripts(gameObject, "OnParticleCollision", m_CollisionOther);
        }

        public int GetSafeCollisionEventSize() { return m_CollisionOther != null ? 1 : 0; }
        public int GetCollisionEvents(GameObject go, ParticleCollisionEvent[] collisionEvents)
        {
            if (go != m_CollisionOther || collisionEvents.Length == 0) return 0;
            collisionEvents[0] = m_CollisionEvent;
            return 1;
        }
    }
}

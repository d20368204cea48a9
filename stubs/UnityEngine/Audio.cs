// Stand-in for UnityEngine (Unity engine): AudioSource, AudioClip (plain state, no sound)
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length = 1f;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool playOnAwake = true;
        public bool loop;
        public float spread;
        bool m_Playing;
        bool m_Paused;
        float m_Start;

        void Awake() { if (playOnAwake && clip != null) Play(); }

        public bool isPlaying { get { return m_Playing && !m_Paused && (loop || clip == null || Time.time - m_Start < clip.length); } }
        public void Play() { m_Playing = true; m_Paused = false; m_Start = Time.time; }
        public void Stop() { m_Playing = false; m_Paused = false; }
        public void Pause() { m_Paused = true; }
        public void UnPause() { m_Paused = false; }
    }
}

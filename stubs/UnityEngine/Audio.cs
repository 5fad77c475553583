// Stands in for the Unity engine: UnityEngine.AudioSource and AudioClip; no sound, only the timing.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        // Seconds; the host sets it.
        public float length = 1f;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;
        public bool mute;

        private bool m_Playing;
        private float m_StartTime;

        public void Play()
        {
            m_Playing = true;
            m_StartTime = Time.time;
        }

        // A clip plays for its length divided by the pitch, or on and on when looping.
        public bool isPlaying
        {
            get
            {
                return m_Playing && clip != null
                    && (loop || (Time.time - m_StartTime) * System.Math.Abs(pitch) < clip.length);
            }
        }
    }
}

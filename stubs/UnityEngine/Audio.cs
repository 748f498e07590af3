// Stand-in for UnityEngine.AudioSource, AudioClip and AudioListener: silent; a source only remembers whether
// it is playing (for the host and tests).
namespace UnityEngine
{
    public class AudioClip : Object
    {
        [SerializeField] internal float m_Length;
        public float length => m_Length;
    }

    public class AudioListener : Behaviour { }

    public class AudioSource : Behaviour
    {
        [SerializeField] AudioClip m_Clip;
        [SerializeField] bool m_Loop;
        [SerializeField] bool m_Mute;
        [SerializeField] bool m_PlayOnAwake = true;
        [SerializeField] float m_Pitch = 1f;
        [SerializeField] float m_Volume = 1f;
        bool playing;
        double startedAt;

        public AudioClip clip { get => m_Clip; set => m_Clip = value; }
        public bool loop { get => m_Loop; set => m_Loop = value; }
        public bool mute { get => m_Mute; set => m_Mute = value; }
        public bool playOnAwake { get => m_PlayOnAwake; set => m_PlayOnAwake = value; }
        public float pitch { get => m_Pitch; set => m_Pitch = value; }
        public float volume { get => m_Volume; set => m_Volume = value; }

        /// <summary>
        /// A zero or negative pitch is timed as pitch 1 here, while Unity stalls at pitch 0 and
        /// plays the clip backwards below it.
        /// </summary>
        public bool isPlaying =>
            playing && m_Clip != null && (m_Loop || Time.now - startedAt < m_Clip.length / (m_Pitch > 0 ? m_Pitch : 1f));

        public void Play() { playing = true; startedAt = Time.now; }
        public void Stop() => playing = false;

        void OnEnable() { if (m_PlayOnAwake && m_Clip != null) Play(); }
        void OnDisable() => playing = false;
    }
}

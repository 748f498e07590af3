// Stand-in for UnityEngine.ParticleSystem (Unity 4 properties): no particles, only the settings and play state.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        [SerializeField] float m_Duration = 5f;
        [SerializeField] bool m_Loop = true;
        [SerializeField] float m_StartDelay;
        [SerializeField] float m_StartLifetime = 5f;
        [SerializeField] float m_EmissionRate = 10f;
        [SerializeField] bool m_EnableEmission = true;
        bool playing;

        public float duration { get => m_Duration; set => m_Duration = value; }
        public bool loop { get => m_Loop; set => m_Loop = value; }
        public float startDelay { get => m_StartDelay; set => m_StartDelay = value; }
        public float startLifetime { get => m_StartLifetime; set => m_StartLifetime = value; }
        public float emissionRate { get => m_EmissionRate; set => m_EmissionRate = value; }
        public bool enableEmission { get => m_EnableEmission; set => m_EnableEmission = value; }
        internal bool IsPlaying => playing;

        /// <summary>
        /// This only sets a flag: unlike Unity, the systems of children are not played along and
        /// nothing is emitted.
        /// </summary>
        public void Play() => playing = true;
        public void Clear() { }
    }
}

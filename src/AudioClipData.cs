using UnityEngine;

namespace ELLEDEX.Audio
{
    /// <summary>
    /// A clip with the volume it is played at.
    /// </summary>
    public class AudioClipData : ScriptableObject
    {
        [SerializeField] private AudioClip m_clip = null;
        [SerializeField] private float m_fVolume = 1f;

        public AudioClip Clip { get => this.m_clip; }
        public float fVolume { get => this.m_fVolume; }
    }
}

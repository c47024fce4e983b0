using LB_Utility.Singletons;
using UnityEngine;

namespace ELLEDEX.Audio
{
    /// <summary>
    /// Plays the UI's one-shot sounds on its own AudioSource.
    /// </summary>
    public class UIAudio : MonoBehaviourSingleton<UIAudio>
    {
        [SerializeField] private AudioSource m_audioSource = null;

        public static void PlayOneShot(AudioClipData _clipData)
        {
            Instance.m_audioSource.PlayOneShot(_clipData.Clip, _clipData.fVolume);
        }
    }
}

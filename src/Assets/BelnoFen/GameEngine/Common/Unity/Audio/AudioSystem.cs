using System;
using UnityEngine;

namespace Assets.BelnoFen.GameEngine.Common.Unity.Audio
{
    /// <summary>
    /// Plays one-shot sounds. The clip of a sound id is the asset "Sounds/&lt;id&gt;", played
    /// through one audio source on an object kept across scene loads.
    /// </summary>
    public static class AudioSystem
    {
        private static AudioSource audioSource;

        public static void PlaySound(Enum soundId)
        {
            var clip = Resources.Load<AudioClip>("Sounds/" + soundId);
            if (clip == null)
            {
                Debug.LogWarning("Sound not found: " + soundId);
                return;
            }

            GetAudioSource().PlayOneShot(clip);
        }

        private static AudioSource GetAudioSource()
        {
            // A destroyed source compares equal to null, so a new one is made after a reset.
            if (audioSource == null)
            {
                var audioObject = new GameObject("AudioSystem");
                UnityEngine.Object.DontDestroyOnLoad(audioObject);
                audioSource = audioObject.AddComponent<AudioSource>();
            }

            return audioSource;
        }
    }
}

using UnityEngine;

namespace Assets.BelnoFen.GameEngine.Common.Unity.Bootstrapper
{
    /// <summary>
    /// Makes sure the loaded scene has an audio listener.
    /// </summary>
    public static class LoaderAudioListener
    {
        public static void Create()
        {
            if (Object.FindObjectOfType<AudioListener>() != null)
            {
                return;
            }

            // Made in the loaded scene, so the next scene load removes it with the rest.
            new GameObject("LoaderAudioListener").AddComponent<AudioListener>();
        }
    }
}

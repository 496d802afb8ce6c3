using Assets.BelnoFen.Scripts.Enums;
using UnityEngine;

namespace Assets.BelnoFen.GameEngine.Common.Unity.Audio
{
    /// <summary>
    /// Plays the music track of an id ("Music/&lt;id&gt;") on a looping audio source. The manager
    /// is kept across scene loads; when no manager exists yet, Instance makes one.
    /// </summary>
    public abstract class BaseMusicManager<T> : MonoBehaviour
        where T : BaseMusicManager<T>
    {
        private static T instance;

        private AudioSource audioSource;

        private MusicId currentMusicId = MusicId.None;

        public static T Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = FindObjectOfType<T>();
                }

                if (instance == null)
                {
                    instance = new GameObject(typeof(T).Name).AddComponent<T>();
                }

                return instance;
            }
        }

        /// <summary>
        /// The same id already playing goes on undisturbed unless restartIfSame is set. None stops
        /// the music.
        /// </summary>
        public void PlayMusicById(MusicId musicId, bool restartIfSame)
        {
            if (musicId == this.currentMusicId && !restartIfSame)
            {
                return;
            }

            var source = this.GetAudioSource();
            this.currentMusicId = musicId;

            if (musicId == MusicId.None)
            {
                source.Stop();
                return;
            }

            source.clip = Resources.Load<AudioClip>("Music/" + musicId);
            source.loop = true;
            source.Play();
        }

        protected virtual void Awake()
        {
            // A second manager (e.g. one more copy from a loader) gives way to the first.
            if (instance != null && !ReferenceEquals(instance, this))
            {
                Destroy(this.gameObject);
                return;
            }

            instance = (T)this;
            DontDestroyOnLoad(this.gameObject);
        }

        private AudioSource GetAudioSource()
        {
            if (this.audioSource == null)
            {
                this.audioSource = this.GetComponent<AudioSource>() ?? this.gameObject.AddComponent<AudioSource>();
            }

            return this.audioSource;
        }
    }
}

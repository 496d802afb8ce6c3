/*
 * Keeps one loader object alive across scene loads and spawns prefabs on each level load: the
 * per-level "before global" prefabs first, then the global prefabs (only on the first pass, kept
 * across loads), then the per-level prefabs. A later loader destroys its own game object in Awake.
 * The first loader runs the load pass itself in Awake for the scene it starts in.
 */
namespace Assets.BelnoFen.GameEngine.Common.Unity.Bootstrapper
{
    using UnityEngine;

    public abstract class BaseLoader : MonoBehaviour
    {
        private static BaseLoader instance;

        public Object[] GlobalObjectsPrefabs;

        public Object[] PerLevelBeforeGlobalPrefabs;

        public Object[] PerLevelEditorOnlyPrefabs;

        public Object[] PerLevelPrefabs;

        /// <summary>
        /// Set after the first pass so global prefabs are created once per loader.
        /// </summary>
        private bool isGlobalInitialized;

        private void Awake()
        {
            if (instance != null)
            {
                Destroy(this.gameObject);
                return;
            }

            instance = this;

            DontDestroyOnLoad(this.gameObject);
            this.OnLevelWasLoaded();
        }

        private void OnDestroy()
        {
            if (instance == this)
            {
                instance = null;
            }
        }

        private void OnLevelWasLoaded()
        {
            // A duplicate can still get this callback, because Destroy only takes effect at the
            // end of the frame.
            if (instance != this)
            {
                return;
            }

            LoaderAudioListener.Create();

            foreach (var prefab in this.PerLevelBeforeGlobalPrefabs)
            {
                Instantiate(prefab);
            }

            if (!this.isGlobalInitialized)
            {
                foreach (var prefab in this.GlobalObjectsPrefabs)
                {
                    var globalObject = Instantiate(prefab);
                    // Keeps each global object from being unloaded with the current scene.
                    DontDestroyOnLoad(globalObject);
                }

                this.isGlobalInitialized = true;
            }

            foreach (var prefab in this.PerLevelPrefabs)
            {
                Instantiate(prefab);
            }
        }
    }
}

using UnityEngine;

namespace Assets.BelnoFen.GameEngine.Common.Unity.MonoBehaviours
{
    /// <summary>
    /// The one instance of T in the loaded scenes. Instance is null when there is none, and reads
    /// null again once the instance is destroyed.
    /// </summary>
    public abstract class SceneSingleton<T> : MonoBehaviour
        where T : MonoBehaviour
    {
        private static T instance;

        public static T Instance
        {
            get
            {
                // A destroyed instance compares equal to null, so it is looked up again.
                if (instance == null)
                {
                    instance = FindObjectOfType<T>();
                }

                return instance;
            }
        }

        protected virtual void OnEnable()
        {
            if (instance == null)
            {
                instance = this as T;
            }
        }

        protected virtual void OnDestroy()
        {
            if (ReferenceEquals(instance, this))
            {
                instance = null;
            }
        }
    }
}

using UnityEngine;

namespace Assets.BelnoFen.GameEngine.Common.Unity.Extensions
{
    public static class TransformExtensions
    {
        /// <summary>
        /// The nearest T on the transform itself or on one of its parents; null when there is none.
        /// </summary>
        public static T FindParentComponentRecursive<T>(this Transform transform)
            where T : Component
        {
            for (var current = transform; current != null; current = current.parent)
            {
                var component = current.gameObject.GetComponent<T>();
                if (component != null)
                {
                    return component;
                }
            }

            return null;
        }
    }
}

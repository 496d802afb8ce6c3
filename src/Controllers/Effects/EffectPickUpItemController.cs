/*
 * Plays the pick-up effect: the item is logged, and a new object at its position copies the sprite
 * and sorting layer of the first SpriteRenderer on it or its children. A coroutine on this
 * singleton then lifts the copy by RiseHeight over Duration seconds and destroys it.
 */
using System.Collections;
using Assets.BelnoFen.GameEngine.Common.Unity.MonoBehaviours;
using UnityEngine;

namespace Assets.BelnoFen.Scripts.Controllers.Effects
{
    /// <summary>
    /// Shows that an item was picked up: a copy of the item's sprite rises from where it lay and
    /// vanishes.
    /// </summary>
    public class EffectPickUpItemController : SceneSingleton<EffectPickUpItemController>
    {
        public float Duration = 0.5f;

        public float RiseHeight = 1.5f;

        public void ShowPickUpAnimation(GameObject item)
        {
            Global.Logger.Write("Picked up: " + item.name);

            GameObject effect = new GameObject("PickUpEffect");
            effect.transform.position = item.transform.position;

            // With no sprite renderer found, the effect object stays empty but is still lifted and
            // destroyed.
            SpriteRenderer itemRenderer = item.GetComponentInChildren<SpriteRenderer>();

            if (itemRenderer != null)
            {
                SpriteRenderer effectRenderer = effect.AddComponent<SpriteRenderer>();
                effectRenderer.sprite = itemRenderer.sprite;
                effectRenderer.sortingLayerName = itemRenderer.sortingLayerName;
            }

            StartCoroutine(RiseAndVanish(effect));
        }

        private IEnumerator RiseAndVanish(GameObject effect)
        {
            Vector3 start = effect.transform.position;
            float elapsed = 0;

            while (elapsed < Duration)
            {
                yield return null;

                // A scene load may have removed the copy already.
                if (effect == null)
                {
                    yield break;
                }

                elapsed += Time.deltaTime;
                // The fraction is capped at 1, so a long last frame cannot overshoot. With
                // Duration 0.5 and RiseHeight 1.5, elapsed 0.25 puts the copy 0.75 above its
                // start.
                effect.transform.position = start + Vector3.up * (RiseHeight * Mathf.Min(elapsed / Duration, 1f));
            }

            Destroy(effect);
        }
    }
}

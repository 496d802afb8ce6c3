using System.Collections;
using UnityEngine;

namespace Assets.BelnoFen.Scripts.Controllers.Effects
{
    /// <summary>
    /// Flashes the object's sprites (its own and its children's) for about a second.
    /// </summary>
    public class EffectBlinkController : MonoBehaviour
    {
        private const int BlinkCount = 10;

        private const float BlinkInterval = 0.1f;

        public void Blink()
        {
            StartCoroutine(CharacterBlink());
        }

        /// <summary>
        /// Toggles the sprites every 0.1 s, ten times, and leaves them all shown.
        /// </summary>
        public IEnumerator CharacterBlink()
        {
            SpriteRenderer[] renderers = gameObject.GetComponentsInChildren<SpriteRenderer>();
            WaitForSeconds wait = new WaitForSeconds(BlinkInterval);

            for (int i = 0; i < BlinkCount; i++)
            {
                foreach (SpriteRenderer spriteRenderer in renderers)
                {
                    if (spriteRenderer != null)
                    {
                        spriteRenderer.enabled = !spriteRenderer.enabled;
                    }
                }

                yield return wait;
            }

            foreach (SpriteRenderer spriteRenderer in renderers)
            {
                if (spriteRenderer != null)
                {
                    spriteRenderer.enabled = true;
                }
            }
        }
    }
}

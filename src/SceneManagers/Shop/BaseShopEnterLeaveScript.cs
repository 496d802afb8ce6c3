/*
 * Base class for door triggers. While an object tagged Player that carries a PlayerModel is inside
 * the trigger, a coroutine checks the Up key at the end of each frame. On a press it runs the
 * subclass's InvokeAction and removes this component. Leaving the trigger stops the polling.
 */
using System.Collections;

using Assets.BelnoFen.GameEngine.Common.Unity.Threading;
using Assets.BelnoFen.Scripts.Input;
using Assets.BelnoFen.Scripts.Models.Player;

using UnityEngine;

namespace Assets.BelnoFen.Scripts.SceneManagers.Shop
{
    using Assets.BelnoFen.Scripts.Enums;

    public abstract class BaseShopEnterLeaveScript : MonoBehaviour
    {
        public void OnTriggerEnter2D(Collider2D collision)
        {
            if (collision.gameObject.tag != "Player")
            {
                return;
            }

            PlayerModel player = collision.gameObject.GetComponent<PlayerModel>();

            if (!player)
            {
                return;
            }

            // Each entry starts a new poll, so two entries without an exit run two coroutines.
            StartCoroutine(this.CheckInputCoroutine());
        }

        public void OnTriggerExit2D(Collider2D collision)
        {
            if (collision.gameObject.tag != "Player")
            {
                return;
            }

            PlayerModel player = collision.gameObject.GetComponent<PlayerModel>();

            if (!player)
            {
                return;
            }

            // This stops every coroutine on this component, including duplicate polls.
            this.StopAllCoroutines();
        }

        protected abstract void InvokeAction();

        private IEnumerator CheckInputCoroutine()
        {
            while (true)
            {
                yield return Wait.ForEndOfFrame;
                if (GameInput.IsGameKeyDown(GameKey.Up, true))
                {
                    this.InvokeAction();
                    // Only this component is destroyed, not its GameObject, so the door cannot
                    // fire again.
                    Destroy(this);
                    yield break;
                }
            }
        }
    }
}

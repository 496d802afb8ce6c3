/*
 * Launches the player upward on trigger contact: a Player-tagged collider with a PlayerModel fires
 * the animator trigger, gets an upward push on its Rigidbody2D and plays a jump sound. Start
 * caches the Animator before contacts are handled.
 */
using Assets.BelnoFen.GameEngine.Common.Unity.Audio;
using Assets.BelnoFen.Scripts.Enums.Sounds;
using Assets.BelnoFen.Scripts.Models.Player;
using UnityEngine;

namespace Assets.BelnoFen.Scripts.Controllers.Effects
{
    public class EffectJumpController : MonoBehaviour
    {
        #region Fields

        private Animator animator;

        /// <summary>
        /// Multiplied by 100 before use, so the default 1 gives 100.
        /// </summary>
        public float ForcePower = 1.0f;

        #endregion

        #region Methods

        private void JumpTrigger(GameObject playerObject)
        {
            var rigidBody = playerObject.GetComponent<Rigidbody2D>();
            var forcePower = ForcePower;
            //add a factor of 100 to the forcePower
            forcePower *= 100;

            // Overwriting velocity zeroes any fall and any horizontal speed. With 100 and a
            // fixedDeltaTime of 0.02 this sets 2 upward, and the impulse below then adds to it.
            rigidBody.velocity = Vector2.up * forcePower * Time.fixedDeltaTime;
            rigidBody.AddForce(Vector2.up * forcePower, ForceMode2D.Impulse);
        }

        private void OnTriggerEnter2D(Collider2D collider2d)
        {
            if (collider2d.tag == "Player")
            {
                var playerObject = collider2d.gameObject;
                var player = playerObject.GetComponent<PlayerModel>();
                //Nếu đối tượng là player thì ...
                if (player != null)
                {
                    animator.SetTrigger("isActivated");
                    JumpTrigger(playerObject);
                    AudioSystem.PlaySound(SoundAction.a_generic_jump_01);
                }
            }
        }

        private void Start()
        {
            animator = GetComponent<Animator>();
        }

        #endregion
    }
}

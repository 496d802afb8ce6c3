using Assets.BelnoFen.Scripts.Enums;
using Assets.BelnoFen.Scripts.Input;
using Assets.BelnoFen.Scripts.Models.Player;
using UnityEngine;

namespace Assets.BelnoFen.Scripts.Controllers.Movements
{
    /// <summary>
    /// Moves the character from the Left/Right keys at MovementSpeed (the other way while
    /// MovementRevers) and turns it the way it moves; the jump key lifts it off the ground, and
    /// in water at any time.
    /// </summary>
    public class PlayerMovementController : MonoBehaviour
    {
        public Rigidbody2D PlayerRigidbody2D;

        public float MovementSpeed = 10f;

        public float JumpForce = 10f;

        public bool MovementRevers;

        public bool IsInWater;

        private PlayerModel model;

        private void Awake()
        {
            if (PlayerRigidbody2D == null)
            {
                PlayerRigidbody2D = GetComponent<Rigidbody2D>();
            }

            model = GetComponent<PlayerModel>();
        }

        private void Update()
        {
            bool isAlive = !model.DataObject.IsDead;
            Vector2 velocity = PlayerRigidbody2D.velocity;

            // A body that no longer moves vertically stands on something.
            if (velocity.y == 0)
            {
                model.IsGrounded = true;
            }

            float direction = 0;

            if (isAlive && model.CanMove)
            {
                if (GameInput.IsGameKeyHold(GameKey.Right))
                {
                    direction += 1;
                }

                if (GameInput.IsGameKeyHold(GameKey.Left))
                {
                    direction -= 1;
                }

                if (MovementRevers)
                {
                    direction = -direction;
                }
            }

            if (direction != 0)
            {
                model.IsFacingRight = direction > 0;
            }

            velocity.x = direction * MovementSpeed;

            if (isAlive && model.CanJump && (model.IsGrounded || IsInWater) && GameInput.IsGameKeyDown(GameKey.Jump_C))
            {
                // Each jump gets the same lift, also when a jump in water follows another.
                velocity.y = 0;
                PlayerRigidbody2D.velocity = velocity;
                PlayerRigidbody2D.AddForce(Vector2.up * JumpForce, ForceMode2D.Impulse);
                model.IsGrounded = false;

                return;
            }

            PlayerRigidbody2D.velocity = velocity;
        }
    }
}

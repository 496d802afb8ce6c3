using UnityEngine;

namespace Assets.BelnoFen.Scripts.Models.BaseModels
{
    /// <summary>
    /// Base of every character: its data object, facing and the flags that gate moving, jumping
    /// and attacking.
    /// </summary>
    public abstract class BaseCharacterModel<T> : MonoBehaviour
    {
        public T DataObject;

        /// <summary>
        /// The sprite is drawn facing right; facing left mirrors the object's x scale.
        /// </summary>
        public bool IsFacingRight = true;

        public bool CanAttack { get; set; }

        public bool CanJump { get; set; }

        public bool CanMove { get; set; }

        public bool IsCollidingWall { get; set; }

        /// <summary>
        /// Read by the movement code: a jump needs it (out of water). Cleared by a jump and by
        /// leaving the contact below; the movement code sets it again once the body stops moving
        /// vertically.
        /// </summary>
        public bool IsGrounded { get; set; }

        /// <summary>
        /// Leaving a contact that lies below the character (the ground or a platform it stood on)
        /// drops it down off that platform: it is no longer grounded.
        /// </summary>
        protected void DownThroughPlatform(Collision2D collision2D)
        {
            if (collision2D.gameObject.transform.position.y <= transform.position.y)
            {
                IsGrounded = false;
            }
        }

        protected virtual void OnCollisionExit2D(Collision2D collision2D)
        {
            IsCollidingWall = false;

            DownThroughPlatform(collision2D);
        }

        protected virtual void Start()
        {
            // A character starts standing where it was placed and free to act.
            CanMove = true;
            CanJump = true;
            CanAttack = true;
            IsGrounded = true;
        }

        protected virtual void Update()
        {
            // Keeps the sign of the x scale in line with the facing, whoever changed it.
            Vector3 scale = transform.localScale;

            if (IsFacingRight != scale.x >= 0)
            {
                transform.localScale = new Vector3(-scale.x, scale.y, scale.z);
            }
        }
    }
}

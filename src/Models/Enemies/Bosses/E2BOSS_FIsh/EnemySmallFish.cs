/*
 * A short-lived fish enemy that is marked dead three seconds after Start. Each frame it picks one
 * of three animator move flags from the angle between world right and the vector to the mount or
 * player. In the two non-horizontal cases it also flips its vertical scale toward the player's
 * side.
 */
namespace Assets.BelnoFen.Scripts.Models.Enemies.Bosses.E2BOSS_FIsh
{
    using System.Collections;
    using BelnoFen.Scripts.UI;
    using UnityEngine;

    public class EnemySmallFish : EnemyModel
    {
        private float deathTimer = 3f;

        private bool moveAnimation;

        private float oldScaleX;

        private float oldScaleY;

        protected override void Start()
        {
            base.Start();
            this.oldScaleX = this.transform.localScale.x;
            this.oldScaleY = this.transform.localScale.y;
            this.StartCoroutine(this.AutoDeath());
        }

        private IEnumerator AutoDeath()
        {
            yield return new WaitForSeconds(this.deathTimer);
            this.DataObject.IsDead = true;
        }

        protected override void Update()
        {
            base.Update();

            // All three flags are cleared every frame so that exactly one of them is set below.
            this.animator.SetBool("Moving", false);
            this.animator.SetBool("HorizontalMoving", false);
            this.animator.SetBool("DiagonalMoving", false);

            var player = GameSessionModel.MountModel ?? GameSessionModel.PlayerModel;
            var distance = (player.transform.position - this.transform.position);
            var angle = Vector3.Angle(Vector3.right, distance);

            // Vector3.Angle gives 0–180 degrees, so the first test catches nearly level targets on
            // either side; 70–90 uses Moving, and everything else, including 90–160 and the exact
            // boundary values, falls to DiagonalMoving.
            if ((angle > 160 && angle < 180) || (angle > 0 && angle < 10))
            {
                this.animator.SetBool("HorizontalMoving", true);
            }
            else if (angle > 70 && angle < 90)
            {
                var directionY = distance.y > 0 ? 1 : -1;
                this.SetScaleY(directionY);

                this.animator.SetBool("Moving", true);
            }
            else
            {
                var directionY = distance.y > 0 ? 1 : -1;
                this.SetScaleY(directionY);

                this.animator.SetBool("DiagonalMoving", true);
            }
        }

        private void SetScaleX(float scaleX)
        {
            if (this.oldScaleX.Equals(scaleX))
            {
                return;
            }

            this.transform.localScale = new Vector3(scaleX, this.transform.localScale.y);
            this.oldScaleX = scaleX;
        }

        private void SetScaleY(float scaleY)
        {
            if (this.oldScaleY.Equals(scaleY))
            {
                return;
            }

            // The y scale becomes exactly 1 or -1; the stored value skips rewriting the transform
            // while the sign is unchanged.
            this.transform.localScale = new Vector3(this.transform.localScale.x, scaleY);
            this.oldScaleY = scaleY;
        }
    }
}

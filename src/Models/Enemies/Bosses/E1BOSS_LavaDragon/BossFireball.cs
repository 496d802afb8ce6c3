/*
 * Each frame the fireball steps toward TargetPosition by Speed times the frame time. A
 * Player-tagged contact with a PlayerModel damages that player once, passing the fireball as the
 * source.
 */
namespace Assets.BelnoFen.Scripts.Models.Enemies.Bosses.E1BOSS_LavaDragon
{
    using Assets.BelnoFen.Scripts.Models.Player;
    using UnityEngine;

    /// <summary>
    /// A dragon's fireball: flies straight to TargetPosition at Speed and is gone there, or
    /// earlier when it hits the player.
    /// </summary>
    public class BossFireball : MonoBehaviour
    {
        public int Damage = 10;

        public float Speed = 20f;

        public Vector3 TargetPosition;

        private bool hasHit;

        private void OnTriggerEnter2D(Collider2D collider2D)
        {
            if (hasHit || collider2D.tag != "Player")
            {
                return;
            }

            var player = collider2D.gameObject.GetComponent<PlayerModel>();

            if (player == null)
            {
                return;
            }

            hasHit = true;
            player.TakeDamage(this.Damage, this.gameObject);

            Destroy(this.gameObject);
        }

        private void Update()
        {
            this.transform.position = Vector3.MoveTowards(this.transform.position, this.TargetPosition, this.Speed * Time.deltaTime);

            // MoveTowards lands exactly on the target once the remaining distance is within one
            // step, so the exact zero check is reached. For example, Speed 20 with 0.02 s frames
            // moves 0.4 units per frame.
            if (Vector3.Distance(this.transform.position, this.TargetPosition) == 0)
            {
                Destroy(this.gameObject);
            }
        }
    }
}

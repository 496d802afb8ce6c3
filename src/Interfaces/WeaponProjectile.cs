using Assets.BelnoFen.GameEngine.Common.Unity.MonoBehaviours;
using Assets.BelnoFen.Scripts.Models.Enemies;
using Assets.BelnoFen.Scripts.SceneManagers;
using UnityEngine;

namespace Assets.BelnoFen.Scripts.Interfaces
{
    /// <summary>
    /// A thrown projectile: flies by its velocity, hurts the first enemy or boss part it touches
    /// and is gone, or is gone after LifeTime seconds.
    /// </summary>
    [RequireComponent(typeof(Rigidbody2D))]
    public class WeaponProjectile : MonoBehaviour
    {
        public int Damage = 10;

        public float LifeTime = 2f;

        private bool hasHit;

        private void OnTriggerEnter2D(Collider2D collider2D)
        {
            if (hasHit)
            {
                return;
            }

            // The collider may sit on a part of the enemy, so the model is looked up the parents
            // too.
            EnemyModel enemy = collider2D.gameObject.GetComponentInParent<EnemyModel>();

            if (enemy != null)
            {
                enemy.TakeDamage(Damage);
            }
            else if (collider2D.tag == "Boss")
            {
                // A boss part without its own model: the hit counts on the level's boss health.
                BossLevelManager bossLevelManager = SceneSingleton<BossLevelManager>.Instance;

                if (bossLevelManager != null)
                {
                    bossLevelManager.OnBossHit(Damage);
                }
            }
            else
            {
                return;
            }

            hasHit = true;
            Destroy(gameObject);
        }

        private void Start()
        {
            Destroy(gameObject, LifeTime);
        }
    }
}

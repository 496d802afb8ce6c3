using Assets.BelnoFen.GameEngine.Common.Unity.MonoBehaviours;
using Assets.BelnoFen.Scripts.DataObjects.CharacterObjects;
using Assets.BelnoFen.Scripts.Models.BaseModels;
using Assets.BelnoFen.Scripts.SceneManagers;
using UnityEngine;

namespace Assets.BelnoFen.Scripts.Models.Enemies
{
    /// <summary>
    /// An enemy: it loses health to the player's hits and dies at 0, or as soon as its data is
    /// marked dead. A boss (tagged "Boss") does not keep its own health: its hits go to the boss
    /// level's health bar.
    /// </summary>
    public class EnemyModel : BaseCharacterModel<CharacterEnemy>
    {
        /// <summary>
        /// Time the death animation gets before the object is removed.
        /// </summary>
        private const float DestroyDelay = 1f;

        protected Animator animator;

        private bool isDying;

        /// <summary>
        /// Marks the enemy dead, starts its death animation and removes it shortly after; later
        /// calls do nothing.
        /// </summary>
        public void Die()
        {
            if (isDying)
            {
                return;
            }

            isDying = true;
            DataObject.IsDead = true;
            CanMove = false;
            CanAttack = false;

            if (animator == null)
            {
                animator = GetComponent<Animator>();
            }

            if (animator != null)
            {
                animator.SetTrigger("Death");
            }

            Destroy(gameObject, DestroyDelay);
        }

        public void TakeDamage(int damage)
        {
            if (DataObject.IsDead)
            {
                return;
            }

            if (gameObject.tag == "Boss")
            {
                BossLevelManager bossLevelManager = SceneSingleton<BossLevelManager>.Instance;

                if (bossLevelManager != null)
                {
                    bossLevelManager.OnBossHit(damage);
                }

                return;
            }

            DataObject.Health -= damage;

            if (DataObject.Health <= 0)
            {
                DataObject.Health = 0;
                Die();
            }
        }

        protected override void Start()
        {
            base.Start();

            animator = GetComponent<Animator>();
            DataObject.Health = DataObject.HealthMax;
        }

        protected override void Update()
        {
            base.Update();

            if (DataObject.IsDead && !isDying)
            {
                Die();
            }
        }
    }
}

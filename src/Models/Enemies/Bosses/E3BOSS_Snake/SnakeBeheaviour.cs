/*
 * Runs a three-attack boss fight. After a 2-second delay it picks a random attack that differs
 * from the previous one. Each attack is a chain of coroutines that ends in FinishAttack, which
 * waits, clears canAttack and picks the next attack. The body and the Tale object are moved by
 * per-frame coroutines. FixedUpdate applies the wind and the tail aiming only while their flags,
 * windPush and taleAim, are set. The blow and tail attacks store the player in fields that those
 * per-step methods share, using the mount when one exists.
 */
namespace Assets.BelnoFen.Scripts.Models.Enemies.Bosses.E3BOSS_Snake
{
    using System.Collections;
    using System.Collections.Generic;
    using Assets.BelnoFen.GameEngine.Common.Unity.Audio;
    using Assets.BelnoFen.GameEngine.Common.Unity.MonoBehaviours;
    using Assets.BelnoFen.GameEngine.Common.Utils;
    using Assets.BelnoFen.Scripts.Controllers.Movements;
    using Assets.BelnoFen.Scripts.Controllers.Movements.EnemiesMovementControllers;
    using Assets.BelnoFen.Scripts.Enums.Sounds;
    using Assets.BelnoFen.Scripts.Models.Player;
    using Assets.BelnoFen.Scripts.SceneManagers;
    using Assets.BelnoFen.Scripts.UI;
    using UnityEngine;
    using Random = Assets.BelnoFen.GameEngine.Common.Utils.Random;

    public class SnakeBeheaviour : MonoBehaviour
   {
        public GameObject PoisonProjectile;
        public GameObject Tongue;
        public GameObject Tale;
        public GameObject Snake;
        public GameObject SnakesSpawn;
        public GameObject ProjectileSpawn;
        public GameObject WindEffectGameObject;
        // movement variabls
        private float maxHypnoTime = 5f;
        /// <summary>
        /// Snakes spawned per hypno attack. Each one comes after its own 2-second wait, so raising
        /// this also delays the end of that attack.
        /// </summary>
        private int snakesCount = 1;
        private int projectilesCount = 3;
        /// <summary>
        /// Speed in world units per second given to each poison projectile, always along -x.
        /// </summary>
        private float projectileSpeed = 35f;
        /// <summary>
        /// Distance moved per frame, not per second, by MoveToPosition and MoveTaleToPosition. For
        /// example, the 8-unit drop from upPosition to downPosition takes 80 frames.
        /// </summary>
        private float bossMovingSpeed = 0.1f;
        private Vector3 upPosition = new Vector3(44, 23);
        private Vector3 downPosition = new Vector3(44, 15);
        private Vector3 taleDownPosition = new Vector3(5, 0);
        private Vector3 taleUpPosition = new Vector3(5, 18);
        /// <summary>
        /// Height the tail is lifted to, one unit per physics step, before it starts following the
        /// player.
        /// </summary>
        private float taleStartAttackY = 4f;
        private float windPower = 100f;
        /// <summary>
        /// Movement speed forced on a moving player while the wind blows and they face right. When
        /// facing left they get three times this, which is 15.
        /// </summary>
        private float windResistanceSpeed = 5f;
        // components variables
        private Animator animator;
        /// <summary>
        /// Set only for the blowing phase of BlowAttackEnumerator. WindEffect does nothing while it
        /// is false.
        /// </summary>
        private bool windPush = false;
        /// <summary>
        /// Player speed saved by BlowAttack, so the end of the blow can undo the speeds that
        /// WindEffect forced.
        /// </summary>
        private float playerOriginSpeed;
        private PlayerModel player;
        private Rigidbody2D playerRigidbody2D;
        /// <summary>
        /// True only during the 5-second aiming phase of the tail attack. TaleAiming reads it every
        /// physics step.
        /// </summary>
        private bool taleAim;
        private Vector3 taleTarget;
        /// <summary>
        /// Last attack picked. It starts at 0, which is Blow, so the no-repeat rule in
        /// RollAttackType means the first attack is never Blow.
        /// </summary>
        private int currentAttack;
        /// <summary>
        /// Guards SelectAttackType. AttackFinishDelay is the only place that sets it back to true.
        /// </summary>
        private bool canAttack = true;

        private void Start()
        {
            //Add in to boss manager
            var bossManager = SceneSingleton<BossLevelManager>.Instance;
            // Registers the tail together with the body by assigning a new list to the manager.
            var bossObjects = new List<GameObject>() {
                this.gameObject,
                this.Tale
            };
            bossManager.BossObjects = bossObjects;

            animator = GetComponent<Animator>();
            // The first attack starts 2 seconds after Start.
            StartCoroutine(Activate());
        }

        private IEnumerator Activate()
        {
            yield return new WaitForSeconds(2f);
            SelectAttackType();
        }

        private void FixedUpdate()
        {
            // Both run every physics step, but each returns at once unless its attack's flag is
            // set.
            WindEffect();
            TaleAiming();
        }

        private enum AttackTypes
        { Blow, Hypno, Tale }

        private int RollAttackType()
        {
            // A roll equal to currentAttack is thrown away and rolled again recursively, so the
            // same attack never runs twice in a row.
            var rand = Random.Range((int)AttackTypes.Blow, (int)AttackTypes.Tale + 1);
            if (rand == this.currentAttack)
                return this.RollAttackType();
            return rand;
        }

        private void FinishAttack(float delayTime)
        {
            StartCoroutine(this.AttackFinishDelay(delayTime));
        }

        private IEnumerator AttackFinishDelay(float time)
        {
            yield return new WaitForSeconds(time);
            // canAttack is cleared first so that SelectAttackType's guard lets this call through.
            this.canAttack = true;
            this.SelectAttackType();
        }

        private void SelectAttackType()
        {
            if (!this.canAttack) return;
            // Snaps the tail back to its rest point before every attack, which undoes the sideways
            // position left by the tail attack.
            this.Tale.transform.position = this.taleDownPosition;
            var rand = this.RollAttackType();
            this.currentAttack = rand;
            switch (rand)
            {
                case (int)AttackTypes.Blow:
                    this.BlowAttack();
                    break;

                case (int)AttackTypes.Hypno:
                    this.HypnoAttack();
                    break;

                case (int)AttackTypes.Tale:
                    this.TaleAttack();
                    break;
            }
            // Set after the attack has started. It still takes effect first, because every attack
            // waits at least a second before it reaches FinishAttack.
            this.canAttack = false;
        }

        private IEnumerator MoveToPosition(Vector3 target)
        {
            // MoveTowards lands exactly on the target once the target is within one step, so the
            // distance does reach 0 and the loop ends.
            while (Vector3.Distance(this.transform.position, target) > 0)
            {
                yield return new WaitForEndOfFrame();
                this.transform.position = Vector3.MoveTowards(this.transform.position, target, this.bossMovingSpeed);
            }
        }

        private IEnumerator MoveTaleToPosition(Vector3 target)
        {
            // A newer move of the tail ends this one, so the two never pull against each other.
            this.taleTarget = target;
            while (this.taleTarget == target && Vector3.Distance(Tale.transform.position, target) > 0)
            {
                yield return new WaitForEndOfFrame();
                // At 0.1 per frame, the 18-unit rise from taleDownPosition to taleUpPosition takes
                // 180 frames.
                this.Tale.transform.position = Vector3.MoveTowards(this.Tale.transform.position, target, this.bossMovingSpeed);
            }
        }

        public void BlowAttack()
        {
            // Prefers the mount when one exists. The player and its rigidbody are cached for
            // WindEffect, which runs every physics step.
            this.player = GameSessionModel.MountModel ?? GameSessionModel.PlayerModel;
            this.playerRigidbody2D = player.MovementController.PlayerRigidbody2D;
            this.playerOriginSpeed = player.MovementController.MovementSpeed;
            // The boss drops and the tail rises at the same time as the timed sequence runs.
            StartCoroutine(this.MoveToPosition(this.downPosition));
            StartCoroutine(this.MoveTaleToPosition(this.taleUpPosition));
            StartCoroutine(this.BlowAttackEnumerator());
        }

        private void WindEffect()
        {
            if (!this.windPush) return;
            // A player standing still is shoved toward -x with a force of 10000 every physics
            // step.
            if (this.playerRigidbody2D.velocity.x == 0)
            {
                this.player.MovementController.PlayerRigidbody2D.AddForce(new Vector2(-10, 0) * 1000);
            }
            else
            {
                // A moving player is slowed to 5 when facing right and 15 when facing left. These
                // speeds last until the blow ends and restores the saved speed.
                if (this.player.IsFacingRight)
                {
                    this.player.MovementController.MovementSpeed = this.windResistanceSpeed;
                }
                else
                {
                    this.player.MovementController.MovementSpeed = this.windResistanceSpeed * 3;
                }
            }
        }

        private IEnumerator BlowAttackEnumerator()
        {
            // Timeline from the start of the blow: the blow animation at 1 s, wind from 2 s,
            // projectiles at 3, 4 and 5 s, wind off at 6 s and the next attack at 8 s.
            yield return new WaitForSeconds(1f);
            this.animator.SetBool("Blow", true);
            this.Tongue.SetActive(false);
            yield return new WaitForSeconds(1f);
            this.windPush = true;
            this.WindEffectGameObject.SetActive(true);
            for (int i = 0; i < this.projectilesCount; i++)
            {
                yield return new WaitForSeconds(1f);
                // Each projectile is fired from ProjectileSpawn with a fixed leftward velocity,
                // and this script keeps no reference to it.
                var projectile = Instantiate(this.PoisonProjectile, this.ProjectileSpawn.transform.position, Quaternion.identity);
                AudioSystem.PlaySound(SoundAction.a_rocket_explode_01);
                var rigidbody2D = projectile.GetComponent<Rigidbody2D>();
                rigidbody2D.velocity = -Vector2.right * this.projectileSpeed;
            }
            
            this.animator.SetBool("Blow", false);
            yield return new WaitForSeconds(1f);
            // Clearing windPush stops WindEffect. Without this, the next physics step would
            // overwrite the restored speed.
            this.windPush = false;
            this.player.MovementController.MovementSpeed = this.playerOriginSpeed;
            StartCoroutine(this.MoveTaleToPosition(this.taleDownPosition));
            StartCoroutine(this.MoveToPosition(this.upPosition));
            this.WindEffectGameObject.SetActive(false);
            this.Tongue.SetActive(true);
            this.FinishAttack(2f);
        }

        public void HypnoAttack()
        {
            // The hypno attack does not move the boss. Only the tail rises, while the snakes and
            // the control reversal run in parallel.
            StartCoroutine(this.MoveTaleToPosition(this.taleUpPosition));
            StartCoroutine(this.HypnoAttackEnumerator());
            StartCoroutine(this.HypnoReversMovementEnumerator());

        }

        private IEnumerator HypnoReversMovementEnumerator()
        {
            yield return new WaitForSeconds(1.5f);
            // The controller is kept in a local variable, so the controller reversed at 1.5 s is
            // the one restored 5 s later.
            var player = GameSessionModel.MountModel ?? GameSessionModel.PlayerModel;
            var playerMovementController = player.MovementController;
            playerMovementController.MovementRevers = true;
            yield return new WaitForSeconds(this.maxHypnoTime);
            playerMovementController.MovementRevers = false;
            this.animator.SetBool("Hypno", false);
            // Reversal ends at 6.5 seconds, when the next attack is picked (1 + 2 + 3.5).
            this.Tongue.SetActive(true);
        }

        private IEnumerator HypnoAttackEnumerator()
        {
            yield return new WaitForSeconds(1f);
            this.Tongue.SetActive(false);
            this.animator.SetBool("Hypno", true);
            for (int i = 0; i < this.snakesCount; i++)
            {
                yield return new WaitForSeconds(2f);
                var snake = Instantiate(this.Snake, this.SnakesSpawn.transform.position, Quaternion.identity);
                var snakeMovementController = snake.GetComponent<EnemySnakeMovementController>();
                snakeMovementController.Awaked = true;
            }
            // With one snake, the tail lowers 3 s into the attack, once the last snake has
            // spawned.
            StartCoroutine(this.MoveTaleToPosition(this.taleDownPosition));
            FinishAttack(3.5f);
        }

        public void TaleAttack()
        {
            // The target is read once here. TaleAiming follows this cached player for the whole
            // aiming phase.
            this.player = GameSessionModel.MountModel ?? GameSessionModel.PlayerModel;
            this.taleAim = true;
            StartCoroutine(this.TaleAimPhase());
        }

        private void TaleAiming()
        {
            if (!this.taleAim) return;
            Vector3 target;
            var currentPosition = Tale.transform.position;
            // From the rest height 0, the tail climbs 1 unit per physics step and reaches 4 after
            // four steps.
            if (currentPosition.y < this.taleStartAttackY)
            {
                this.Tale.transform.position += Vector3.up;
            }
            var targetPosition = this.player.transform.position;
            // Only x is taken from the player, so the tail slides sideways at its current height.
            target = new Vector3(targetPosition.x, this.Tale.transform.position.y);
            // The tail moves 5 units per second and stops within 1 unit of the player's x.
            // Time.deltaTime here is the fixed step, because this runs from FixedUpdate.
            if (Vector3.Distance(this.Tale.transform.position, target) > 1)
            {
                this.Tale.transform.position = Vector3.MoveTowards(this.Tale.transform.position, target, 5 * Time.deltaTime);
            }
        }

        private IEnumerator TaleAimPhase()
        {
            // Aiming lasts 5 s. After that, the wind-up and the strike timer start together.
            yield return new WaitForSeconds(5);
            this.taleAim = false;
            StartCoroutine(this.PrepareTaleAttack());
            StartCoroutine(this.TaleAttackPhase());
        }



        private IEnumerator PrepareTaleAttack()
        {
            var currentPosition = this.Tale.transform.position;
            // Wind-up: the tail sinks 5 units below its aimed height at 5 units per second, which
            // takes about one second. The strike begins 1.5 s in.
            var target = new Vector3(currentPosition.x, this.Tale.transform.position.y - 5);
            while (Vector3.Distance(this.Tale.transform.position, target) > 0)
            {
                yield return new WaitForEndOfFrame();
                this.Tale.transform.position = Vector3.MoveTowards(this.Tale.transform.position, target, 5 * Time.deltaTime);
            }
        }

        private IEnumerator TaleAttackPhase()
        {
            // The reset timer starts together with the strike timer. So the retract begins 3 s
            // after aiming ends and 1.5 s after the strike starts.
            StartCoroutine(this.TaleResetPhase());
            yield return new WaitForSeconds(1.5f);

            // The strike keeps the aimed x and rises to taleUpPosition.y at 30 units per second.
            // From a wind-up at -1 that is 19 units, about 0.63 s, which ends well before the
            // retract at 3 s.
            var target = new Vector3(this.Tale.transform.position.x, this.taleUpPosition.y);
            while (Vector3.Distance(this.Tale.transform.position, target) > 0)
            {
                yield return new WaitForEndOfFrame();
                this.Tale.transform.position = Vector3.MoveTowards(this.Tale.transform.position, target, 30 * Time.deltaTime);
            }

        }

        private IEnumerator TaleResetPhase()
        {
            yield return new WaitForSeconds(3);
            // The finish timer starts with the retract. The next attack therefore comes 2.5 s
            // later (the 0.5 s wait plus FinishAttack's 2 s), which is 10.5 s after TaleAttack was
            // called.
            StartCoroutine(this.TaleAttackFinished());
            // The retract keeps the tail's x and drops it to rest height 0 at 30 units per second.
            var target = new Vector3(this.Tale.transform.position.x, this.taleDownPosition.y);
            while (Vector3.Distance(this.Tale.transform.position, target) > 0)
            {
                yield return new WaitForEndOfFrame();
                this.Tale.transform.position = Vector3.MoveTowards(this.Tale.transform.position, target, 30 * Time.deltaTime);
            }
        }

        private IEnumerator TaleAttackFinished()
        {
            yield return new WaitForSeconds(0.5f);
            this.FinishAttack(2f);
        }

    }

}

/*
 * Drives a four-attack boss from per-frame state. currentAttack names the attack, attacking marks
 * one in progress, and readyForAttack is set only when the boss sits exactly on one of two base
 * positions. Start places the boss on the right base and selects the first attack, which is forced
 * to Idle; after that, each pick differs from the previous one. Update calls four per-frame
 * methods, and each acts only for its own state. When an attack calls AttackIsCompleted off a
 * base, the pick does nothing, and MoveToBasePosition walks the boss back until a pick succeeds.
 */
namespace Assets.BelnoFen.Scripts.Models.Enemies.Bosses.E4BOSS_Head
{
    using System.Collections;
    using System.Collections.Generic;
    using Assets.BelnoFen.GameEngine.Common.Unity.Audio;
    using Assets.BelnoFen.GameEngine.Common.Unity.MonoBehaviours;
    using Assets.BelnoFen.GameEngine.Common.Utils;
    using Assets.BelnoFen.Scripts.Enums.Sounds;
    using Assets.BelnoFen.Scripts.Models.Player;
    using Assets.BelnoFen.Scripts.SceneManagers;
    using UnityEngine;
    using Random = Assets.BelnoFen.GameEngine.Common.Utils.Random;

    public class E4BossBehaviour : MonoBehaviour
    {
        public GameObject BossBeam;
        public GameObject WaveContainer;
        // movement variables
        private Vector3 leftPosition = new Vector2(9, 20);
        private Vector3 rightPosition = new Vector2(47, 20);
        private float attackPositionY = 15.5f;
        /// <summary>
        /// Only y is used here: the Idle arc peaks at twice this value, 4 units above the straight
        /// line between bases.
        /// </summary>
        private Vector3 bending = new Vector3(0, 2);
        private float travelTime = 10f;
        /// <summary>
        /// Used as units per frame for MoveTowards and as the rate of the PingPong timers. One Idle
        /// sweep from 0 to 1 takes 1 / 0.3, about 3.3 s.
        /// </summary>
        private float speed = 0.3f;
        /// <summary>
        /// Set when Idle is chosen. WaveAttackBossMoving also reads it, and there it only shifts
        /// the phase of the bob.
        /// </summary>
        private float movingStartTime;

        // components vaeriables
        private Animator animator;
        private bool readyForAttack;
        private bool attacking;
        /// <summary>
        /// -1 means no attack has run yet, and RollAttackType turns it into a forced Idle.
        /// </summary>
        private int currentAttack = -1;

        private EnemyModel bossModel;
        private Rigidbody2D bossRigidbody2D;

        //attack variables
        private Vector3 attackStartPosition;
        private Vector3 attackTargetPosition;

        private Vector3 basePosition;

        private Transform[] waves;
        private Vector3 waveContStartPosition;
        private Vector3 waveContEndPosition;

        private void Start()
        {
            var bossManager = SceneSingleton<BossLevelManager>.Instance;
            var bossObjects = new List<GameObject>() {
                this.gameObject
            };

            bossManager.BossObjects = bossObjects;
            animator = GetComponent<Animator>();
            bossModel = GetComponent<EnemyModel>();
            bossRigidbody2D = GetComponent<Rigidbody2D>();
            transform.position = this.rightPosition;
            waves = this.WaveContainer.GetComponentsInChildren<Transform>();
            this.waveContStartPosition = this.WaveContainer.transform.position;
            // The swamp wave rises 14 units above the container's starting position.
            waveContEndPosition = this.WaveContainer.transform.position + Vector3.up * 14;
            SelectAttackType();
        }
        private void Update()
        {
            // Among these four, MoveToBasePosition acts only between attacks while off a base.
            // Each of the others acts only while its own attack is in progress.
            MoveToBasePosition();
            IdleMovement();
            EatingAttack();
            MoveToBeamAttackPosition();
        }

        private void IsReadyForAttack()
        {
            if (attacking || readyForAttack) return;

            // Exact comparison with a base: Unity's Vector3 == allows only a tiny tolerance, so
            // the boss must land on the base, as MoveTowards does on its last step.
            readyForAttack = transform.position == leftPosition
                || transform.position == rightPosition;
        }



        private enum AttackTypes
        { Idle, Eating, LaserBeam, SwampWave }

        private int RollAttackType()
        {
            // The -1 sentinel makes the first attack Idle regardless of the roll.
            if (this.currentAttack == -1)
            {
                this.currentAttack = (int)AttackTypes.Idle;
                return (int)AttackTypes.Idle;
            }
            // A roll equal to the previous attack is rolled again recursively, so no attack
            // repeats back to back.
            var rand = Random.Range((int)AttackTypes.Idle, (int)AttackTypes.SwampWave + 1);
            if (rand == this.currentAttack)
                return this.RollAttackType();
            return rand;

        }
        private void SelectAttackType()
        {
            IsReadyForAttack();
            if (attacking || !readyForAttack) return;
            // The nearer base becomes the start and the other base the target. At start-up the
            // boss is on rightPosition, so the first target is leftPosition.
            SelectClosestBasePosition();
            this.attackStartPosition = this.basePosition;
            this.attackTargetPosition = this.attackStartPosition == this.leftPosition
                ? this.rightPosition
                : this.leftPosition;
            int rand = this.RollAttackType();
            this.currentAttack = rand;

            // Flags are set before the attack starts, so Update's per-frame methods pick it up on
            // the next frame.
            Attacking();
            switch (rand)
            {
                case (int)AttackTypes.Idle:
                    StartCoroutine(this.IdleTime());
                    // Idle lasts 5 s. With a 3.3 s sweep, the boss ends at PingPong value 0.5,
                    // halfway back and mid-arc rather than on a base.
                    movingStartTime = Time.time;
                    break;
                case (int)AttackTypes.Eating:
                    // Nothing starts here, because EatingAttack drives this attack from Update.
                    break;
                case (int)AttackTypes.LaserBeam:
                    this.bossModel.IsFacingRight = this.attackTargetPosition != this.rightPosition;
                    this.LaserBeam();
                    break;
                case (int)AttackTypes.SwampWave:
                    this.WaveContainer.SetActive(true);
                    StartCoroutine(this.SwampWaveAttack());
                    StartCoroutine(this.WaveAttackBossMoving());
                    break;
            }

        }
        private void IdleMovement()
        {
            if (this.currentAttack != (int)AttackTypes.Idle || !this.attacking) return;
            // PingPong is symmetric in its first argument, so the negative start-minus-now value
            // still sweeps 0 to 1 and back. For example, 5 s in gives 1.5, which folds to 0.5.
            var time = Mathf.PingPong((movingStartTime - Time.time) * speed, 1);
            var target = Vector3.Lerp(this.attackStartPosition, this.attackTargetPosition, time);
            // Adds a sine arc on top of the straight line: 0 at either base and 2 * 2 = 4 units at
            // the middle. At 0.5 from the right base, the boss is at (28, 24).
            target.y += this.bending.y * Mathf.Sin(time * Mathf.PI) * 2;
            this.transform.position = target;
        }

        private IEnumerator IdleTime()
        {
            yield return new WaitForSeconds(5);
            AttackIsCompleted();
        }

        public void EatingAttack()
        { // open mouth and move to target position
            if (this.currentAttack != (int)AttackTypes.Eating || !this.attacking) return;
            this.animator.SetBool("OpenMouth", true);
            this.bossModel.IsFacingRight = this.attackTargetPosition != this.rightPosition;
            // Flattening the target's y to the current height makes the mouth-open charge
            // horizontal. SelectAttackType recomputes the target before the next attack.
            this.attackTargetPosition.y = transform.position.y;

            // At 0.3 units per frame, the 38-unit crossing takes about 127 frames. Completion
            // fires on the frame the boss arrives on the other base.
            if (Vector3.Distance(transform.position, this.attackTargetPosition) > 0)
                transform.position = Vector3.MoveTowards(transform.position, this.attackTargetPosition, speed);
            else { animator.SetBool("OpenMouth", false); this.AttackIsCompleted(); }

        }
        private void Attacking()
        {
            this.readyForAttack = false;
            this.attacking = true;
        }

        public void AttackIsCompleted()
        {
            // Clearing attacking first lets SelectAttackType pass its guard. If the boss is off a
            // base it picks nothing, and MoveToBasePosition takes over from the next frame.
            this.attacking = false;
            this.SelectAttackType();
        }


        private IEnumerator MoveWaveContainer(Vector3 target, float speed)
        {
            while (Vector3.Distance(this.WaveContainer.transform.position, target) > 0)
            {
                yield return new WaitForEndOfFrame();
                // Unlike the boss moves, this step is scaled by Time.deltaTime, so speed here is
                // in units per second.
                this.WaveContainer.transform.position = Vector3.MoveTowards(this.WaveContainer.transform.position, target, speed * Time.deltaTime);
            }
        }

        private IEnumerator WaveAttackBossMoving()
        {
            var currentBossPosition = this.transform.position;
            // The bob runs between the boss's position when the wave began and 5 units above it,
            // and it stops once attacking is cleared.
            var upBossPosition = new Vector3(currentBossPosition.x, currentBossPosition.y + 5);
            while (this.currentAttack == (int)AttackTypes.SwampWave && this.attacking)
            {
                var time = Mathf.PingPong((movingStartTime - Time.time) * speed, 1);
                var currentPosition = Vector3.Lerp(currentBossPosition, upBossPosition, time);
                this.transform.position = currentPosition;
                yield return new WaitForEndOfFrame();
            }
        }

        private IEnumerator SwampWaveAttack()
        {
            // The container rises for 1.4 s at 10 units per second and stays up until 7 s. It then
            // sinks at 20 units per second over 0.7 s, while the next pick is already being made.
            StartCoroutine(this.MoveWaveContainer(this.waveContEndPosition, 10));
            yield return new WaitForSeconds(7f);
            StartCoroutine(this.MoveWaveContainer(this.waveContStartPosition, 20));
            this.AttackIsCompleted();
        }

        private void MoveToBeamAttackPosition()
        {
            if (this.currentAttack != (int)AttackTypes.LaserBeam || !this.attacking) return;
            // Descends to y 13, which is 7 below base height, at 0.3 units per frame (about 24
            // frames). x is kept.
            var target = new Vector3(transform.position.x, this.rightPosition.y - 7);
            if (Vector3.Distance(transform.position, target) > 0)
                transform.position = Vector3.MoveTowards(transform.position, target, speed);
        }
        private void LaserBeam()
        {
            if (this.currentAttack != (int)AttackTypes.LaserBeam || !this.attacking) return;
            // The animation drives the rest of this attack: EnableBeam is reached from it, and
            // BeamAttackCompleted ends the attack.
            this.animator.SetBool("LaserBeam", true);


        }

        // invoked from animator

        public void EnableBeam()
        {
            // Repeated calls while the beam is on do not start a second completion timer.
            if (this.BossBeam.activeSelf) return;
            this.BossBeam.SetActive(true);
            StartCoroutine(this.BeamAttackCompleted());
        }

        private IEnumerator BeamAttackCompleted()
        {
            // The beam stays on for 1.7 s in total, with the shot sound 1.2 s in. The boss is left
            // at the lowered height, so the next pick waits until it is back on a base.
            yield return new WaitForSeconds(1.2f);
            AudioSystem.PlaySound(SoundMonster.final_boss_shoot);
            yield return new WaitForSeconds(0.5f);
            animator.SetBool("LaserBeam", false);
            this.BossBeam.SetActive(false);
            this.AttackIsCompleted();

        }


        private void MoveToBasePosition()
        {
            if (this.readyForAttack || this.attacking) return;
            SelectClosestBasePosition();
            // Takes one 0.3 step per frame, then tries a pick that succeeds only once a step lands
            // on the base.
            transform.position = Vector3.MoveTowards(transform.position, this.basePosition, speed);
            this.SelectAttackType();
        }

        private void SelectClosestBasePosition()
        {
            // The midpoint x is 28. An x below 28 picks leftPosition; exactly 28 or more picks
            // rightPosition, as happens after a 5 s Idle that ends at x 28.
            var middlePosition = (this.rightPosition.x + this.leftPosition.x) / 2;
            basePosition = transform.position.x < middlePosition ? leftPosition : rightPosition;
        }



    }
}

/*
 * Runs a lava dragon boss from one endless coroutine. Start makes this object the only entry in
 * BossLevelManager's boss list, subscribes to its BossHit event and then starts the loop. Each
 * pass picks a tongue or fireball attack from lastAttackName and uses WaitForState to hold until
 * the animator is back in Idle. After every third attack the dragon plays a move animation that
 * swaps its side. The tongue attack only toggles LavaDragonTongue.IsAttackMode, while the public
 * methods drive the eye and head Animators and spawn fireballs.
 */
namespace Assets.BelnoFen.Scripts.Models.Enemies.Bosses.E1BOSS_LavaDragon
{
    using System.Collections;
    using BelnoFen.GameEngine.Common.Unity.Audio;
    using BelnoFen.GameEngine.Common.Unity.MonoBehaviours;
    using BelnoFen.GameEngine.Common.Utils;
    using BelnoFen.Scripts.Enums.Sounds;
    using BelnoFen.Scripts.SceneManagers;
    using BelnoFen.Scripts.UI;
    using UnityEngine;
    using Random = BelnoFen.GameEngine.Common.Utils.Random;

    public class LavaDragonBehaviour : MonoBehaviour
    {
        private const string IdleStateName = "Idle";

        private const float WorldSize = 50;

        public Animator EyeAnimator;

        public Transform FireballSpawnLocation;

        public Animator HeadAnimator;

        public LavaDragonTongue LavaDragonTongue;

        public BossFireball PrefabFireball;

        private Animator animator;

        private bool isLocatedAtRight = true;

        /// <summary>
        /// Starts as Tongue, so the first attack in AttackCoroutine is always a fireball; each
        /// attack coroutine stores its own kind here when it finishes.
        /// </summary>
        private AttackActionName lastAttackName = AttackActionName.Tongue;

        public void EyeBlink()
        {
            this.EyeLookForwardStop();
            this.EyeAnimator.SetTrigger("Blink");
        }

        public void EyeLookForwardStart()
        {
            this.EyeAnimator.SetBool("LookForward", true);
        }

        public void EyeLookForwardStop()
        {
            this.EyeAnimator.SetBool("LookForward", false);
        }

        public void EyeRound()
        {
            this.EyeLookForwardStop();
            this.EyeAnimator.SetTrigger("RoundEye");
        }

        public void FireFireball()
        {
            var position = this.FireballSpawnLocation.position;

            var targetPosition = GameSessionModel.MountModel
                                 ? GameSessionModel.MountModel.transform.position
                                 : GameSessionModel.PlayerModel.transform.position;

            var direction = (targetPosition - position).normalized;
            // Only the horizontal part of the aim is used: the target keeps the spawn height and
            // is shifted by direction.x * WorldSize, e.g. direction (-0.6, -0.8) gives a target 30
            // units left of the spawn point.
            var targetPositionSky = position;
            targetPositionSky.x += direction.x * LavaDragonBehaviour.WorldSize;

            var fireball = Object.Instantiate(
                this.PrefabFireball,
                position,
                Quaternion.Euler(0, 0, 90));
            fireball.TargetPosition = targetPositionSky;

            AudioSystem.PlaySound(SoundMonster.dino_boss_fireball);
        }

        public void HeadShake()
        {
            this.HeadAnimator.SetTrigger("HeadShake");
        }

        public void Smoke()
        {
            AudioSystem.PlaySound(SoundMonster.dino_boss_smoke);
            this.HeadAnimator.SetTrigger("HeadSmoke");
        }

        private IEnumerator AttackCoroutine()
        {
            yield return new WaitForSeconds(0.5f);
            // Gives the animator half a second before polling for Idle, then pauses one more
            // second before the first attack.
            yield return new WaitForState(this.animator, LavaDragonBehaviour.IdleStateName);
            yield return new WaitForSeconds(1);

            var timesAttacked = 0;

            while (true)
            {
                // The tongue is picked only when the last attack was not the tongue and
                // Random.Next(0, 2) returns nonzero, so it never runs twice in a row.
                if (this.lastAttackName != AttackActionName.Tongue && Random.Next(0, 2) != 0)
                {
                    yield return this.StartCoroutine(this.AttackTongueCoroutine());
                }
                else
                {
                    yield return this.StartCoroutine(this.AttackFireFireballCoroutine());
                }

                timesAttacked++;

                if (timesAttacked < 3)
                {
                    continue;
                }

                // Every third attack ends with a side change; setting None afterwards means the
                // next pick treats neither attack kind as just used.
                timesAttacked = 0;
                yield return this.StartCoroutine(this.ChangeLocationCoroutine());

                this.lastAttackName = AttackActionName.None;
            }

            // ReSharper disable once IteratorNeverReturns
        }

        private IEnumerator AttackFireFireballCoroutine()
        {
            // Fireball kinds alternate between back-to-back fireball attacks (single then three,
            // three then single); after a tongue attack or a move the kind is a coin flip.
            var isFireSingleFireball = this.lastAttackName == AttackActionName.FireballSingle
                                           ? false
                                           : this.lastAttackName == AttackActionName.FireballThree
                                               ? true
                                               : Random.Next(0, 2) == 0;

            var triggerName = isFireSingleFireball ? "FireFireball" : "FireThreeFireballs";
            var waitAfterDurationSeconds = isFireSingleFireball ? 2 : 3f;
            this.animator.SetTrigger(triggerName);
            // The trigger name doubles as the state name, so the controller needs states called
            // FireFireball and FireThreeFireballs or this wait never ends.
            yield return new WaitForState(this.animator, triggerName);
            yield return new WaitForState(this.animator, LavaDragonBehaviour.IdleStateName);
            yield return new WaitForSeconds(waitAfterDurationSeconds);

            this.lastAttackName = isFireSingleFireball ? AttackActionName.FireballSingle : AttackActionName.FireballThree;
        }

        private IEnumerator AttackTongueCoroutine()
        {
            // Attack mode stays on for twice TimeAttackDuration, which covers one rise of the
            // tongue timer to TimeAttackDuration and its fall back; the tongue only reads the flag
            // when its timer reaches zero.
            this.LavaDragonTongue.IsAttackMode = true;
            AudioSystem.PlaySound(SoundMonster.dino_boss_tongue);
            yield return new WaitForSeconds(this.LavaDragonTongue.TimeAttackDuration * 2);
            this.LavaDragonTongue.IsAttackMode = false;

            this.HeadShake();

            var waitAfterDurationSeconds = 2;
            yield return new WaitForSeconds(waitAfterDurationSeconds);

            this.lastAttackName = AttackActionName.Tongue;
        }

        private IEnumerator ChangeLocationCoroutine()
        {
            // The side flag starts true and is flipped before waiting, so the first move goes left
            // and the next call goes the other way; MoveLeft and MoveRight must also exist as
            // state names.
            var triggerName = this.isLocatedAtRight ? "MoveLeft" : "MoveRight";
            this.isLocatedAtRight = !this.isLocatedAtRight;

            this.animator.SetTrigger(triggerName);
            AudioSystem.PlaySound(SoundMonster.dino_boss_swim);

            yield return new WaitForState(this.animator, triggerName);
            yield return new WaitForState(this.animator, LavaDragonBehaviour.IdleStateName);
        }

        private void OnDamaged(int damage)
        {
            // Blinks when Random.Next(0, 4) returns 0 and rounds the eye otherwise; the damage
            // amount is not used.
            var rndResult = Random.Next(0, 4);

            if (rndResult == 0)
            {
                this.EyeBlink();
            }
            else
            {
                this.EyeRound();
            }
        }

        private void Start()
        {
            SceneSingleton<BossLevelManager>.Instance.BossHit += this.OnDamaged;
            SceneSingleton<BossLevelManager>.Instance.BossObjects = new System.Collections.Generic.List<GameObject> { this.gameObject };

            this.animator = this.GetComponent<Animator>();
            this.StartCoroutine(this.AttackCoroutine());
        }

        private enum AttackActionName
        {
            None,

            FireballSingle,

            FireballThree,

            Tongue
        }
    }
}

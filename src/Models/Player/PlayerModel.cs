/*
 * Runs the player character each frame. When enabled, Update runs the base update, polls the
 * attack key to fire the weapon held by the scene's WeaponManager, checks for death and
 * regenerates energy. Hits from enemies or other callers go through TakeDamage, which starts a
 * short control delay, a 1.5 s immunity window and a blink effect. A repeating Starve call,
 * scheduled in Start, drains health at a fixed interval and shows a death cloud at low health when
 * no mount is registered. Start also registers this instance as GameSessionModel.PlayerModel,
 * which the boss and shop scripts read.
 */
using System.Collections;

using Assets.BelnoFen.GameEngine.Common.Unity.Audio;
using Assets.BelnoFen.GameEngine.Common.Unity.MonoBehaviours;
using Assets.BelnoFen.Scripts.Audio;
using Assets.BelnoFen.Scripts.DataObjects.CharacterObjects;
using Assets.BelnoFen.Scripts.Input;
using Assets.BelnoFen.Scripts.Interfaces;
using Assets.BelnoFen.Scripts.Models.BaseModels;
using Assets.BelnoFen.Scripts.Models.Enemies;
using Assets.BelnoFen.Scripts.UI;
using Assets.BelnoFen.GameEngine.Common.Logging;
using UnityEngine;

namespace Assets.BelnoFen.Scripts.Models.Player
{
    using Assets.BelnoFen.Scripts.Controllers.Effects;
    using Assets.BelnoFen.Scripts.Controllers.Movements;
    using Assets.BelnoFen.Scripts.Enums;
    using Assets.BelnoFen.Scripts.Enums.Sounds;

    [System.Serializable]
    public class PlayerModel : BaseCharacterModel<CharacterPlayer>,
        ICharacterPlayerModel
    {
        /// <summary>
        /// Optional object whose Animator plays the low-health cloud in Starve; if it or its
        /// Animator is missing, the cloud logic is skipped.
        /// </summary>
        public GameObject DeathCloud;

        public float CreatureStarveDamage = 3f;

        /// <summary>
        /// Health taken on every Starve tick, mounted or not; with the default 3, a health of 20
        /// falls below zero after 7 ticks (7 × 3 = 21).
        /// </summary>
        public float SoloStarveDamage = 3f;

        /// <summary>
        /// Interval passed to InvokeRepeating in Start; changing it after Start does not change the
        /// running schedule.
        /// </summary>
        [SerializeField]
        protected float starveSpeedInSec = 1f;

        protected EffectBlinkController blinkController;

        /// <summary>
        /// Starts true; BossLevelManager sets it false through IsStarving to stop the drain for a
        /// boss fight.
        /// </summary>
        private bool isStarving = true;

        private EnemyModel collideWithEnemy;

        [SerializeField]
        private Transform currentWeapon;

        private bool isRidingMount;

        private int lastCollidedObjectLayer;

        /// <summary>
        /// Set when the delayed death report starts and never cleared here, so the log line and
        /// defeat music in Respawn run on the first dead frame only.
        /// </summary>
        private Coroutine deathCoroutine;

        /// <summary>
        /// Handle to the running immunity timer, kept so Immortality can stop it.
        /// </summary>
        private Coroutine immortalityCoroutine;

        private PlayerMovementController movementController;

        private GameObject onPlatform;

        /// <summary>
        /// Update reads this field directly, so the fade-out check in UpdateEnabled does not gate
        /// Update itself.
        /// </summary>
        private bool updateEnabled = true;

        private Sprite weaponIcon;

        public CharacterPlayer AbstractBaseCharacterModel
        {
            get { return DataObject; }
        }

        public CharacterPlayer AbstractCharacterPlayerModel
        {
            get { return DataObject; }
        }

        void ICharacterPlayerModel.EatFood(float satietyValue)
        {
            AudioSystem.PlaySound(SoundAction.d_food_pickup_01);

            DataObject.RestoreHealth(satietyValue);
        }

        public Transform CurrentWeapon
        {
            get { return currentWeapon; }
        }

        public bool IsRidingMount
        {
            get { return isRidingMount; }

            set
            {
                if (isRidingMount == value)
                {
                    return;
                }

                isRidingMount = value;
            }
        }

        public bool IsStarving
        {
            get { return isStarving; }
            set { isStarving = value; }
        }

        public PlayerMovementController MovementController
        {
            // Looked up on first access and cached afterwards.
            get { return movementController ?? (movementController = GetComponent<PlayerMovementController>()); }
        }

        public bool UpdateEnabled
        {
            // Reports false during a scene fade-out even when the field is true.
            get { return updateEnabled && !SceneManager.IsFadeOut; }
            set { updateEnabled = value; }
        }

        public Sprite WeaponIcon
        {
            get
            {
                // Re-read from the WeaponManager on each access, so the field mirrors whatever
                // weapon is current at that moment.
                weaponIcon = SceneSingleton<WeaponManager>.Instance.CurrentPlayerWeapon.AbstractWeaponDataObjectIcon;

                return weaponIcon;
            }
        }

        /// <summary>
        /// Polled every frame by Update. A dead player does nothing, and a released key clears the
        /// attack animation flag.
        /// </summary>
        public virtual void Attack()
        {
            if (DataObject.IsDead)
            {
                return;
            }

            Animator animator = GetComponent<Animator>();

            if (!GameInput.IsGameKeyDown(GameKey.Attack_B, true))
            {
                animator.SetBool("PlayerAttack", false);

                return;
            }

            if (SceneSingleton<WeaponManager>.Instance == null)
            {
                return;
            }

            BaseWeaponModel currentWeapon = SceneSingleton<WeaponManager>.Instance.CurrentPlayerWeapon;

            if (currentWeapon == null)
            {
                return;
            }

            // A refused shot sets CanAttack false and leaves the PlayerAttack flag as it was; only
            // a successful shot sets it true.
            if (!currentWeapon.Fire(DataObject, gameObject, currentWeapon.CachedTransform, IsFacingRight))
            {
                CanAttack = false;

                return;
            }

            CanAttack = true;
            animator.SetBool("PlayerAttack", true);
        }

        public void CollectGem(int gemValue)
        {
            AudioSystem.PlaySound(SoundAction.d_gem_pickup_01);

            // Added to the session's temporary gem count.
            GameSessionModel.TempGems += gemValue;
        }

        public void CollectWeapon(BaseWeaponModel weapon)
        {
            AudioSystem.PlaySound(SoundAction.d_generic_pickup_01);

            EffectPickUpItemController.Instance.ShowPickUpAnimation(weapon.gameObject);

            SceneSingleton<WeaponManager>.Instance.CollectWeapon(weapon, true);
        }

        /// <summary>
        /// Movement is re-enabled after 0.5 s, while immunity lasts 1.5 s.
        /// </summary>
        public void EffectsByDamageTaken()
        {
            StartCoroutine(EnableControl(0.5f));
            Immortality();

            StartCoroutine(blinkController.CharacterBlink());
        }

        public void Immortality()
        {
            // A newer hit restarts the timer, so an older one cannot end the immunity early.
            if (immortalityCoroutine != null)
            {
                StopCoroutine(immortalityCoroutine);
            }

            immortalityCoroutine = StartCoroutine(ImmortalityCoroutine(1.5f));
        }

        /// <summary>
        /// If this is stopped mid-wait, Immortal stays true; the coroutine started right after it
        /// takes over clearing the flag.
        /// </summary>
        public IEnumerator ImmortalityCoroutine(float timer)
        {
            DataObject.Immortal = true;

            yield return new WaitForSeconds(timer);
            DataObject.Immortal = false;
        }

        public virtual void Respawn()
        {
            // Update calls this every frame, so this guard keeps the death sequence idle until the
            // player is dead; the death itself is reported once.
            if (!AbstractCharacterPlayerModel.IsDead)
            {
                return;
            }

            // These run on every dead frame, not only the first, and keep the body still and
            // grounded.
            MovementController.PlayerRigidbody2D.gravityScale = 1;
            CanMove = false;
            CanJump = false;
            IsGrounded = true;

            Animator animator = GetComponent<Animator>();
            AnimatorStateInfo info = animator.GetCurrentAnimatorStateInfo(0);

            // The Death flag is set only when the animator is in neither the Death nor the
            // PlayerIsDead state, so it is not set again once the animation has begun.
            if (!info.IsName("Death"))
            {
                if (!animator.GetCurrentAnimatorStateInfo(0).IsName("PlayerIsDead"))
                {
                    animator.SetBool("Death", true);
                }
            }

            if (deathCoroutine != null)
            {
                return;
            }

            Global.Logger.Write("Player dead. Reloading current level: Map.", LogSeverity.Info);
            BaseMusicManager<DinocideMusicManager>.Instance.PlayMusicById(MusicId.Defeat, false);

            // Reports the death after 3 s.
            deathCoroutine = StartCoroutine(OnDeathCoroutine());
        }

        /// <summary>
        /// Called by InvokeRepeating. The cloud check runs before the damage: health 21 hides the
        /// cloud and drops to 18, then the next tick finds 18 in the range (0, 20] and shows it. At
        /// zero or below the cloud is left as it is.
        /// </summary>
        public void Starve()
        {
            if (!isStarving)
            {
                return;
            }

            if (GameSessionModel.MountModel == null)
            {
                Animator animDeathCloud = DeathCloud == null ? null : DeathCloud.GetComponent<Animator>();
                if (DataObject.Health > 0 && DataObject.Health <= 20 && !DataObject.Immortal && animDeathCloud != null)
                {
                    DeathCloud.SetActive(true);
                    AnimatorStateInfo info = animDeathCloud.GetCurrentAnimatorStateInfo(0);

                    if (!info.IsName("Death Cloud Appear"))
                    {
                        // The trigger fires only when neither cloud state is playing, so repeated
                        // ticks do not queue it again.
                        if (!animDeathCloud.GetCurrentAnimatorStateInfo(0).IsName("Death Cloud"))
                        {
                            animDeathCloud.SetTrigger("Death Cloud");
                        }
                    }
                }
                if (DataObject.Health > 20 && animDeathCloud != null)
                {
                    DeathCloud.SetActive(false);
                }
            }

            DataObject.TakeDamage(SoloStarveDamage);
        }

        protected IEnumerator EnableControl(float timer)
        {
            yield return new WaitForSeconds(timer);

            CanMove = true;
        }

        protected override void OnCollisionExit2D(Collision2D collision2D)
        {
            // Any contact that ends clears the wall flag, whichever collider it was.
            IsCollidingWall = false;

            DownThroughPlatform(collision2D);
        }

        protected virtual void OnEnable()
        {
        }

        protected override void Start()
        {
            base.Start();

            blinkController = GetComponent<EffectBlinkController>();
            // Other scene scripts find the player through this static reference.
            GameSessionModel.PlayerModel = this;
            // Starve is invoked by name; the first tick comes 1 s after Start.
            InvokeRepeating("Starve", 1.0f, starveSpeedInSec);
        }

        public void TakeDamage(int damage, GameObject damageDealer)
        {
            // Damage is applied before the hit effects start.
            DataObject.TakeDamage(damage);

            EffectsByDamageTaken();
        }

        protected override void Update()
        {
            if (!updateEnabled)
            {
                return;
            }

            base.Update();

            // Attack runs before Respawn; both return early once the player is dead.
            Attack();

            Respawn();
            if (collideWithEnemy == null)
            {
                collideWithEnemy = null;
            }

            // Runs on every frame while health is zero or below, not just once.
            if (DataObject.Health <= 0)
            {
                IgnoreCollisionAfterDeath();
            }

            // Scaled by frame time: at 10 per second and 60 fps, each frame adds about 0.17.
            DataObject.Energy += Time.deltaTime * DataObject.EnergyRecoverPerSecond;
        }

        #region CollisionManipulations

        private void IgnoreCollisionAfterDeath()
        {
            // Only the root and its direct children are moved to this layer; iterating a Transform
            // does not reach deeper descendants.
            gameObject.layer = 17;

            foreach (Transform obj in gameObject.transform)
            {
                obj.gameObject.layer = 17;
            }
        }

        #endregion

        private IEnumerator OnDeathCoroutine()
        {
            yield return new WaitForSeconds(3f);

            GameSessionModel.OnPlayerCharacterDeath();
        }

        private void OnTriggerEnter2D(Collider2D collider2D)
        {
            // Weapons not yet picked up are collected. Enemies and bosses that carry an EnemyModel
            // deal their Damage value.
            if (collider2D.tag == "PlayerWeapon")
            {
                BaseWeaponModel weapon = collider2D.gameObject.GetComponent<BaseWeaponModel>();

                if (weapon != null)
                {
                    if (!weapon.AbstractWeaponDataObject.IsPicked)
                    {
                        CollectWeapon(weapon);

                        GameSessionModel.CollectItem(weapon);
                    }
                }
            }

            if (collider2D.gameObject.tag == "Enemy" || collider2D.gameObject.tag == "Boss")
            {
                EnemyModel enemy = collider2D.gameObject.GetComponent<EnemyModel>();

                // The health check keeps a player below 1 health from taking further contact hits.
                if (!ReferenceEquals(enemy, null) && DataObject.Health >= 1f)
                {
                    collideWithEnemy = enemy;
                    TakeDamage(enemy.DataObject.Damage, enemy.gameObject);
                }
            }
        }
    }
}

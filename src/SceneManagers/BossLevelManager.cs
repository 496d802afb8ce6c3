/*
 * Tracks one boss's health for the scene and shows it on a slider in an instantiated GUI. Damage
 * enters through OnBossHit, which raises BossHit; Awake subscribes ReduceBossHp to that event and
 * OnDestroy removes it. ReduceBossHp plays a hit sound, blinks each object in BossObjects, clamps
 * health at zero, and on the first drop to zero kills the boss and finishes the level or the
 * speedrun leg. Start reads the boss's maximum health, builds the GUI, stops player and mount
 * starvation and applies the scene's water setting.
 */
namespace Assets.BelnoFen.Scripts.SceneManagers
{
    using System;
    using System.Collections.Generic;

    using Assets.BelnoFen.GameEngine.Common.Unity.Audio;
    using Assets.BelnoFen.GameEngine.Common.Unity.MonoBehaviours;
    using Assets.BelnoFen.Scripts.Controllers.Effects;
    using Assets.BelnoFen.Scripts.Enums.Sounds;
    using Assets.BelnoFen.Scripts.Models.Enemies.Bosses;
    using Assets.BelnoFen.Scripts.Models.Player;
    using Assets.BelnoFen.Scripts.Models.Player.Mounts;
    using Assets.BelnoFen.Scripts.UI;

    using UnityEngine;
    using UnityEngine.UI;

    public class BossLevelManager : SceneSingleton<BossLevelManager>
    {
        public BossModel Boss;
        public GameObject BossGUI;
        public bool EnableWater;

        private float bossHp;

        /// <summary>
        /// Assigned from outside. ReduceBossHp iterates it, so it must be set before the first hit;
        /// KillBoss does nothing when it is empty.
        /// </summary>
        private List<GameObject> bossObjects;

        private bool isDead;

        private float maxBossHp;

        private Slider slider;

        public event Action<int> BossHit;

        public float BossHp
        {
            get { return bossHp; }
        }

        public List<GameObject> BossObjects
        {
            get { return bossObjects; }
            set { bossObjects = value; }
        }

        public float MaxBossHp
        {
            get { return maxBossHp; }
        }

        public void OnBossHit(int damage)
        {
            // The delegate is copied to a local so an unsubscribe between the check and the call
            // cannot leave it null.
            var onHit = this.BossHit;

            if (onHit != null)
            {
                onHit(damage);
            }
        }

        protected override void OnDestroy()
        {
            this.BossHit -= this.ReduceBossHp;

            base.OnDestroy();
        }

        private void Awake()
        {
            this.BossHit += this.ReduceBossHp;
        }

        private void KillBoss()
        {
            if (this.bossObjects.Count == 0)
            {
                return;
            }

            // The boss is found by scene search here, not through the Boss field.
            var boss = FindObjectOfType<BossModel>();
            boss.DataObject.IsDead = true;
            boss.Die();

            if (GameSessionModel.SpeedrunSession == null)
            { 
                GameSessionModel.FinishLevel();
            }
            else
            {
                GameSessionModel.SpeedrunSession.OnLevelFinished();
            }
        }

        private void ReduceBossHp(int damage)
        {
            AudioSystem.PlaySound(SoundAction.a_generic_hit_01);
            this.bossHp -= damage;
            foreach (var boss in this.bossObjects)
            {
                var effectBlinkController = boss.GetComponentInChildren<EffectBlinkController>();
                effectBlinkController.Blink();
            }

            // Example: at 5 HP a hit of 8 gives -3, which is clamped to 0; isDead is then set and
            // KillBoss runs once, while later hits keep it at 0.
            if (this.bossHp < 0)
            {
                this.bossHp = 0;
            }

            if (this.bossHp <= 0 && !this.isDead)
            {
                this.isDead = true;
                this.KillBoss();
            }

            // The slider exists only if Start found a Boss and built the GUI.
            this.slider.value = this.bossHp;
        }

        private void Start()
        {
            if (!this.Boss)
            {
                return;
            }

            this.maxBossHp = this.Boss.DataObject.HealthMax;
            this.bossHp = this.maxBossHp;

            var gui = Instantiate(this.BossGUI);
            this.slider = gui.GetComponentInChildren<Slider>();
            this.slider.maxValue = this.maxBossHp;
            this.slider.value = this.BossHp;

            var player = GameSessionModel.PlayerModel;
            var mount = GameSessionModel.MountModel;
            if (player != null)
            {
                player.IsStarving = false;
                player.MovementController.IsInWater = this.EnableWater;
            }

            if (mount != null)
            {
                mount.IsStarving = false;
                mount.MovementController.IsInWater = this.EnableWater;
                // When water is enabled, any mount whose name is not "Plesio" takes 1000 damage on
                // scene start.
                if (this.EnableWater && !mount.DataObject.Name.Equals("Plesio"))
                {
                    mount.DataObject.TakeDamage(1000);
                }
            }
        }
    }
}

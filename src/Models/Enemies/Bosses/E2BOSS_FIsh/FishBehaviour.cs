/*
 * Drives a fish boss that crosses the arena between leftX and rightX, alternating slow attack
 * passes with fast dashes. When the fish leaves camera view, OnBecameInvisible stops it and picks
 * the next speed from the pass just ended. It then teleports the fish ten units beyond the edge it
 * left, at maxY or minY, and re-enables movement. FixedUpdate pushes it sideways with impulses. On
 * slow passes AttackTypeSelection drops eggs at the top height or fires the cannons at the bottom,
 * with canAttack and attackType limiting each pass to one attack.
 */
namespace Assets.BelnoFen.Scripts.Models.Enemies.Bosses.E2BOSS_FIsh
{
    using System.Collections;
    using System.Collections.Generic;
    using BelnoFen.GameEngine.Common.Unity.Audio;
    using BelnoFen.GameEngine.Common.Unity.MonoBehaviours;
    using BelnoFen.Scripts.Enums.Sounds;
    using BelnoFen.Scripts.Models.Player;
    using BelnoFen.Scripts.SceneManagers;
    using BelnoFen.Scripts.UI;
    using UnityEngine;

    public class FishBehaviour : MonoBehaviour
    {
        public GameObject CannonBall;

        public GameObject Cannons;

        public GameObject Fan;

        public GameObject FishEgg;

        public GameObject FishEggsSpawn;

        /// <summary>
        /// Starts as Fast, so the first pass, set up in Start, runs at normal speed.
        /// </summary>
        private AttackType attackType = AttackType.Fast;

        private Animator animator;

        private float cannonBallSpeed = 35f;

        private bool canAttack = true;

        private bool canMove = true;

        private int direction = 1;

        private int eggsCount = 3;

        private float fastSwimSpeed = 40f;

        private Rigidbody2D fishRigidbody2D;

        private float leftX = 2f;

        private float maxY = 30f;

        private float minY = 12f;

        private Vector3 lastPosition;

        private float normalSpeed = 3f;

        private float rightX = 56f;

        private Vector3 spawnPosition;

        private float speed;

        public void AttackTypeSelection()
        {
            if (!this.canAttack)
            {
                return;
            }   

            var position = this.transform.position;

            // Both tests cannot hold in one call because maxY is above minY; the attackType checks
            // stop a repeat during the cannon coroutine's first second, before it clears
            // canAttack.
            if (position.y >= this.maxY && this.attackType != AttackType.Eggs)
            {
                this.attackType = AttackType.Eggs;
                this.FishEggsDrop();
            }

            if (this.transform.position.y <= this.minY && this.attackType != AttackType.Cannons)
            {
                this.attackType = AttackType.Cannons;
                this.CannonAttack();
            }
        }

        public void CannonAttack()
        {
            this.StartCoroutine(this.CannonAttackEnumerator());
        }

        public void FishEggsDrop()
        {
            this.animator.SetBool("DropEggs", true);
            this.StartCoroutine(this.FishEggsDropEnumerator());
        }

        private IEnumerator CannonAttackEnumerator()
        {
            yield return new WaitForSeconds(1);

            this.canAttack = false;
            var player = GameSessionModel.MountModel ?? GameSessionModel.PlayerModel;
            // GetComponentsInChildren also returns the Cannons object's own Transform, so that one
            // fires a ball too.
            var cannons = this.Cannons.GetComponentsInChildren<Transform>();

            foreach (var cannon in cannons)
            {
                yield return new WaitForSeconds(0.5f);

                // The player's position is sampled again for each ball, half a second apart, and
                // each ball flies from its cannon along the fish-to-player direction at
                // cannonBallSpeed.
                var playerPosition = player.transform.position;

                var cannonBall = Instantiate(this.CannonBall, cannon.transform.position, Quaternion.identity);
                AudioSystem.PlaySound(SoundAction.a_rocket_explode_01);
                var rigidbody2D = cannonBall.GetComponent<Rigidbody2D>();
                var distance = playerPosition - this.transform.position;
                distance = distance.normalized;

                rigidbody2D.velocity = distance * this.cannonBallSpeed;
            }
        }

        private IEnumerator FishEggsDropEnumerator()
        {
            this.canAttack = false;
            yield return new WaitForSeconds(1.5f);

            for (var i = 0; i < this.eggsCount; i++)
            {
                yield return new WaitForSeconds(Random.Range(0.5f, 1.2f));
                Instantiate(this.FishEgg, this.FishEggsSpawn.transform.position, Quaternion.identity);
                AudioSystem.PlaySound(SoundMonster.polyp_shoot);
            }
        }

        private void FixedUpdate()
        {
            if (!this.canMove)
            {
                // While movement is off the fish glides toward spawnPosition at twice normalSpeed,
                // covering the 10 units from the off-screen x to leftX or rightX in about 1.7 s of
                // MoveDelay's 2 s.
                this.MoveToSpawnPosition(this.spawnPosition);

                if (this.speed == this.fastSwimSpeed)
                {
                    this.canMove = true;
                }
            }

            this.Move();
        }

        private void Move()
        {
            if (!this.canMove)
            {
                return;
            }

            if (this.speed == this.normalSpeed)
            {
                this.AttackTypeSelection();

                this.animator.SetBool("NormalSwim", true);
            }
            else
            {
                this.canAttack = false;
                this.animator.SetBool("FastSwim", true);
                this.attackType = AttackType.Fast;
                this.Fan.SetActive(true);
            }

            // Inside FixedUpdate Time.deltaTime is the fixed step, so at speed 40 and a 0.02 s
            // step each impulse is 0.8; velocity is zeroed only in OnBecameInvisible.
            this.fishRigidbody2D.AddForce(
                Vector2.right * this.direction * this.speed * Time.deltaTime,
                ForceMode2D.Impulse);
        }

        private IEnumerator MoveDelay()
        {
            yield return new WaitForSeconds(2);
            this.canMove = true;
        }

        private void MoveToSpawnPosition(Vector3 targetPosition)
        {
            var step = this.normalSpeed * 2 * Time.fixedDeltaTime;
            this.transform.position = Vector3.MoveTowards(this.transform.position, targetPosition, step);
        }

        private void OnBecameInvisible()
        {
            this.fishRigidbody2D.velocity = Vector2.zero;
            // Saved before SetSpawnPosition teleports the fish, since it decides which edge was
            // left.
            this.lastPosition = this.transform.position;
            this.canMove = false;
            this.canAttack = true;
            this.Fan.SetActive(false);
            // Neither call changes attackType, so both read the pass that just ended: a Fast pass
            // leads to a normal-speed pass started after MoveDelay, and an attack pass to an
            // immediate dash.
            this.SelectMovementType();
            this.SetSpawnPosition();

            this.animator.SetBool("NormalSwim", false);
            this.animator.SetBool("FastSwim", false);
            this.animator.SetBool("DropEggs", false);
        }

        private void SelectMovementType()
        {
            if (this.attackType != AttackType.Fast)
            {
                AudioSystem.PlaySound(SoundAction.a_swim);
                this.speed = this.fastSwimSpeed;
            }
            else
            {
                this.speed = this.normalSpeed;
            }
        }

        private void SetFaceDirection()
        {
            // The fish faces right only at or beyond rightX, where direction becomes -1 and the
            // push goes left; anywhere else it pushes right.
            SceneSingleton<BossLevelManager>.Instance.Boss.IsFacingRight = this.transform.position.x >= this.rightX;
            this.direction = SceneSingleton<BossLevelManager>.Instance.Boss.IsFacingRight ? -1 : 1;
        }

        private void SetPosition(float x, float y)
        {
            this.transform.position = new Vector3(x, y);
        }

        private void SetSpawnPosition()
        {
            float x = 0f, y = 0f;

            // If the fish left between leftX and rightX, x stays 0 and spawnPosition.x keeps its
            // previous value.
            if (this.lastPosition.x <= this.leftX)
            {
                this.spawnPosition.x = this.leftX;
                x = this.leftX - 10f;
            }

            if (this.lastPosition.x >= this.rightX)
            {
                this.spawnPosition.x = this.rightX;
                x = this.rightX + 10f;
            }

            // Random.Range(0, 10) excludes 10, so maxY and minY each get 5 of the 10 values.
            y = Random.Range(0, 10) < 5 ? this.maxY : this.minY;
            this.spawnPosition.y = y;
            this.SetFaceDirection();
            this.SetPosition(x, y);

            if (this.attackType == AttackType.Fast)
            {
                this.StartCoroutine(this.MoveDelay());
            }
            else
            {
                this.canMove = true;
            }
        }

        private void Start()
        {
            this.fishRigidbody2D = this.GetComponent<Rigidbody2D>();
            SceneSingleton<BossLevelManager>.Instance.BossObjects = new List<GameObject> { this.gameObject };
            this.animator = this.GetComponent<Animator>();

            // Position is set first because SetFaceDirection reads x; starting at rightX makes the
            // fish face right and move left.
            this.SetPosition(this.rightX, this.maxY);
            this.SetFaceDirection();

            this.SelectMovementType();
        }

        private enum AttackType
        {
            Eggs,

            Cannons,

            Fast
        }
    }
}

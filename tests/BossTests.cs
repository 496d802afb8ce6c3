/*
 * Drives four boss scenes through the GameTest helpers and checks health, positions, animator
 * states, spawned object names and lines the host printed. Each test starts a scene, moves
 * simulated time forward in fixed steps and sends typed host commands. Several tests sample the
 * game every 0.02 s for thousands of steps, turn what they see into a string of letters, and then
 * check that string with regexes and counts. RunUntil is the shared polling loop. In reads an
 * animator state and Shown reads sprite visibility.
 */
namespace GameTests
{
    using System;
    using System.Linq;
    using Assets.BelnoFen.GameEngine.Common.Unity.MonoBehaviours;
    using Assets.BelnoFen.Scripts.Controllers.Movements.EnemiesMovementControllers;
    using Assets.BelnoFen.Scripts.Interfaces;
    using Assets.BelnoFen.Scripts.Models.Enemies;
    using Assets.BelnoFen.Scripts.Models.Enemies.Bosses.E1BOSS_LavaDragon;
    using Assets.BelnoFen.Scripts.Models.Enemies.Bosses.E4BOSS_Head;
    using Assets.BelnoFen.Scripts.SceneManagers;
    using Assets.BelnoFen.Scripts.UI;
    using UnityEngine;
    using UnityEngine.UI;
    using Xunit;

    public class BossTests : GameTest
    {
        /// <summary>
        /// Only animator layer 0 is checked, so states on other layers never match.
        /// </summary>
        private static bool In(Animator animator, string state) => animator.GetCurrentAnimatorStateInfo(0).IsName(state);

        /// <summary>
        /// Uses the Find result directly, so a missing object or a missing SpriteRenderer throws
        /// instead of returning false.
        /// </summary>
        private static bool Shown(string name) => Find(name).GetComponent<SpriteRenderer>().enabled;

        /// <summary>
        /// Polls in 0.02 s steps for at most 3000 steps, which is 60 simulated seconds. The check
        /// after the loop turns a timeout into a test failure instead of a silent return.
        /// </summary>
        private static void RunUntil(Func<bool> done)
        {
            for (var i = 0; i < 3000 && !done(); i++)
            {
                Run(0.02f);
            }

            Assert.True(done());
        }

        [Fact]
        public void BossHitsLowerTheBarUntilTheBossDiesAndTheLevelFinishes()
        {
            Start("BossLava");
            Run(0.1f);
            var bar = UnityEngine.Object.FindObjectOfType<Slider>();
            // The boss bar starts full, at 100 out of 100.
            Assert.Equal(new[] { 100f, 100f }, new[] { bar.maxValue, bar.value });
            Assert.False(Player.IsStarving);
            var boss = Find("LavaDragon").GetComponent<EnemyModel>();
            // Each projectile hit takes 10 off the bar, so ten passes check 90, 80 and so on down
            // to 0 after every hit.
            for (var hp = 90; hp >= 0; hp -= 10)
            {
                Do("Attack_B", "touch Projectile(Clone) LavaDragon");
                Assert.Equal(hp, bar.value);
                // On the first hit (hp 90) the dragon's sprite must be hidden. Visibility is not
                // checked on later hits.
                Assert.True(hp < 90 || !Shown("LavaDragon"));
                Do("wait 0.5");
            }

            Assert.True(boss.DataObject.IsDead);
            // After the boss dies, the finish must be printed exactly once and the world map must
            // be the loaded scene.
            Do("wait 2", "status");
            Assert.Equal(1, CountPrinted("Level finished: BossLava"));
            Assert.Equal("WorldMap", Application.loadedLevelName);
        }

        [Fact]
        public void BossBarClampsAtZeroBlinksEveryPartAndASpeedrunMovesOn()
        {
            Start("BossSnake", 0);
            // A hit on the Tail alone hides the sprites of both boss parts.
            Do("Attack_B", "touch Projectile(Clone) Tail");
            Assert.False(Shown("Snake") || Shown("Tail"));
            var manager = SceneSingleton<BossLevelManager>.Instance;
            // The 500 hit overshoots the remaining health. The bar must stop at 0 and stay there
            // after a further hit of 10.
            manager.OnBossHit(500);
            manager.OnBossHit(10);
            Assert.Equal(0, manager.BossHp);
            Do("wait 2");
            // When a course is given, the win prints a speedrun time once instead of "Level
            // finished" and goes straight on to the BossHead scene.
            Assert.Equal(1, CountPrinted("Speedrun level 3 time"));
            Assert.False(Printed("Level finished"));
            Assert.Equal("BossHead", Application.loadedLevelName);
        }

        [Fact]
        public void WaterBossLevelHurtsEveryMountButPlesio()
        {
            // Both mounts are checked in one test instance, and Start resets the scene before each
            // one.
            foreach (var name in new[] { "Dino", "Plesio" })
            {
                Start("BossFish");
                // SpawnMount is set after Start and the scene is then loaded again, so the mount
                // is created by that load.
                GameSessionModel.SpawnMount = Resources.Load<GameObject>("Prefabs/Eggs/" + name + "Egg").GetComponent<EggModel>().MountPrefab;
                SceneManager.LoadScene("BossFish");
                // Waits for the host's scene-switch line before reading MountModel, which the new
                // scene sets.
                RunUntil(() => Printed("Scene switched to BossFish"));
                Run(0.1f);
                var mount = GameSessionModel.MountModel;
                Assert.True(mount.MovementController.IsInWater && !mount.IsStarving);
                // Both mounts are in water and not starving, yet the Dino ends at 0 health while
                // the Plesio keeps 150.
                Assert.Equal(name == "Plesio" ? 150 : 0, mount.DataObject.Health);
            }
        }

        [Fact]
        public void LavaBossFiresSidewaysGrowsItsTongueAndItsEyeReactsToHits()
        {
            Start("BossLava");
            RunUntil(() => Find("Fireball(Clone)") != null);
            var ball = Find("Fireball(Clone)").transform;
            var from = ball.position;
            Run(0.1f);
            // After 0.1 s the fireball has the same y and a smaller x, so it flies straight to the
            // left.
            Assert.Equal(from.y, ball.position.y);
            Assert.True(ball.position.x < from.x);
            Do("touch Fireball(Clone)");
            // Touching a fireball takes 10 off the player's starting 100.
            Assert.Equal(90, Player.DataObject.Health);

            var tongue = Find("Tongue").GetComponent<LavaDragonTongue>();
            RunUntil(() => tongue.IsAttackMode);
            var longest = 0f;
            // Samples the tongue's length at every step of one attack. The longest sample must
            // equal LengthScaleMax to 2 decimal places.
            for (; tongue.IsAttackMode; Run(0.02f))
            {
                longest = Math.Max(longest, tongue.CurrentLengthScale);
            }

            Assert.Equal(tongue.LengthScaleMax, longest, 2);
            Run(2);
            // Two seconds after the attack, the tongue has shrunk back below 1.2.
            Assert.True(tongue.CurrentLengthScale < 1.2f);

            var eye = Find("Eye").GetComponent<Animator>();
            var blinks = 0;
            // Sends 20 hits 0.6 s apart. Each hit must leave the eye in Blink or RoundEye. The
            // range check below needs at least one of each, so the reaction varies.
            for (var i = 0; i < 20; i++)
            {
                SceneSingleton<BossLevelManager>.Instance.OnBossHit(1);
                Assert.True(In(eye, "Blink") || In(eye, "RoundEye"));
                blinks += In(eye, "Blink") ? 1 : 0;
                Run(0.6f);
            }

            Assert.InRange(blinks, 1, 19);
        }

        [Fact]
        public void LavaBossAttackOrderFollowsItsRules()
        {
            Start("BossLava");
            var animator = Find("LavaDragon").GetComponent<Animator>();
            var tongue = Find("Tongue").GetComponent<LavaDragonTongue>();
            // An animator state's index in this array picks its letter from "S3LR". When no state
            // matches, T means the tongue is attacking and '.' means nothing is happening.
            var states = new[] { "FireFireball", "FireThreeFireballs", "MoveLeft", "MoveRight" };
            var seq = string.Empty;
            var last = '.';
            // 15000 steps of 0.02 s cover 300 simulated seconds.
            for (var i = 0; i < 15000; i++, Run(0.02f))
            {
                var k = Array.FindIndex(states, s => In(animator, s));
                var now = k >= 0 ? "S3LR"[k] : tongue.IsAttackMode ? 'T' : '.';
                // A letter is added only when it changes and is not '.'. So a state held for many
                // steps counts once, while two equal attacks with an idle gap between them give
                // "SS", which the checks below reject.
                seq += now != last && now != '.' ? now.ToString() : string.Empty;
                last = now;
            }

            // Taking only the moves, they must alternate left and right, start with a left and may
            // end on a left.
            Assert.Matches("^(LR)+L?$", string.Concat(seq.Where(c => c == 'L' || c == 'R')));
            // The tongue is never the first attack.
            Assert.NotEqual('T', seq[0]);
            // Splitting at the moves gives the attack groups between them. So the sequence must
            // also begin with an attack group, because an empty first group would fail the length
            // check.
            var groups = seq.Split('L', 'R');
            Assert.True(groups.Length > 10 && "S3T".All(seq.Contains));
            // Every group except the last, which may be cut off when sampling stops, holds exactly
            // three attacks with no attack twice in a row.
            foreach (var group in groups.Take(groups.Length - 1))
            {
                Assert.Equal(3, group.Length);
                Assert.False(group.Contains("TT") || group.Contains("SS") || group.Contains("33"), seq);
            }

            // A single shot counts 1 and a triple counts 3, so "S3S3" expects 8. The printed
            // fireball sounds must be between 6 and 8.
            var fired = seq.Count(c => c == 'S') + (3 * seq.Count(c => c == '3'));
            Assert.InRange(CountPrinted("dino_boss_fireball"), fired - 2, fired);
        }

        [Fact]
        public void FishBossDropsEggsThatHatchAndFiresItsCannonsAtThePlayer()
        {
            Start("BossFish");
            var fish = Find("Fish").transform;
            RunUntil(() => Find("FishEgg(Clone)") != null);
            // The fish drops eggs while it is at height 30.
            Assert.Equal(30, fish.position.y);
            var egg = Find("FishEgg(Clone)");
            var at = egg.transform.position;
            Run(1.9f);
            // The egg still exists 1.9 s after it appears, and by 2.1 s it has hatched into a
            // small fish at the egg's exact position.
            Assert.True(egg != null && Find("SmallFish(Clone)") == null);
            Run(0.2f);
            var small = Find("SmallFish(Clone)").GetComponent<EnemyModel>();
            Assert.True(egg == null && small.transform.position == at);
            Run(2.8f);
            // The small fish lives between 4.9 and 5.2 s after the egg appeared.
            Assert.False(small.DataObject.IsDead);
            Run(0.3f);
            Assert.True(small.DataObject.IsDead);

            RunUntil(() => Find("CannonBall(Clone)") != null);
            // Cannon balls are fired at height 12. Their velocity is the unit vector from the fish
            // to the player times 35, compared only in x and y.
            Assert.Equal(12, fish.position.y);
            var aim = (Player.transform.position - fish.position).normalized * 35;
            Assert.True((Vector2)aim == Find("CannonBall(Clone)").GetComponent<Rigidbody2D>().velocity);

            // After a fast pass the fish glides to the edge and waits there before the next pass.
            RunUntil(() => Find("Fan") != null);
            RunUntil(() => Find("Fan") == null);
            // 28 lies halfway between the edges at 2 and 56, so the fish's side picks the edge it
            // must reach 1.9 s after the fan goes.
            var edge = fish.position.x < 28 ? 2 : 56;
            Run(1.9f);
            Assert.Equal(edge, fish.position.x);
        }

        [Fact]
        public void FishBossPassesAlternateAndAttackByHeight()
        {
            Start("BossFish");
            var fish = Find("Fish").transform;
            // Each pass records whether a fan was seen during it, the height at its start, and the
            // running counts of the egg-shot and cannon-ball prints at its start.
            var passes = new System.Collections.Generic.List<(bool Fast, float Y, int Eggs, int Balls)>();
            var x = fish.position.x;
            for (var i = 0; i < 15000; i++, Run(0.02f))
            {
                // A new pass starts when x jumps more than 5 units between two 0.02 s samples.
                if (i == 0 || Math.Abs(fish.position.x - x) > 5)
                {
                    passes.Add((false, fish.position.y, CountPrinted("polyp_shoot"), CountPrinted("a_rocket_explode_01")));
                }

                x = fish.position.x;
                var p = passes[^1];
                // The fast flag stays set once a fan has been seen at any point in the pass.
                passes[^1] = (p.Fast || Find("Fan") != null, p.Y, p.Eggs, p.Balls);
            }

            // The last pass may be cut short, so it is never checked and only serves as the next
            // pass for the one before it.
            for (var i = 0; i < passes.Count - 2; i++)
            {
                var (fast, y, eggs, balls) = passes[i];
                // The difference between two print counts gives what the pass fired. For example,
                // a slow pass at height 30 must give 3 eggs and 0 balls.
                eggs = passes[i + 1].Eggs - eggs;
                balls = passes[i + 1].Balls - balls;
                // Fast and slow passes alternate.
                Assert.NotEqual(fast, passes[i + 1].Fast);
                Assert.Equal(fast ? (0, 0) : y == 30 ? (3, 0) : (0, 3), (eggs, balls));
            }

            // Both kinds of slow pass, at 30 and at 12, must occur among more than 20 passes.
            Assert.True(passes.Count > 20 && passes.Any(p => p.Y == 30 && !p.Fast) && passes.Any(p => p.Y == 12 && !p.Fast));
        }

        [Fact]
        public void SnakeBossBlowsHypnotisesAndStrikesWithItsTail()
        {
            Start("BossSnake");
            var tail = Find("Tail").transform;
            var move = Player.MovementController;
            var seen = string.Empty;
            // Samples for up to 60 s until each attack has been checked once. Each check runs
            // extra time inside its branch.
            for (var i = 0; i < 3000 && seen.Length < 3; i++, Run(0.02f))
            {
                // The wind marks a blow. It pushes the player left, fires a poison shot left at
                // 35, and cuts the speed while holding Right from 10 to 5 until the wind ends. It
                // also gives three explosion prints.
                if (Find("Wind") != null && !seen.Contains('B'))
                {
                    var x = Player.transform.position.x;
                    var shots = CountPrinted("a_rocket_explode_01");
                    Run(1.5f);
                    Assert.True(Player.transform.position.x < x);
                    Assert.Equal(new Vector2(-35, 0), Find("PoisonShot(Clone)").GetComponent<Rigidbody2D>().velocity);
                    Do("hold Right", "wait 0.2");
                    Assert.Equal(5, move.MovementSpeed);
                    Do("release Right");
                    RunUntil(() => Find("Wind") == null);
                    Assert.Equal(10, move.MovementSpeed);
                    Assert.Equal(3, CountPrinted("a_rocket_explode_01") - shots);
                    seen += "B";
                }

                if (move.MovementRevers && !seen.Contains('H'))
                {
                    var frames = 0;
                    // Counts 0.02 s steps until the reversal ends. 245 to 255 steps is about 4.9
                    // to 5.1 s, and the check at step 240 (4.8 s) needs the tail at height 0.
                    for (; move.MovementRevers; frames++, Run(0.02f))
                    {
                        // The tail is back down before the reversal ends.
                        Assert.True(frames != 240 || tail.position.y == 0, tail.position.ToString());
                    }

                    Assert.InRange(frames, 245, 255);
                    // A hypnosis also leaves a small snake awake.
                    Assert.True(Find("SmallSnake(Clone)").GetComponent<EnemySnakeMovementController>().Awaked);
                    seen += "H";
                }

                // A tail x away from 5 marks a tail attack.
                if (tail.position.x != 5 && !seen.Contains('T'))
                {
                    var gap = Math.Abs(Player.transform.position.x - 5);
                    RunUntil(() => tail.position.y > 10);
                    // Once the tail is above 10 it is nearer the player than its rest spot at x 5
                    // was, then it reaches 18 and is back at 0 two seconds later.
                    Assert.True(Math.Abs(Player.transform.position.x - tail.position.x) < gap);
                    Run(0.5f);
                    Assert.Equal(18, tail.position.y);
                    Run(1.5f);
                    Assert.Equal(0, tail.position.y);
                    seen += "T";
                }
            }

            Assert.Equal(3, seen.Length);
        }

        [Fact]
        public void SnakeBossNeverRepeatsAnAttack()
        {
            Start("BossSnake");
            var move = Player.MovementController;
            var seq = string.Empty;
            // wind and reversed hold the previous step's state, start is when the previous attack
            // began and took is its length. Starting at 2 and 0 means the first attack must begin
            // at 2 s, or at 12.5 s if a tail attack comes first.
            var (wind, reversed, start, took) = (false, false, 2f, 0f);
            for (var i = 0; i < 15000; i++, Run(0.02f))
            {
                // Only the step where the wind or the reversal first appears counts as a blow or a
                // hypnosis.
                var kind = Find("Wind") != null && !wind ? 'B' : move.MovementRevers && !reversed ? 'H' : ' ';
                (wind, reversed) = (Find("Wind") != null, move.MovementRevers);
                if (kind != ' ')
                {
                    // A blow takes 8 s, a hypno 6.5 s; a tail attack is seen by the 10.5 s it takes.
                    var at = Time.time - (kind == 'B' ? 2 : 1.5f);
                    // The gap is the time between the previous attack's end and this one's start.
                    // Near 0 means back to back, near 10.5 means an unseen tail attack in between,
                    // and anything else gives '?'. For example, a blow at 2 taking 8 followed by a
                    // hypnosis at 20.5 gives 10.5, which records "TH".
                    var gap = at - start - took;
                    seq += (Math.Abs(gap) < 0.1f ? string.Empty : Math.Abs(gap - 10.5f) < 0.1f ? "T" : "?") + kind;
                    (start, took) = (at, kind == 'B' ? 8 : 6.5f);
                }
            }

            Assert.True(seq.Length > 25 && "BHT".All(seq.Contains), seq);
            // No attack may repeat, and no gap may fail to match.
            Assert.DoesNotMatch("BB|HH|TT|[?]", seq);
        }

        [Fact]
        public void HeadBossStartsIdleOnTheRightAndItsLaserRayHurts()
        {
            Start("BossHead");
            var head = Find("Head");
            var animator = head.GetComponent<Animator>();
            Run(0.1f);
            // The head starts idle and to the left of x 47.
            Assert.True(In(animator, "Idle") && head.transform.position.x < 47);
            RunUntil(() => Find("Ray") != null);
            Assert.True(In(animator, "LaserBeam"));
            Do("touch Ray");
            // Touching the laser ray takes 50 off the player's 100.
            Assert.Equal(50, Player.DataObject.Health);
            RunUntil(() => In(animator, "OpenMouth"));
            var side = head.transform.position.x;
            RunUntil(() => !In(animator, "OpenMouth"));
            // After a bite the head ends on the other side: at 9 if it bit from the right half (x
            // > 28), otherwise at 47.
            Assert.Equal(side > 28 ? 9 : 47, head.transform.position.x);
        }

        [Fact]
        public void HeadBossAttacksFromASideAndNeverRepeats()
        {
            Start("BossHead");
            var head = Find("Head").transform;
            var animator = head.GetComponent<Animator>();
            var waves = head.GetComponent<E4BossBehaviour>().WaveContainer.transform;
            var seq = string.Empty;
            // These values hold the previous step's head position, bite state, laser state, wave
            // height and whether the wave was rising.
            var (at, bite, laser, wave, rising) = (head.position, false, false, waves.position.y, false);
            for (var i = 0; i < 15000; i++, Run(0.02f))
            {
                var p = head.position;
                var now = (p, In(animator, "OpenMouth"), In(animator, "LaserBeam"), waves.position.y, waves.position.y > wave);
                // A side means within 0.31 of x 9 or x 47.
                var side = Math.Abs(p.x - 9) < 0.31f || Math.Abs(p.x - 47) < 0.31f;
                var attack = now.Item2 && !bite ? "B" : now.Item3 && !laser ? "L" : now.Item5 && !rising ? "W"
                    : (at.x == 9 || at.x == 47) && at.y == 20 && p.x != at.x && !now.Item2 ? "I" : string.Empty;
                // Every attack starts at a side, and at height 20 unless it is a wave. The failure
                // message shows the sequence so far and the position.
                Assert.True(attack == string.Empty || side && (attack == "W" || Math.Abs(p.y - 20) < 0.31f), seq + attack + p);
                seq += attack;
                (at, bite, laser, wave, rising) = now;
            }

            Assert.True(seq.Length > 25 && seq[0] == 'I' && "IBLW".All(seq.Contains), seq);
            Assert.DoesNotMatch("BB|LL|WW|II", seq);
            // Wave1 sits 10 units left of its container.
            Assert.Equal(waves.position.x - 10, Find("Wave1").transform.position.x);
        }
    }
}

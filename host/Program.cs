// Stand-in for the game engine's player: a console host that builds the game's scenes in code
// (Scenes.cs), runs frames and takes typed key commands. It is not part of the game.
namespace GameHost
{
    using System;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Threading;
    using Assets.BelnoFen.GameEngine.Common.Unity.MonoBehaviours;
    using Assets.BelnoFen.Scripts.Enums;
    using Assets.BelnoFen.Scripts.Input;
    using Assets.BelnoFen.Scripts.SceneManagers;
    using Assets.BelnoFen.Scripts.UI;
    using Assets.BelnoFen.Scripts.DataObjects;
    using UnityEngine;

    public static class Program
    {
        /// <summary>
        /// Prints usage and returns exit code 2 when no scene name is given, and returns 0 once
        /// standard input ends. The course passed to Scenes.Start is -1 unless a flag asks for a
        /// timed run.
        /// </summary>
        public static int Main(string[] args)
        {
            if (args.Length == 0)
            {
                Console.WriteLine("usage: Host SCENE [--speedrun|--bossrush] < commands");
                return 2;
            }

            // A game player runs in the game's folder: static data and user data live beside it.
            Directory.SetCurrentDirectory(AppContext.BaseDirectory);
            // If both flags are given, "--speedrun" is checked first and wins, so the course is 0.
            Scenes.Start(args[0], args.Contains("--speedrun") ? 0 : args.Contains("--bossrush") ? 1 : -1);

            string line;
            // Commands run one per input line until ReadLine returns null at end of input, so a
            // piped command file runs to its last line and then the host exits.
            while ((line = Console.ReadLine()) != null)
            {
                Execute(line);
            }

            return 0;
        }

        /// <summary>
        /// One frame; while the screen fade runs, frames are paced at 60 per second of real time,
        /// as the engine's player does, because the fade effect measures real time.
        /// </summary>
        public static void Step()
        {
            Host.Step();
            if (UnityEngine.Object.FindObjectOfType<SceneChangeFadeEffect>() != null)
            {
                // 17 ms is about 1/60 s. Frames run without any pause while no fade object exists.
                Thread.Sleep(17);
            }
        }

        public static void Wait(float seconds)
        {
            // The frame count is seconds / fixedDeltaTime, rounded half to even. For example, with
            // a fixedDeltaTime of 0.02, "wait 1" runs 50 frames, "wait 0.01" gives 0.5 and runs
            // none, and zero or negative seconds run none.
            for (var i = 0; i < Math.Round(seconds / Time.fixedDeltaTime); i++)
            {
                Step();
            }
        }

        public static void Execute(string line)
        {
            // A null separator array splits on any whitespace, and RemoveEmptyEntries drops the
            // gaps, so "  wait   1 " gives ["wait", "1"]. A blank line returns before anything is
            // echoed.
            var words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                return;
            }

            // The echo comes before the command runs, so the output any command prints follows its
            // own echoed line.
            Host.Print("> " + line.Trim());
            switch (words[0])
            {
                case "wait":
                    float seconds;
                    // The invariant culture makes "0.5" parse the same in every locale. A missing
                    // or malformed number falls through to "unknown command".
                    if (words.Length == 2 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out seconds))
                    {
                        Wait(seconds);
                        return;
                    }

                    break;
                case "hold":
                case "release":
                    GameKey held;
                    // Enum.TryParse here is case-sensitive, so key names must match the GameKey
                    // members exactly.
                    if (words.Length == 2 && Enum.TryParse(words[1], out held))
                    {
                        if (words[0] == "hold")
                        {
                            // The key stays pressed over later commands until a matching
                            // "release". The one Step after it lets the game see the change.
                            Input.Press(GameInput.KeyBinding[held]);
                        }
                        else
                        {
                            Input.Release(GameInput.KeyBinding[held]);
                        }

                        Step();
                        return;
                    }

                    break;
                case "touch":
                case "leave":
                    Contact(words);
                    return;
                case "status":
                    Status();
                    return;
                default:
                    GameKey key;
                    if (words.Length == 1 && Enum.TryParse(words[0], out key))
                    {
                        // A bare key name is a tap: pressed for one frame, released on the next,
                        // so each tap costs two frames.
                        Input.Press(GameInput.KeyBinding[key]);
                        Step();
                        Input.Release(GameInput.KeyBinding[key]);
                        Step();
                        return;
                    }

                    break;
            }

            Host.Print("unknown command: " + line.Trim());
        }

        private static void Contact(string[] words)
        {
            if (words.Length < 2 || words.Length > 3)
            {
                Host.Print("usage: " + words[0] + " NAME [NAME]");
                return;
            }

            // While mounted, the mount model is used instead of the player model.
            var player = GameSessionModel.MountModel ?? GameSessionModel.PlayerModel;
            // With two names, the first object is the first name. With one name, the mount or
            // player is the first object and the name gives the second. Unity's bool conversion
            // makes a destroyed model count as absent.
            var first = words.Length == 3 ? Host.Find(words[1]) : player ? player.gameObject : null;
            var second = Host.Find(words[words.Length - 1]);
            if (first == null || second == null)
            {
                // If both names are missing, only the first one is reported.
                Host.Print("no such object: " + (first == null ? words[1] : words[words.Length - 1]));
                return;
            }

            // The result comes from Host.Touch or Host.Leave. When false, the host prints "no
            // contact" instead of failing silently.
            var delivered = words[0] == "touch" ? Host.Touch(first, second) : Host.Leave(first, second);
            if (!delivered)
            {
                Host.Print("no contact: " + first.name + " / " + second.name);
            }
        }

        private static void Status()
        {
            var player = GameSessionModel.MountModel ?? GameSessionModel.PlayerModel;
            var boss = SceneSingleton<BossLevelManager>.Instance;
            var focus = SceneSingleton<FocusManager>.Instance;
            // Every part reads "none" when its object is missing. The "0.#" format keeps at most
            // one decimal, so a health of 12.34 prints "12.3" and 12.0 prints "12".
            Host.Print(string.Format(
                CultureInfo.InvariantCulture,
                "status: scene {0}; player {1}; gems {2} saved + {3} picked up; boss {4}; focus {5}",
                Application.loadedLevelName,
                player ? $"health {player.DataObject.Health:0.#} energy {player.DataObject.Energy:0.#} at {player.transform.position}" : "none",
                SaveGameDataContainer.Gems,
                GameSessionModel.TempGems,
                boss ? $"health {boss.BossHp:0.#} of {boss.MaxBossHp:0.#}" : "none",
                focus && focus.SelectedObject ? focus.SelectedObject.name : "none"));
        }
    }
}

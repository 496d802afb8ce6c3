using System.Collections.Generic;
using Assets.BelnoFen.Scripts.Enums;
using UnityEngine;

namespace Assets.BelnoFen.Scripts.Input
{
    /// <summary>
    /// Reads the game keys from the keyboard through KeyBinding. While any capture is held (e.g.
    /// during a scene switch), every key reads as not pressed.
    /// </summary>
    public class GameInput
    {
        public static readonly Dictionary<GameKey, KeyCode> KeyBinding = new Dictionary<GameKey, KeyCode>
        {
            { GameKey.Up, KeyCode.UpArrow },
            { GameKey.Down, KeyCode.DownArrow },
            { GameKey.Left, KeyCode.LeftArrow },
            { GameKey.Right, KeyCode.RightArrow },
            { GameKey.Jump_C, KeyCode.C },
            { GameKey.Attack_B, KeyCode.X },
            { GameKey.Ability_A, KeyCode.Z },
            { GameKey.Start, KeyCode.Return },
            { GameKey.Screenshot, KeyCode.F12 },
        };

        private static readonly GameInput instance = new GameInput();

        private readonly HashSet<object> captures = new HashSet<object>();

        public static GameInput Instance
        {
            get { return instance; }
        }

        private bool IsCaptured
        {
            get { return this.captures.Count > 0; }
        }

        /// <summary>
        /// True on the frame the key went down; with includeHeld also on every frame it stays held.
        /// </summary>
        public static bool IsGameKeyDown(GameKey key, bool includeHeld = false)
        {
            if (instance.IsCaptured)
            {
                return false;
            }

            var keyCode = KeyBinding[key];

            return UnityEngine.Input.GetKeyDown(keyCode)
                   || (includeHeld && UnityEngine.Input.GetKey(keyCode));
        }

        public static bool IsGameKeyHold(GameKey key)
        {
            return !instance.IsCaptured && UnityEngine.Input.GetKey(KeyBinding[key]);
        }

        /// <summary>
        /// True on the frame the key was released.
        /// </summary>
        public static bool IsGameKeyUp(GameKey key)
        {
            return !instance.IsCaptured && UnityEngine.Input.GetKeyUp(KeyBinding[key]);
        }

        /// <summary>
        /// Holding the same object twice counts once; it is freed by one ReleaseInput.
        /// </summary>
        public void CaptureInput(object owner)
        {
            this.captures.Add(owner);
        }

        public void ReleaseInput(object owner)
        {
            this.captures.Remove(owner);
        }
    }
}

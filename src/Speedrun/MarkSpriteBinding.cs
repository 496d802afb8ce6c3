using System;
using UnityEngine;

namespace Assets.BelnoFen.Scripts.Speedrun
{
    /// <summary>
    /// The sprite that shows a speedrun mark.
    /// </summary>
    [Serializable]
    public class MarkSpriteBinding
    {
        public string Mark;

        public Sprite Sprite;
    }
}

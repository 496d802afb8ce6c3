namespace Assets.BelnoFen.Scripts.Models.Enemies.Bosses.E1BOSS_LavaDragon
{
    using System;
    using UnityEngine;

    /// <summary>
    /// One kind of tongue segment: its share of the segment count, its sprite and its radius.
    /// </summary>
    [Serializable]
    public struct TongueSegmentConfig
    {
        public float CountCoefficient;

        public Sprite Sprite;

        public float Radius;
    }
}

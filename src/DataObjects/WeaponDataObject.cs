using System;

namespace Assets.BelnoFen.Scripts.DataObjects
{
    /// <summary>
    /// A weapon's data: its name (the save and shop key), shop price, whether this scene copy was
    /// picked up, and the energy one attack costs.
    /// </summary>
    [Serializable]
    public class WeaponDataObject
    {
        public string Name;

        public int Price;

        public bool IsPicked;

        public float EnergyCost;
    }
}

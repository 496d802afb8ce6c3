using System;

namespace Assets.BelnoFen.Scripts.DataObjects
{
    /// <summary>
    /// A food's shop price and the health it restores.
    /// </summary>
    [Serializable]
    public class FoodDataObject
    {
        public int Price;

        public float Satiety;
    }
}

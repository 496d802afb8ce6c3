using System;

namespace Assets.BelnoFen.Scripts.DataObjects
{
    /// <summary>
    /// A mount egg's shop price.
    /// </summary>
    [Serializable]
    public class EggDataObject
    {
        public int Price;
    }
}

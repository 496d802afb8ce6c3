using Assets.BelnoFen.Scripts.DataObjects;
using UnityEngine;

namespace Assets.BelnoFen.Scripts.Interfaces
{
    public interface IEggModel
    {
        EggDataObject GetDataObject();

        /// <summary>
        /// The mount (with its MountModel) that hatches from the egg.
        /// </summary>
        GameObject GetMountPrefab();
    }
}

using Assets.BelnoFen.Scripts.DataObjects;
using Assets.BelnoFen.Scripts.DataObjects.CharacterObjects;
using UnityEngine;

namespace Assets.BelnoFen.Scripts.Interfaces
{
    /// <summary>
    /// A player weapon: its data and icon, and the attack it makes for its owner.
    /// </summary>
    public abstract class BaseWeaponModel : MonoBehaviour
    {
        public WeaponDataObject AbstractWeaponDataObject;

        public Sprite AbstractWeaponDataObjectIcon;

        private Transform cachedTransform;

        public Transform CachedTransform
        {
            get { return cachedTransform ?? (cachedTransform = transform); }
        }

        /// <summary>
        /// Attacks for the owner; false when the attack cannot be made.
        /// </summary>
        public abstract bool Fire(CharacterPlayer owner, GameObject ownerObject, Transform weaponTransform, bool isFacingRight);
    }
}

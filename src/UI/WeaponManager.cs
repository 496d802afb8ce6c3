using System.Linq;
using Assets.BelnoFen.GameEngine.Common.Unity.MonoBehaviours;
using Assets.BelnoFen.Scripts.Interfaces;
using Assets.BelnoFen.Scripts.Models.Player.Mounts;
using UnityEngine;

namespace Assets.BelnoFen.Scripts.UI
{
    /// <summary>
    /// The player's current weapon: the default one first, then the last one collected or the
    /// ridden mount's.
    /// </summary>
    public class WeaponManager : SceneSingleton<WeaponManager>
    {
        private BaseWeaponModel currentPlayerWeapon;

        public BaseWeaponModel CurrentPlayerWeapon
        {
            get { return currentPlayerWeapon; }
        }

        /// <summary>
        /// Every player weapon prefab (Resources "Prefabs/Weapons").
        /// </summary>
        public static BaseWeaponModel[] GetAllPlayerWeapons()
        {
            return Resources.LoadAll<GameObject>("Prefabs/Weapons")
                .Select(prefab => prefab.GetComponent<BaseWeaponModel>())
                .Where(weapon => weapon != null)
                .ToArray();
        }

        /// <summary>
        /// Makes the weapon current. A weapon picked up from the scene is marked picked and its
        /// scene object is hidden.
        /// </summary>
        public void CollectWeapon(BaseWeaponModel weapon, bool pickedFromScene)
        {
            currentPlayerWeapon = weapon;

            if (pickedFromScene)
            {
                weapon.AbstractWeaponDataObject.IsPicked = true;
                weapon.gameObject.SetActive(false);
            }

            Global.Logger.Write("Current weapon: " + weapon.AbstractWeaponDataObject.Name);
        }

        public void Init(BaseWeaponModel defaultWeapon)
        {
            currentPlayerWeapon = defaultWeapon;
        }

        /// <summary>
        /// The ridden mount's own weapon becomes current, if it has one.
        /// </summary>
        public void SetMountWeapon()
        {
            MountModel mount = GameSessionModel.MountModel;

            if (mount != null && mount.Weapon != null)
            {
                currentPlayerWeapon = mount.Weapon;
            }
        }
    }
}

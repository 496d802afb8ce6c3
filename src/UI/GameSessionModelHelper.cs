using System.Linq;
using Assets.BelnoFen.GameEngine.Common.Unity.MonoBehaviours;
using Assets.BelnoFen.Scripts.Interfaces;
using Assets.BelnoFen.Scripts.Models.Player.Mounts;
using UnityEngine;

namespace Assets.BelnoFen.Scripts.UI
{
    /// <summary>
    /// Puts what the player carries into the session's spawn data, as prefabs that outlive the
    /// scene, for the player spawn of the next scene.
    /// </summary>
    public static class GameSessionModelHelper
    {
        /// <summary>
        /// The weapon prefab of the current weapon's name; null when there is no current weapon or
        /// no prefab of that name (e.g. a mount's own weapon).
        /// </summary>
        public static void SaveCurrentWeaponToGameSessionSpawnData()
        {
            GameSessionModel.SpawnWeapon = null;

            var weaponManager = SceneSingleton<WeaponManager>.Instance;
            if (weaponManager == null || weaponManager.CurrentPlayerWeapon == null)
            {
                return;
            }

            var weaponName = weaponManager.CurrentPlayerWeapon.AbstractWeaponDataObject.Name;
            GameSessionModel.SpawnWeapon = WeaponManager.GetAllPlayerWeapons()
                .FirstOrDefault(w => w.AbstractWeaponDataObject.Name == weaponName);
        }

        /// <summary>
        /// The mount prefab (hatched by one of the eggs) of the ridden mount's name; null when not
        /// riding.
        /// </summary>
        public static void SaveCurrentMountToGameSessionSpawnData()
        {
            GameSessionModel.SpawnMount = null;

            var mountModel = GameSessionModel.MountModel;
            if (mountModel == null)
            {
                return;
            }

            var mountName = mountModel.DataObject.Name;
            var mountPrefab = Resources.LoadAll<GameObject>("Prefabs/Eggs")
                .Select(egg => egg.GetComponent<IEggModel>().GetMountPrefab().GetComponent<MountModel>())
                .FirstOrDefault(mount => mount != null && mount.DataObject.Name == mountName);

            if (mountPrefab != null)
            {
                GameSessionModel.SpawnMount = mountPrefab.gameObject;
            }
        }
    }
}

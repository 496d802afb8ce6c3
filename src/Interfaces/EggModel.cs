/*
 * Once a Player-tagged collider with a PlayerModel enters the trigger, Hatch runs a single time.
 * It adds one to the mount's found count in the save and creates the mount at the toucher's
 * position, parent, layer and sorting layer. It then hides the rider, drops any earlier mount,
 * points the camera at the new mount, switches to the mount weapon and removes the egg.
 */
using Assets.BelnoFen.GameEngine.Common.Unity.MonoBehaviours;
using Assets.BelnoFen.Scripts.Controllers.Movements;
using Assets.BelnoFen.Scripts.DataObjects;
using Assets.BelnoFen.Scripts.Models.Player;
using Assets.BelnoFen.Scripts.Models.Player.Mounts;
using Assets.BelnoFen.Scripts.UI;
using UnityEngine;

namespace Assets.BelnoFen.Scripts.Interfaces
{
    /// <summary>
    /// A mount's egg: the player who touches it hatches the mount and rides it, as PlayerSpawn
    /// does with a carried-over mount. The mount counts as found in the save.
    /// </summary>
    public class EggModel : MonoBehaviour, IEggModel
    {
        public EggDataObject DataObject;

        public GameObject MountPrefab;

        private bool isHatched;

        public EggDataObject GetDataObject()
        {
            return DataObject;
        }

        public GameObject GetMountPrefab()
        {
            return MountPrefab;
        }

        private void Hatch(PlayerModel toucher)
        {
            string mountName = MountPrefab.GetComponent<MountModel>().DataObject.Name;
            int count;
            // TryGetValue leaves count at 0 when the mount is not in the save yet, so a first
            // hatch stores 1 and a second stores 2.
            SaveGameDataContainer.Mounts.TryGetValue(mountName, out count);
            SaveGameDataContainer.Mounts[mountName] = count + 1;

            PlayerModel rider = GameSessionModel.PlayerModel ?? toucher;
            // Read before Instantiate, because creating the mount overwrites the session's mount,
            // and this older one would otherwise be lost and never destroyed.
            MountModel oldMount = GameSessionModel.MountModel;

            // The mount's OnEnable makes it the session's mount as it is created.
            GameObject mount = Instantiate(MountPrefab, toucher.transform.position, Quaternion.identity);
            mount.transform.SetParent(toucher.transform.parent);
            mount.layer = toucher.gameObject.layer;

            Renderer mountRenderer = mount.GetComponent<Renderer>();
            Renderer toucherRenderer = toucher.GetComponent<Renderer>();

            // The sorting layer is copied only when both objects have a renderer; otherwise the
            // mount keeps its prefab's layer.
            if (mountRenderer != null && toucherRenderer != null)
            {
                mountRenderer.sortingLayerName = toucherRenderer.sortingLayerName;
            }

            // The rider is deactivated, not destroyed, so it can stay the session's player while
            // the mount is on screen.
            rider.gameObject.SetActive(false);

            // A mount already ridden is replaced by the new one.
            if (oldMount != null)
            {
                Destroy(oldMount.gameObject);
            }

            UnityEngine.Camera mainCamera = UnityEngine.Camera.main;
            // With no main camera, or no movement controller on it, the camera keeps its current
            // target.
            CameraMovementController cameraMovement = mainCamera == null ? null : mainCamera.GetComponent<CameraMovementController>();

            if (cameraMovement != null)
            {
                cameraMovement.Target = mount.transform;
            }

            rider.IsRidingMount = true;
            SceneSingleton<WeaponManager>.Instance.SetMountWeapon();

            Global.Logger.Write("Mount hatched: " + mountName);

            Destroy(gameObject);
        }

        private void OnTriggerEnter2D(Collider2D collider2D)
        {
            if (isHatched || collider2D.tag != "Player")
            {
                return;
            }

            PlayerModel toucher = collider2D.gameObject.GetComponent<PlayerModel>();

            if (toucher == null)
            {
                return;
            }

            // Set before Hatch because Destroy is deferred, so a second contact in the same frame
            // cannot hatch a second mount.
            isHatched = true;
            Hatch(toucher);
        }
    }
}

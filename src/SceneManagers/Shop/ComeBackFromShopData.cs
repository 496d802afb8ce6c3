/*
 * Snapshot used to return from the shop. The constructor records the active scene name, the data
 * object and a position of the mount (or the player if no mount is registered), plus the parallax
 * camera position. SaveGoFromShop, called when leaving the shop, refreshes the data object and
 * leaves the saved positions alone. Both paths also write the current weapon and mount into the
 * session spawn data.
 */
namespace Assets.BelnoFen.Scripts.SceneManagers.Shop
{
    using Assets.BelnoFen.GameEngine.Common.Unity.MonoBehaviours;
    using Assets.BelnoFen.Scripts.Camera;
    using Assets.BelnoFen.Scripts.DataObjects.CharacterObjects;
    using Assets.BelnoFen.Scripts.UI;

    using UnityEngine;

    public class ComeBackFromShopData
    {
        public ComeBackFromShopData()
        {
            this.SaveGoToShop();
        }

        public CharacterPlayer DataObjectToRestore { get; private set; }

        public string LevelSceneName { get; private set; }

        public Vector3 Position { get; private set; }

        public Vector3 ParallaxCameraPosition { get; private set; }

        public void SaveGoFromShop()
        {
            this.SaveData(false);
        }

        private void SaveData(bool savePosition)
        {
            // The mount is preferred. One of the two models must be registered, or the next line
            // fails.
            var model = GameSessionModel.MountModel ?? GameSessionModel.PlayerModel;

            this.DataObjectToRestore = model.DataObject;

            if (savePosition)
            {
                // One unit above the model: (10, 2, 0) is saved as (10, 3, 0).
                this.Position = model.transform.position + Vector3.up;

                GameObject parallaxCameraObject = SceneSingleton<ParallaxCameraController>.Instance.ParallaxCamera.gameObject;

                if (parallaxCameraObject != null)
                {
                    this.ParallaxCameraPosition = parallaxCameraObject.transform.position;
                }
            }

            // player's current weapon
            GameSessionModelHelper.SaveCurrentWeaponToGameSessionSpawnData();
            GameSessionModelHelper.SaveCurrentMountToGameSessionSpawnData();
        }

        private void SaveGoToShop()
        {
            // The active scene at construction, which is later reloaded by ShopExitScript.
            this.LevelSceneName = Application.loadedLevelName;
            this.SaveData(true);
        }
    }
}

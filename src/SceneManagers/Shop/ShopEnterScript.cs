/*
 * Level door that stores a return snapshot and loads the "Shop" scene when Up is pressed. Awake
 * picks the sprite: with no snapshot the door is open and usable; with a snapshot (on coming back
 * from the shop) it is shown closed and this component is removed.
 */
namespace Assets.BelnoFen.Scripts.SceneManagers.Shop
{
    using Assets.BelnoFen.GameEngine.Common.Logging;
    using Assets.BelnoFen.Scripts.Enums;
    using Assets.BelnoFen.Scripts.Models.Player;
    using Assets.BelnoFen.Scripts.UI;

    using UnityEngine;

    public class ShopEnterScript : BaseShopEnterLeaveScript
    {
        public Sprite SpriteDoorClosed;

        public Sprite SpriteDoorOpened;

        protected override void InvokeAction()
        {
            // The snapshot is taken before the scene load, while the level's player is still
            // present.
            GameSessionModel.ComeBackFromShopData = new ComeBackFromShopData();
            SceneManager.LoadScene("Shop");
        }

        private void Awake()
        {
            var sr = this.GetComponent<SpriteRenderer>();
            if (GameSessionModel.ComeBackFromShopData == null)
            {
                sr.sprite = this.SpriteDoorOpened;
                Global.Logger.Write("Level shop door opened", LogSeverity.Info);
            }
            else
            {
                sr.sprite = this.SpriteDoorClosed;
                Global.Logger.Write("Level shop door closed", LogSeverity.Info);
                Destroy(this);
            }
        }
    }
}

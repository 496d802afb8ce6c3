/*
 * Shop door that refreshes the saved snapshot and reloads the level scene it names.
 */
namespace Assets.BelnoFen.Scripts.SceneManagers.Shop
{
    using System;

    using Assets.BelnoFen.Scripts.UI;

    public class ShopExitScript : BaseShopEnterLeaveScript
    {
        protected override void InvokeAction()
        {
            // Requires the snapshot created by ShopEnterScript; without it there is no scene to
            // return to.
            if (GameSessionModel.ComeBackFromShopData == null)
            {
                throw new Exception("No data saved to come back from shop!");
            }

            GameSessionModel.ComeBackFromShopData.SaveGoFromShop();
            SceneManager.LoadScene(GameSessionModel.ComeBackFromShopData.LevelSceneName);
        }
    }
}


/*
 * In-game menu whose escape and menu keys both close it; returning to the main menu saves first,
 * then loads MainMenu.
 */
namespace Assets.BelnoFen.Scripts.UI.Controls
{
    public class WorldMapMenu : BaseInGameMenu
    {
        public void OnReturnToMainMenu()
        {
            SaveGameUtility.Save();
            SceneManager.LoadScene("MainMenu");
        }

        protected override void OnEscape()
        {
            this.CloseMenu();
        }

        public override void OnMenuKey()
        {
            this.CloseMenu();
        }
    }
}

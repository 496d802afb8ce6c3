using Assets.BelnoFen.GameEngine.Common.Unity.MonoBehaviours;
using Assets.BelnoFen.Scripts.DataObjects;
using UnityEngine.UI;

namespace Assets.BelnoFen.Scripts.UI
{
    /// <summary>
    /// The level's GUI: shows the saved gems plus those picked up in the level.
    /// </summary>
    public class PlayerGUIController : SceneSingleton<PlayerGUIController>
    {
        public Text GemsText;

        public void UpdateGemsCounter()
        {
            if (GemsText == null)
            {
                return;
            }

            GemsText.text = (SaveGameDataContainer.Gems + GameSessionModel.TempGems).ToString();
        }

        private void Update()
        {
            UpdateGemsCounter();
        }
    }
}

/*
 * On enable, shows the saved speedrun record formatted, or "N/A" when the stored record is zero
 * milliseconds.
 */
using Assets.BelnoFen.Scripts.DataObjects;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.BelnoFen.Scripts.Speedrun
{
    public class SpeedrunRecord : MonoBehaviour
    {
        public Text recordField;
        private void OnEnable()
        {
            if (SaveGameDataContainer.SpeedRunRecord.TotalMilliseconds != 0)
                this.recordField.text = SpeedrunSession.FormatTime(SaveGameDataContainer.SpeedRunRecord);
            else
                this.recordField.text = "N/A";
        }
    }
}

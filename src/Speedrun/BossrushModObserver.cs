/*
 * When enabled, shows the record field and icon holder and hides the lock message only if bossrush
 * is marked allowed with the value 1; any other value leaves the locked view.
 */
using Assets.BelnoFen.Scripts.DataObjects;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.BelnoFen.Scripts.Speedrun
{
    public class BossrushModObserver : MonoBehaviour
    {
        public GameObject RecordField;

        public GameObject IconHolder;

        public Text LockMessage;

        private void OnEnable()
        {
            this.RecordField.SetActive(false);
            this.IconHolder.SetActive(false);
            this.LockMessage.enabled = true;
            if (SaveGameDataContainer.BossrushAllowed == 1)
            {
                this.RecordField.SetActive(true);
                this.IconHolder.SetActive(true);
                this.LockMessage.enabled = false;
            }
        }
    }
}

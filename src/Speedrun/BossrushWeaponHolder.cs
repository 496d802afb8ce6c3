/*
 * Drives one weapon button on the bossrush selection screen. Enabling resets it to a locked,
 * disabled state, then unlocks it when bossrush is allowed and either no weapon is required or a
 * record exists under the weapon's name. Each frame it shows the selector and record time while it
 * holds focus. While bossrush is not allowed it writes the record field and pushes focus to the
 * return button instead.
 */
using Assets.BelnoFen.GameEngine.Common.Unity.MonoBehaviours;
using Assets.BelnoFen.Scripts.DataObjects;
using Assets.BelnoFen.Scripts.Interfaces;
using Assets.BelnoFen.Scripts.UI;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.BelnoFen.Scripts.Speedrun
{
    public class BossrushWeaponHolder : MonoBehaviour
    {

        public BaseWeaponModel RequirementWeapon;

        public Image Icon;

        public Image Selector;

        public Sprite UnlockedIcon, LockedIcon;

        public Text RecordField;

        public GameObject ReturnButton;

        private string weaponName;

        private void OnEnable()
        {
            var button = this.GetComponent<Button>();

            this.Icon.sprite = this.LockedIcon;
            this.Selector.enabled = false;
            button.interactable = false;
            button.enabled = false;
            // The name keys the unlock lookup below; a holder without a required weapon uses
            // "Stone" and unlocks whenever bossrush is allowed.
            this.weaponName = this.RequirementWeapon ? this.RequirementWeapon.AbstractWeaponDataObject.Name : "Stone";

            if (SaveGameDataContainer.BossrushAllowed == 0)
            {
                this.Selector.enabled = false;
                return;
            }

            if (!this.RequirementWeapon || SaveGameDataContainer.BossrushRecords.ContainsKey(this.weaponName))
            {
                button.enabled = true;
                button.interactable = true;
                this.Icon.sprite = this.UnlockedIcon;
            }
        }
        private void Update()
        {
            if (SaveGameDataContainer.BossrushAllowed == 0)
            {
                if (this.ReturnButton != null)
                {
                    this.SetRecordFieldTime();
                    FocusManager.Focus(this.ReturnButton.gameObject);
                }
                return;
            }
            if (SceneSingleton<FocusManager>.Instance.SelectedObject == this.gameObject)
            {
                this.Selector.enabled = true;
                this.SetRecordFieldTime();
            }
            else
            {
                this.Selector.enabled = false;
            }
        }

        private string GetRecordTimeForWeapon()
        {
            TimeSpan timeSpan;
            // Records are read under this object's name, not weaponName; a missing key leaves the
            // default zero span, which shows "N/A", as does a disallowed bossrush.
            SaveGameDataContainer.BossrushRecords.TryGetValue(this.gameObject.name, out timeSpan);
            return timeSpan.CompareTo(TimeSpan.Zero) != 0 && SaveGameDataContainer.BossrushAllowed != 0 ? SpeedrunSession.FormatTime(timeSpan) : "N/A";
        }

        private void SetRecordFieldTime()
        {
            this.RecordField.text = this.GetRecordTimeForWeapon();
        }

    }
}

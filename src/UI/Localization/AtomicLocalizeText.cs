using Assets.BelnoFen.Scripts.Enums;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.BelnoFen.Scripts.UI.Localization
{
    /// <summary>
    /// Sets the Text of its object to the localized string of Key on Start. A disabled component
    /// leaves the text alone, so a custom label set in its place stays.
    /// </summary>
    [RequireComponent(typeof(Text))]
    public class AtomicLocalizeText : MonoBehaviour
    {
        public UILocalizationKeys Key;

        private void Start()
        {
            if (!this.enabled)
            {
                return;
            }

            this.GetComponent<Text>().text = Localizer.Get(this.Key);
        }
    }
}

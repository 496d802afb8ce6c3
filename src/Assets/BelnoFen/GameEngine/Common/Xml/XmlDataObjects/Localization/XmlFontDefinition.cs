using Assets.BelnoFen.Scripts.UI.Controls;
using UnityEngine;

namespace Assets.BelnoFen.GameEngine.Common.Xml.XmlDataObjects.Localization
{
    /// <summary>
    /// One font of a language, as the localization data names it: the font asset, the font style
    /// slot it fills and its style.
    /// </summary>
    public class XmlFontDefinition
    {
        public string FontName { get; set; }

        public AtomicFontStyleId StyleId { get; set; }

        public FontStyle FontStyle { get; set; }
    }
}

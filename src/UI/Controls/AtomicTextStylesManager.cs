/*
 * Scene-wide registry of font and text style sets, filled in the inspector or from localization
 * font definitions. RebuildDictionaries indexes both arrays by id whenever the component is
 * enabled and after fonts are replaced. The static GetFontSet and GetStyleSet look entries up
 * through the singleton Instance.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Assets.BelnoFen.GameEngine.Common.Logging;
using Assets.BelnoFen.GameEngine.Common.Unity.MonoBehaviours;
using Assets.BelnoFen.GameEngine.Common.Xml.XmlDataObjects.Localization;
using UnityEngine;

namespace Assets.BelnoFen.Scripts.UI.Controls
{
    [ExecuteInEditMode]
    public class AtomicTextStylesManager : SceneSingleton<AtomicTextStylesManager>
    {
        /// <summary>
        /// Font styles
        /// </summary>
        public AtomicFontStyleSet[] FontStyles;

        /// <summary>
        /// Text color styles
        /// </summary>
        public AtomicTextStyleSet[] Styles;

        private Dictionary<AtomicFontStyleId, AtomicFontStyleSet> fontsDictionary;

        private Dictionary<AtomicTextStyleId, AtomicTextStyleSet> stylesDictionary;

        public static bool GetFontForXmlDefinition(
            XmlFontDefinition xmlFont,
            out Font font)
        {
            // Loads Fonts/ plus FontName from Resources; a missing font logs a warning and returns
            // false with font null.
            font = Resources.Load<Font>("Fonts/" + xmlFont.FontName);
            if (font == null)
            {
                Global.Logger.Write("Font not found: " + xmlFont.FontName, LogSeverity.Warning);
                return false;
            }

            return true;
        }

        public static AtomicFontStyleSet GetFontSet(AtomicFontStyleId fontStyleId)
        {
            // A missing id throws KeyNotFoundException; there is no fallback set.
            return Instance
                .fontsDictionary[fontStyleId];
        }

        public static AtomicTextStyleSet GetStyleSet(AtomicTextStyleId styleId)
        {
            return Instance
                .stylesDictionary[styleId];
        }

        public void SetupFontsFromLocalization(XmlFontDefinition[] xmlFontDefinitions)
        {
            // Entry i of FontStyles is replaced by definition i, so FontStyles must be at least as
            // long as the array. A font that fails to load leaves the old entry at that index.
            for (var i = 0; i < xmlFontDefinitions.Length; i++)
            {
                var xmlFont = xmlFontDefinitions[i];
                if (!GetFontForXmlDefinition(xmlFont, out var font))
                {
                    continue;
                }

                this.FontStyles[i] = new AtomicFontStyleSet
                {
                    FontStyleId = xmlFont.StyleId,
                    Font = font,
                    FontStyle = xmlFont.FontStyle,
                };
            }

            // Without this rebuild the lookups would keep returning the old font sets.
            this.RebuildDictionaries();
        }

        protected override void OnEnable()
        {
            base.OnEnable();

            this.RebuildDictionaries();
        }

        [Conditional("UNITY_EDITOR")]
        private static void ValidateInstance()
        {
            if (Instance != null)
            {
                return;
            }

            throw new System.Exception("AtomicTextStylesManager don't have instance");
        }

        /// <summary>
        /// Updates the dictionaries
        /// </summary>
        private void RebuildDictionaries()
        {
            // Null arrays become empty ones, so ToDictionary gets a source and yields empty
            // dictionaries.
            if (this.Styles == null)
            {
                this.Styles = new AtomicTextStyleSet[0];
            }

            if (this.FontStyles == null)
            {
                this.FontStyles = new AtomicFontStyleSet[0];
            }

            // Two entries with the same id make ToDictionary throw ArgumentException.
            this.stylesDictionary = this.Styles.ToDictionary(s => s.StyleId);
            this.fontsDictionary = this.FontStyles.ToDictionary(s => s.FontStyleId);
        }
    }
}

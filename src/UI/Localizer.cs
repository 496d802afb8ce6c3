using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Assets.BelnoFen.GameEngine.Common.Logging;
using Assets.BelnoFen.GameEngine.Common.Unity.MonoBehaviours;
using Assets.BelnoFen.GameEngine.Common.Xml.XmlDataObjects.Localization;
using Assets.BelnoFen.Scripts.Enums;
using Assets.BelnoFen.Scripts.UI.Controls;
using Assets.BelnoFen.Scripts.Xml;
using UnityEngine;

namespace Assets.BelnoFen.Scripts.UI
{
    /// <summary>
    /// The interface strings and fonts of the language, read once from Data/Localization.xml. The
    /// fonts go to the text styles manager of the scene as soon as one exists.
    /// </summary>
    public static class Localizer
    {
        private static Dictionary<UILocalizationKeys, string> strings;

        private static XmlFontDefinition[] fontDefinitions;

        private static AtomicTextStylesManager fontsAppliedTo;

        /// <summary>
        /// A key with no string in the data is logged and shown as its name.
        /// </summary>
        public static string Get(UILocalizationKeys key)
        {
            EnsureLoaded();
            ApplyFonts();

            string text;
            if (strings.TryGetValue(key, out text))
            {
                return text;
            }

            Global.Logger.Write("No localized string for " + key, LogSeverity.Warning);
            return key.ToString();
        }

        private static void EnsureLoaded()
        {
            if (strings != null)
            {
                return;
            }

            var root = XDocument.Load(XmlDataProvider.GetDataFilePath("Localization.xml")).Root;

            fontDefinitions = root.Element("Fonts").Elements("Font")
                .Select(font => new XmlFontDefinition
                {
                    FontName = (string)font.Attribute("Name"),
                    StyleId = (AtomicFontStyleId)Enum.Parse(typeof(AtomicFontStyleId), (string)font.Attribute("StyleId")),
                    FontStyle = (FontStyle)Enum.Parse(typeof(FontStyle), (string)font.Attribute("Style")),
                })
                .ToArray();

            strings = root.Element("Strings").Elements("String")
                .ToDictionary(
                    s => (UILocalizationKeys)Enum.Parse(typeof(UILocalizationKeys), (string)s.Attribute("Key")),
                    s => s.Value);

            Global.Logger.Write("Localization loaded: " + (string)root.Attribute("Language"));
        }

        /// <summary>
        /// Each styles manager gets the fonts once; a manager of a later scene gets them again.
        /// </summary>
        private static void ApplyFonts()
        {
            var manager = SceneSingleton<AtomicTextStylesManager>.Instance;
            if (manager == null || ReferenceEquals(manager, fontsAppliedTo))
            {
                return;
            }

            manager.SetupFontsFromLocalization(fontDefinitions);
            fontsAppliedTo = manager;
        }
    }
}

using System;
using Assets.BelnoFen.GameEngine.Common.Xml;
using UnityEngine;

namespace Assets.BelnoFen.Scripts.UI.Controls
{
    /// <summary>
    /// One visual variant of a text style; the font is resolved by id through the manager.
    /// </summary>
    [Serializable]
    public struct AtomicTextStyle
    {
        /// <summary>
        /// Font style id
        /// </summary>
        public AtomicFontStyleId FontStyleId;

        /// <summary>
        /// Shadow color
        /// </summary>
        public Color ShadowColor;

        /// <summary>
        /// Text color
        /// </summary>
        public Color TextColor;

        public AtomicFontStyleSet GetFont()
        {
            // Throws if no font set is registered under FontStyleId.
            return AtomicTextStylesManager.GetFontSet(this.FontStyleId);
        }
    }
}

using System;
using UnityEngine;

namespace Assets.BelnoFen.Scripts.UI.Controls
{
    /// <summary>
    /// The font and font style of a font slot.
    /// </summary>
    [Serializable]
    public struct AtomicFontStyleSet
    {
        public AtomicFontStyleId FontStyleId;

        public Font Font;

        public FontStyle FontStyle;
    }
}

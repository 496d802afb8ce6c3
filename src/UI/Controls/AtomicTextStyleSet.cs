using System;

namespace Assets.BelnoFen.Scripts.UI.Controls
{
    /// <summary>
    /// A pair of styles chosen by selection state, plus a font size shared by both; StyleId is the
    /// lookup key in the manager.
    /// </summary>
    [Serializable]
    public struct AtomicTextStyleSet
    {
        /// <summary>
        /// Style for selected values
        /// </summary>
        public AtomicTextStyle ActiveStyle;

        /// <summary>
        /// Font size
        /// </summary>
        public int FontSize;

        /// <summary>
        /// Style for deselected values
        /// </summary>
        public AtomicTextStyle InactiveStyle;

        /// <summary>
        /// Text style id
        /// </summary>
        public AtomicTextStyleId StyleId;

        /// <summary>
        /// True returns ActiveStyle, false returns InactiveStyle.
        /// </summary>
        public AtomicTextStyle GetCurrentStyle(bool isSelected)
        {
            return isSelected
                       ? this.ActiveStyle
                       : this.InactiveStyle;
        }
    }
}

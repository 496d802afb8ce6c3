namespace Assets.BelnoFen.Scripts.UI.Controls
{
    /// <summary>
    /// A control whose look follows the focus; FocusManager sets IsFocused.
    /// </summary>
    public interface IAtomicFocusableControl
    {
        bool IsFocused { get; set; }
    }
}

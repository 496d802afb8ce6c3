namespace Assets.BelnoFen.Scripts.UI.Controls
{
    /// <summary>
    /// Text styles of the styles manager.
    /// </summary>
    public enum AtomicTextStyleId
    {
        Default,
        Title,
        Button,
        Record,
    }
}

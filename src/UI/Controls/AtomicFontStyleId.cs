namespace Assets.BelnoFen.Scripts.UI.Controls
{
    /// <summary>
    /// Font slots of the styles manager; the language's font definitions fill them.
    /// </summary>
    public enum AtomicFontStyleId
    {
        Main,
        Title,
    }
}

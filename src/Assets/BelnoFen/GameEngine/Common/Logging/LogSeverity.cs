namespace Assets.BelnoFen.GameEngine.Common.Logging
{
    /// <summary>
    /// How much a log line matters.
    /// </summary>
    public enum LogSeverity
    {
        Info,
        Warning,
        Important,
    }
}

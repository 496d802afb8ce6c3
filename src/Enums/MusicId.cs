namespace Assets.BelnoFen.Scripts.Enums
{
    /// <summary>
    /// Music tracks; None stops the music.
    /// </summary>
    public enum MusicId
    {
        None,
        MainMenu,
        Level,
        Boss,
        Store,
        Defeat,
    }
}

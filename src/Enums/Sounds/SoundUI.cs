namespace Assets.BelnoFen.Scripts.Enums.Sounds
{
    /// <summary>
    /// Sounds of the menus; each name is its clip's name.
    /// </summary>
    public enum SoundUI
    {
        MenuItemFocused,
    }
}

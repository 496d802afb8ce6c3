namespace Assets.BelnoFen.Scripts.Enums
{
    /// <summary>
    /// Keys of the interface strings in the localization data.
    /// </summary>
    public enum UILocalizationKeys
    {
        Button_Yes,
        Button_No,
        StartGameMenu_DialogSaveCorrupted_Text,
    }
}

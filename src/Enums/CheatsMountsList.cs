namespace Assets.BelnoFen.Scripts.Enums
{
    /// <summary>
    /// Indexes into CheatCodes.EggsObjects, by egg colour.
    /// </summary>
    public enum CheatsMountsList
    {
        Red,
        Yellow,
        Green,
        Purple,
        Blue,
        Mech,
    }
}

namespace Assets.BelnoFen.Scripts.Enums
{
    /// <summary>
    /// Indexes into CheatCodes.Weapons.
    /// </summary>
    public enum CheatsWeaponsList
    {
        Rock,
        Axe,
        Arrows,
        Boomerang,
    }
}

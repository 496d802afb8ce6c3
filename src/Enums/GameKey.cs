namespace Assets.BelnoFen.Scripts.Enums
{
    /// <summary>
    /// The game's buttons; GameInput binds each to a keyboard key.
    /// </summary>
    public enum GameKey
    {
        Up,
        Down,
        Left,
        Right,
        Jump_C,
        Attack_B,
        Ability_A,
        Start,
        Screenshot,
    }
}

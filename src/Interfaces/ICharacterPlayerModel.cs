namespace Assets.BelnoFen.Scripts.Interfaces
{
    /// <summary>
    /// A character the player controls.
    /// </summary>
    public interface ICharacterPlayerModel
    {
        /// <summary>
        /// Called by food that the character picks up.
        /// </summary>
        void EatFood(float satietyValue);
    }
}

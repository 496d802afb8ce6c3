namespace Assets.BelnoFen.Scripts.Enums.Sounds
{
    /// <summary>
    /// Sounds of actions and pickups; each name is its clip's name.
    /// </summary>
    public enum SoundAction
    {
        a_action_failed,
        a_buy_item,
        a_cheat_failed,
        a_generic_hit_01,
        a_generic_jump_01,
        a_rocket_explode_01,
        a_swim,
        d_food_pickup_01,
        d_gem_pickup_01,
        d_gem_pickup_03,
        d_generic_pickup_01,
    }
}

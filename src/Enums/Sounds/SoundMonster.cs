namespace Assets.BelnoFen.Scripts.Enums.Sounds
{
    /// <summary>
    /// Sounds of the bosses; each name is its clip's name.
    /// </summary>
    public enum SoundMonster
    {
        dino_boss_fireball,
        dino_boss_smoke,
        dino_boss_swim,
        dino_boss_tongue,
        final_boss_shoot,
        polyp_shoot,
    }
}

namespace Assets.BelnoFen.GameEngine.Common.Utils
{
    /// <summary>
    /// Random integers from the engine's generator, so a seeded run repeats. The upper bound is
    /// exclusive.
    /// </summary>
    public static class Random
    {
        public static int Next(int minInclusive, int maxExclusive)
        {
            return Range(minInclusive, maxExclusive);
        }

        public static int Range(int minInclusive, int maxExclusive)
        {
            return UnityEngine.Random.Range(minInclusive, maxExclusive);
        }
    }
}

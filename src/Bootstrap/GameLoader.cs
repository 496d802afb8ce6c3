namespace Assets.BelnoFen.Scripts.Bootstrap
{
    using Assets.BelnoFen.GameEngine.Common.Unity.Bootstrapper;

    /// <summary>
    /// The bootstrap loader that every scene carries.
    /// </summary>
    public class GameLoader : BaseLoader
    {
    }
}

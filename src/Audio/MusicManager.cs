using Assets.BelnoFen.GameEngine.Common.Unity.Audio;

namespace Assets.BelnoFen.Scripts.Audio
{
    /// <summary>
    /// The game's music manager: a global object, kept across scene loads, that plays the level
    /// and event tracks.
    /// </summary>
    public class DinocideMusicManager : BaseMusicManager<DinocideMusicManager>
    {
    }
}

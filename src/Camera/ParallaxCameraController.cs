using Assets.BelnoFen.GameEngine.Common.Unity.MonoBehaviours;

namespace Assets.BelnoFen.Scripts.Camera
{
    /// <summary>
    /// The level's background camera, whose position a shop visit records.
    /// </summary>
    public class ParallaxCameraController : SceneSingleton<ParallaxCameraController>
    {
        public UnityEngine.Camera ParallaxCamera;
    }
}

/*
 * A brief on-screen notice: Show spawns the notice prefab that ControlsPrefabs holds, and each
 * copy of this component destroys its own game object 1.5 seconds after Start.
 */
namespace Assets.BelnoFen.Scripts.Helpers
{
    using Assets.BelnoFen.GameEngine.Common.Unity.MonoBehaviours;
    using Assets.BelnoFen.Scripts.UI;
    using UnityEngine;

    public class ScreenshotCapturedMessage : SceneSingleton<ScreenshotCapturedMessage>
    {
        public static void Show()
        {
            Object.Instantiate(
                SceneSingleton<ControlsPrefabs>.Instance.ScreenshotCapturedMessagePrefab);
        }
        
        private void Start()
        {
            Destroy(this.gameObject, 1.5F);
        }
    }
}

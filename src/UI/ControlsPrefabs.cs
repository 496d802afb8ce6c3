using Assets.BelnoFen.GameEngine.Common.Unity.MonoBehaviours;
using Assets.BelnoFen.Scripts.UI.Controls;
using UnityEngine;

namespace Assets.BelnoFen.Scripts.UI
{
    /// <summary>
    /// The interface prefabs that code shows, held by a global object.
    /// </summary>
    public class ControlsPrefabs : SceneSingleton<ControlsPrefabs>
    {
        public AtomicMessagebox MessageboxPrefab;

        public GameObject ScreenshotCapturedMessagePrefab;
    }
}

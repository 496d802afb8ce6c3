using UnityEngine;

namespace Assets.BelnoFen.GameEngine.Common.Unity.Threading
{
    /// <summary>
    /// Cached yield instructions, so coroutines do not allocate one per wait.
    /// </summary>
    public static class Wait
    {
        public static readonly WaitForEndOfFrame ForEndOfFrame = new WaitForEndOfFrame();
    }
}

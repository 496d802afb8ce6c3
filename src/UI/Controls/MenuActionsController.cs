using UnityEngine;

namespace Assets.BelnoFen.Scripts.UI.Controls
{
    /// <summary>
    /// Marks the root of a menu; its items find it among their parents.
    /// </summary>
    public class MenuActionsController : MonoBehaviour
    {
    }
}

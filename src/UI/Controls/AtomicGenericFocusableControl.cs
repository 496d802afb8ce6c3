/*
 * Focusable control that just stores its focus flag, with no visuals.
 */
using UnityEngine;

namespace Assets.BelnoFen.Scripts.UI.Controls
{
    public class AtomicGenericFocusableControl : MonoBehaviour, IAtomicFocusableControl
    {
        public bool IsFocused { get; set; }
    }
}

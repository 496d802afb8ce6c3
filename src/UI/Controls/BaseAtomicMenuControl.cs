/*
 * Base menu control that reports focus by comparing the FocusManager selection with its own game
 * object.
 */
using Assets.BelnoFen.GameEngine.Common.Unity.MonoBehaviours;
using UnityEngine;

namespace Assets.BelnoFen.Scripts.UI.Controls
{
    public class BaseAtomicMenuControl : MonoBehaviour
    {
        private MenuActionsController menuController;

        public bool IsFocused
        {
            get
            {
                return ReferenceEquals(SceneSingleton<FocusManager>.Instance.SelectedObject, this.gameObject);
            }
        }

        /// <summary>
        /// Caches the nearest MenuActionsController; overrides should call base.Start to keep it.
        /// </summary>
        protected virtual void Start()
        {
            this.menuController = this.gameObject.GetComponentInParent<MenuActionsController>();
        }
    }
}

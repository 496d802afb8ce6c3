using System.Collections.Generic;
using System.Linq;
using Assets.BelnoFen.GameEngine.Common.Logging;
using Assets.BelnoFen.GameEngine.Common.Unity.Audio;
using Assets.BelnoFen.GameEngine.Common.Unity.MonoBehaviours;
using Assets.BelnoFen.Scripts.Enums;
using Assets.BelnoFen.Scripts.Enums.Sounds;
using Assets.BelnoFen.Scripts.Input;
using Assets.BelnoFen.Scripts.UI.Controls;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.BelnoFen.Scripts.UI
{
    /// <summary>
    /// The focused menu item. Up and Down move the focus among the active, interactable buttons
    /// beside it (same parent, child order, no wrap); Jump_C presses it. A message box reads its
    /// own keys, so the focus inside one is left to it.
    /// </summary>
    public class FocusManager : SceneSingleton<FocusManager>
    {
        public GameObject SelectedObject { get; private set; }

        public static void Focus(Component component)
        {
            Focus(component == null ? null : component.gameObject);
        }

        /// <summary>
        /// The focusable controls of the old item and its children lose focus, those of the new one
        /// gain it.
        /// </summary>
        public static void Focus(GameObject target)
        {
            var manager = Instance;
            if (manager == null)
            {
                Global.Logger.Write("No focus manager to focus " + target, LogSeverity.Warning);
                return;
            }

            if (manager.SelectedObject == target)
            {
                return;
            }

            SetFocused(manager.SelectedObject, false);
            manager.SelectedObject = target;
            SetFocused(target, true);
        }

        private static void SetFocused(GameObject item, bool isFocused)
        {
            if (item == null)
            {
                return;
            }

            foreach (var control in item.GetComponentsInChildren<MonoBehaviour>(true).OfType<IAtomicFocusableControl>())
            {
                control.IsFocused = isFocused;
            }
        }

        private void Update()
        {
            var selected = this.SelectedObject;
            if (selected == null || selected.GetComponentInParent<AtomicMessagebox>() != null)
            {
                return;
            }

            // Directions typed with Ability_A held are cheat codes, not menu moves.
            if (!GameInput.IsGameKeyHold(GameKey.Ability_A))
            {
                if (GameInput.IsGameKeyDown(GameKey.Up))
                {
                    this.MoveFocus(selected, -1);
                    return;
                }

                if (GameInput.IsGameKeyDown(GameKey.Down))
                {
                    this.MoveFocus(selected, +1);
                    return;
                }
            }

            if (GameInput.IsGameKeyDown(GameKey.Jump_C))
            {
                var button = selected.GetComponent<Button>();
                if (button != null && button.isActiveAndEnabled && button.interactable)
                {
                    button.onClick.Invoke();
                }
            }
        }

        private void MoveFocus(GameObject selected, int step)
        {
            var parent = selected.transform.parent;
            if (parent == null)
            {
                return;
            }

            var buttons = new List<Button>();
            foreach (Transform child in parent)
            {
                var button = child.gameObject.GetComponent<Button>();
                if (button != null
                    && (child.gameObject == selected || (button.isActiveAndEnabled && button.interactable)))
                {
                    buttons.Add(button);
                }
            }

            var selectedIndex = buttons.FindIndex(button => button.gameObject == selected);
            var index = selectedIndex + step;
            if (selectedIndex < 0 || index < 0 || index >= buttons.Count)
            {
                return;
            }

            Focus(buttons[index].gameObject);
            AudioSystem.PlaySound(SoundUI.MenuItemFocused);
        }
    }
}

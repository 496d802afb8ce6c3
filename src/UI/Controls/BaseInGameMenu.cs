using Assets.BelnoFen.Scripts.Enums;
using Assets.BelnoFen.Scripts.Input;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.BelnoFen.Scripts.UI.Controls
{
    /// <summary>
    /// An in-game menu on an always-active object; its children are the menu's view, hidden while
    /// it is closed. The menu key (Start) opens it and pauses the game; while it is open the menu
    /// key calls OnMenuKey and the back key (Attack_B) calls OnEscape.
    /// </summary>
    public abstract class BaseInGameMenu : MonoBehaviour
    {
        private bool isOpen;

        public virtual void OnMenuKey()
        {
            this.CloseMenu();
        }

        public void CloseMenu()
        {
            this.isOpen = false;
            this.SetChildrenActive(false);
            PauseManager.UnpauseGame();
        }

        protected virtual void OnEscape()
        {
            this.CloseMenu();
        }

        /// <summary>
        /// Opens only while the game runs, so it does not take over another pause.
        /// </summary>
        private void OpenMenu()
        {
            this.isOpen = true;
            PauseManager.PauseGame();
            this.SetChildrenActive(true);
            FocusManager.Focus(this.GetComponentInChildren<Button>());
        }

        private void SetChildrenActive(bool isActive)
        {
            foreach (Transform child in this.transform)
            {
                child.gameObject.SetActive(isActive);
            }
        }

        private void Start()
        {
            this.SetChildrenActive(false);
        }

        private void Update()
        {
            if (!this.isOpen)
            {
                if (GameInput.IsGameKeyDown(GameKey.Start) && !PauseManager.GameIsPaused)
                {
                    this.OpenMenu();
                }

                return;
            }

            if (GameInput.IsGameKeyDown(GameKey.Start))
            {
                this.OnMenuKey();
                return;
            }

            if (GameInput.IsGameKeyDown(GameKey.Attack_B))
            {
                this.OnEscape();
            }
        }
    }
}

/*
 * Runs the assigned Action, if any, each time Unity reports a level load through OnLevelWasLoaded.
 */
using System;
using UnityEngine;

namespace Assets.BelnoFen.Scripts.UI
{
    public class ComponentExecuteActionOnLevelLoad : MonoBehaviour
    {
        public Action Action { get; set; }

        void OnLevelWasLoaded(int level)
        {
            if (this.Action != null)
            {
                this.Action();
            }
        }
    }
}

/*
 * A coroutine yield instruction that stays suspended until the animator's base layer is in the
 * named state.
 */
using UnityEngine;

namespace Assets.BelnoFen.Scripts.Helpers
{
    public class WaitForState: CustomYieldInstruction
    {
        private readonly Animator animator;

        private readonly string stateName;

        public WaitForState(Animator animator, string stateName)
        {
            this.animator = animator;
            this.stateName = stateName;
        }

        /// <summary>
        /// Unity polls this every frame, and only layer 0 is checked.
        /// </summary>
        public override bool keepWaiting => !this.animator.GetCurrentAnimatorStateInfo(0).IsName(
                                                this.stateName);
    }
}

/*
 * A coroutine yield that keeps waiting, checked each frame, until layer 0 of the given Animator is
 * in the named state.
 */
namespace Assets.BelnoFen.Scripts.Models.Enemies.Bosses.E1BOSS_LavaDragon
{
    using UnityEngine;

    public class WaitForState : CustomYieldInstruction
    {
        private readonly Animator animator;

        private readonly string stateName;

        public WaitForState(Animator animator, string stateName)
        {
            this.animator = animator;
            this.stateName = stateName;
        }

        public override bool keepWaiting => !this.animator.GetCurrentAnimatorStateInfo(0).IsName(this.stateName);
    }
}

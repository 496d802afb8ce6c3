/*
 * Lets other code set or clear named trigger parameters on the boss's inherited animator.
 */
using UnityEngine;

namespace Assets.BelnoFen.Scripts.Models.Enemies.Bosses
{
    public class BossModel : EnemyModel
    {
        public void ResetTrigger(string name)
        {
            // Clears a trigger that is still set, so it cannot fire a transition later.
            animator.ResetTrigger(name);
        }

        public void SetTrigger(string name)
        {
            animator.SetTrigger(name);
        }
    }
}

using System;

namespace Assets.BelnoFen.Scripts.DataObjects.CharacterObjects
{
    /// <summary>
    /// Stats of the player character or of a mount.
    /// </summary>
    [Serializable]
    public class CharacterPlayer
    {
        public string Name;

        public float Health;

        public float HealthMax;

        public float Energy;

        public float EnergyRecoverPerSecond;

        /// <summary>
        /// While set, damage is ignored.
        /// </summary>
        public bool Immortal;

        public bool IsDead;

        /// <summary>
        /// Lowers health unless immortal or already dead; at 0 or below health stays 0 and the
        /// character is dead.
        /// </summary>
        public void TakeDamage(float damage)
        {
            if (Immortal || IsDead)
            {
                return;
            }

            Health -= damage;

            if (Health <= 0)
            {
                Health = 0;
                IsDead = true;
            }
        }

        /// <summary>
        /// Heals a living character, up to HealthMax.
        /// </summary>
        public void RestoreHealth(float amount)
        {
            if (IsDead)
            {
                return;
            }

            Health = Math.Min(Health + amount, HealthMax);
        }
    }
}

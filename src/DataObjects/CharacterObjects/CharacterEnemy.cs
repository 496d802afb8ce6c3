using System;

namespace Assets.BelnoFen.Scripts.DataObjects.CharacterObjects
{
    /// <summary>
    /// Stats of an enemy: the contact damage it deals and its health.
    /// </summary>
    [Serializable]
    public class CharacterEnemy
    {
        public int Damage;

        public float HealthMax;

        public float Health;

        public bool IsDead;
    }
}

/*
 * Each time a Player-tagged collider that has a PlayerModel enters the trigger, this deals Damage
 * (50 unless set otherwise) and plays that player's damage effects.
 */
namespace Assets.BelnoFen.Scripts.Models.Enemies.Bosses.E4BOSS_Head
{
    using Assets.BelnoFen.Scripts.Models.Player;
    using UnityEngine;

    public class BeamRay : MonoBehaviour
    {
        public int Damage = 50;

        private void OnTriggerEnter2D(Collider2D collider2D)
        {
            if (collider2D.tag != "Player") return;
            var playerModel = collider2D.gameObject.GetComponent<PlayerModel>();
            if (playerModel != null)
            {
                playerModel.DataObject.TakeDamage(this.Damage);
                playerModel.EffectsByDamageTaken();
            }
        }
    }
}

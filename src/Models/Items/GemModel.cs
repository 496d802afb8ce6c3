using Assets.BelnoFen.Scripts.Models.Player;
using UnityEngine;

namespace Assets.BelnoFen.Scripts.Models.Items
{
    /// <summary>
    /// A gem lying in the level: the player who touches it collects its Value.
    /// </summary>
    public class GemModel : MonoBehaviour
    {
        public int Value = 1;

        private bool isCollected;

        private void OnTriggerEnter2D(Collider2D collider2D)
        {
            if (isCollected || collider2D.tag != "Player")
            {
                return;
            }

            PlayerModel player = collider2D.gameObject.GetComponent<PlayerModel>();

            if (player == null)
            {
                return;
            }

            isCollected = true;
            player.CollectGem(Value);

            Destroy(gameObject);
        }
    }
}

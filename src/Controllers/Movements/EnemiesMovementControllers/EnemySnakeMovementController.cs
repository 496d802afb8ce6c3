using Assets.BelnoFen.Scripts.Models.Player;
using Assets.BelnoFen.Scripts.UI;
using UnityEngine;

namespace Assets.BelnoFen.Scripts.Controllers.Movements.EnemiesMovementControllers
{
    /// <summary>
    /// A spawned snake: once awake it crawls toward the player (or the ridden mount) at Speed.
    /// </summary>
    public class EnemySnakeMovementController : MonoBehaviour
    {
        public bool Awaked;

        public float Speed = 5f;

        private void Update()
        {
            if (!Awaked)
            {
                return;
            }

            PlayerModel player = GameSessionModel.MountModel ?? GameSessionModel.PlayerModel;

            if (player == null)
            {
                return;
            }

            transform.position = Vector3.MoveTowards(transform.position, player.transform.position, Speed * Time.deltaTime);
        }
    }
}

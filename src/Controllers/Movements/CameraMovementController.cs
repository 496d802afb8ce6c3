using Assets.BelnoFen.Scripts.Models.Player;
using Assets.BelnoFen.Scripts.UI;
using UnityEngine;

namespace Assets.BelnoFen.Scripts.Controllers.Movements
{
    /// <summary>
    /// Keeps the camera over its target (by default the session's mount or player), at its own
    /// depth.
    /// </summary>
    public class CameraMovementController : MonoBehaviour
    {
        public Transform Target;

        private void LateUpdate()
        {
            Transform target = Target;

            if (target == null)
            {
                // The player is spawned at run time, so a scene cannot point the camera at it.
                PlayerModel player = GameSessionModel.MountModel ?? GameSessionModel.PlayerModel;

                if (player == null)
                {
                    return;
                }

                target = player.transform;
            }

            Vector3 position = target.position;
            transform.position = new Vector3(position.x, position.y, transform.position.z);
        }
    }
}

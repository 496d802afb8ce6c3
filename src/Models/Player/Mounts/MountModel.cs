using Assets.BelnoFen.Scripts.Interfaces;
using Assets.BelnoFen.Scripts.UI;

namespace Assets.BelnoFen.Scripts.Models.Player.Mounts
{
    /// <summary>
    /// A ridden mount: it is the session's mount while it exists, and the hidden rider stays the
    /// session's player.
    /// </summary>
    public class MountModel : PlayerModel
    {
        /// <summary>
        /// The mount's own weapon, current while it is ridden (none keeps the rider's weapon).
        /// </summary>
        public BaseWeaponModel Weapon;

        protected override void OnEnable()
        {
            base.OnEnable();

            // Set on creation, so the code that hatches or places the mount finds it at once.
            GameSessionModel.MountModel = this;
        }

        protected override void Start()
        {
            PlayerModel rider = GameSessionModel.PlayerModel;

            // PlayerModel.Start registers this object as the session's player; the rider is put
            // back.
            base.Start();

            if (rider != null)
            {
                GameSessionModel.PlayerModel = rider;
            }
        }

        private void OnDestroy()
        {
            if (ReferenceEquals(GameSessionModel.MountModel, this))
            {
                GameSessionModel.MountModel = null;
            }
        }
    }
}

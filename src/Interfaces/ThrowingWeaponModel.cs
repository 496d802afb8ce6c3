using Assets.BelnoFen.Scripts.DataObjects.CharacterObjects;
using UnityEngine;

namespace Assets.BelnoFen.Scripts.Interfaces
{
    /// <summary>
    /// A weapon that throws one projectile per attack, the way its owner faces, for the energy
    /// cost of its data; attacks are at least Cooldown seconds apart.
    /// </summary>
    public class ThrowingWeaponModel : BaseWeaponModel
    {
        public WeaponProjectile ProjectilePrefab;

        public float ProjectileSpeed = 20f;

        public float Cooldown = 0.5f;

        private float nextFireTime;

        public override bool Fire(CharacterPlayer owner, GameObject ownerObject, Transform weaponTransform, bool isFacingRight)
        {
            if (Time.time < nextFireTime || owner.Energy < AbstractWeaponDataObject.EnergyCost)
            {
                return false;
            }

            owner.Energy -= AbstractWeaponDataObject.EnergyCost;
            nextFireTime = Time.time + Cooldown;

            WeaponProjectile projectile = Instantiate(ProjectilePrefab, ownerObject.transform.position, Quaternion.identity);
            projectile.GetComponent<Rigidbody2D>().velocity = (isFacingRight ? Vector2.right : -Vector2.right) * ProjectileSpeed;

            return true;
        }
    }
}

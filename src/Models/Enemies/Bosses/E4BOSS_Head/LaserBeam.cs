/*
 * Manages a ray child: ReleaseBeamRay shows it, a 0.5-second timer started on enable hides it, and
 * disabling the object hides it and restores DefaultSprite.
 */
namespace Assets.BelnoFen.Scripts.Models.Enemies.Bosses.E4BOSS_Head
{
    using System.Collections;
    using UnityEngine;

    public class LaserBeam : MonoBehaviour
    {
        public GameObject BeamRayContainer;
        public Sprite DefaultSprite;

        private void OnEnable()
        {
            // The hide timer starts only if the ray is hidden on enable. It hides the ray 0.5 s
            // later, whether or not ReleaseBeamRay has shown it by then.
            if (this.BeamRayContainer.activeSelf) return;
            StartCoroutine(this.LaserRayDuration());
        }

        private void OnDisable()
        {
            // Resetting the sprite and the ray here makes each later enable start from the default
            // look.
            this.GetComponent<SpriteRenderer>().sprite = this.DefaultSprite;
            this.BeamRayContainer.SetActive(false);
        }

        //invokes in animator timeline

        public void ReleaseBeamRay()
        {
            if (this.BeamRayContainer.activeSelf) return;
            this.BeamRayContainer.SetActive(true);
        }


       IEnumerator LaserRayDuration()
        {
            yield return new WaitForSeconds(0.5f);
            this.BeamRayContainer.SetActive(false);
        }
    }
}

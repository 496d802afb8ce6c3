/*
 * An egg enemy that, two seconds after its base Start runs, spawns SmallFishGameObject at its own
 * position and then destroys itself.
 */
namespace Assets.BelnoFen.Scripts.Models.Enemies.Bosses.E2BOSS_FIsh
{
    using System.Collections;
    using UnityEngine;

    public class SmallFishEgg : EnemyModel
    {
        public GameObject SmallFishGameObject;

        protected override void Start()
        {
            base.Start();

            this.StartCoroutine(this.SpawnFishDelay());
        }

        private IEnumerator SpawnFishDelay()
        {
            yield return new WaitForSeconds(2);

            Instantiate(this.SmallFishGameObject, this.transform.position, Quaternion.identity);
            Destroy(this.gameObject);
        }
    }
}

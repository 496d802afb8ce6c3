using Assets.BelnoFen.Scripts.DataObjects;
using UnityEngine;

namespace Assets.BelnoFen.Scripts.Interfaces
{
    /// <summary>
    /// Food: the player who touches it eats it and it is gone.
    /// </summary>
    public class FoodModel : MonoBehaviour, IFoodModel
    {
        public FoodDataObject DataObject;

        private bool isEaten;

        public FoodDataObject AbstractFoodDataObject
        {
            get { return DataObject; }
        }

        private void OnTriggerEnter2D(Collider2D collider2D)
        {
            if (isEaten || collider2D.tag != "Player")
            {
                return;
            }

            ICharacterPlayerModel eater = collider2D.gameObject.GetComponent<ICharacterPlayerModel>();

            if (eater == null)
            {
                return;
            }

            // Destroy is deferred to the end of the frame, so the flag keeps a second contact in
            // the same frame from feeding twice.
            isEaten = true;
            eater.EatFood(DataObject.Satiety);

            Destroy(gameObject);
        }
    }
}

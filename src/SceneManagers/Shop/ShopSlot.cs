/*
 * Sells one shop offer. Setting Item places an inert copy of the prefab in the slot with its price
 * label, and a trigger contact buys it if saved plus temporary gems cover the price. A successful
 * purchase spends temporary gems first, saves the game and turns the copy's colliders on so it can
 * be picked up. When the copy later disappears, Update removes the price label once.
 */
using Assets.BelnoFen.GameEngine.Common.Logging;
using Assets.BelnoFen.GameEngine.Common.Unity.Audio;
using Assets.BelnoFen.Scripts.DataObjects;
using Assets.BelnoFen.Scripts.Enums.Sounds;
using Assets.BelnoFen.Scripts.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.BelnoFen.Scripts.SceneManagers.Shop
{
    public class ShopSlot : MonoBehaviour
    {
        public Text PriceText;

        private bool isItemBought;
        private bool isItemDestroyed;
        private ShopLevelManager.ShopItem item;
        private GameObject itemInstance;

        public ShopLevelManager.ShopItem Item
        {
            get
            {
                return this.item;
            }

            set
            {
                this.item = value;
                // The copy is parented to the slot at its local origin, and its colliders,
                // inactive children included, stay disabled until purchase.
                this.itemInstance = Instantiate(this.item.Prefab);
                this.itemInstance.transform.parent = this.gameObject.transform;
                this.itemInstance.transform.localPosition = Vector3.zero;
                this.SetCollidersMode(isEnabled: false);

                this.PriceText.text = this.item.Price.ToString();
            }
        }

        public void OnTriggerEnter2D(Collider2D collision)
        {
            // A paid item is not sold again; after pickup the item instance is destroyed, and
            // Unity's null check on it then turns true.
            if (this.itemInstance == null || this.isItemBought)
            {
                // already bought, skipping
                return;
            }

            var money = SaveGameDataContainer.Gems
                        + GameSessionModel.TempGems;
            var price = this.item.Price;
            if (money < price)
            {
                // not enough money
                global::Global.Logger.Write($"Shop: purchase not allowed {this.item}. Total money available: {money}",
                                            LogSeverity.Warning);
                this.GetComponentInParent<ShopLevelManager>().StartNotEnoughMoneyBlinking();
            }
            else
            {
                // purchase allowed
                global::Global.Logger.Write($"Shop: purchase allowed {this.item}. Total money available: {money}",
                                            LogSeverity.Warning);

                // spend money (take the money from the temporary amount first)
                if (price < GameSessionModel.TempGems)
                {
                    GameSessionModel.TempGems -= price;
                }
                else
                {
                    price -= GameSessionModel.TempGems;
                    GameSessionModel.TempGems = 0;
                    SaveGameDataContainer.Gems -= price;
                }

                // Marking the item bought before saving stops later trigger contacts from charging
                // again.
                this.isItemBought = true;
                SaveGameUtility.Save();
                // Enabling the colliders is what makes the bought copy collectable.
                this.SetCollidersMode(isEnabled: true);
                AudioSystem.PlaySound(SoundAction.a_buy_item);
            }
        }

        private void SetCollidersMode(bool isEnabled)
        {
            var colliders = this.itemInstance.GetComponentsInChildren<Collider2D>(true);
            foreach (var collider in colliders)
            {
                collider.enabled = isEnabled;
            }
        }

        void Update()
        {
            if (this.isItemDestroyed)
            {
                // already destroyed, skipping
                return;
            }

            // Unity's null check turns true once the copy is destroyed; the label's parent is then
            // removed, and the flag keeps this from repeating.
            if (this.itemInstance == null)
            {
                // item was destroyed
                if (this.PriceText != null)
                {
                    Destroy(this.PriceText.transform.parent.gameObject);
                }

                this.isItemDestroyed = true;
            }
        }
    }
}

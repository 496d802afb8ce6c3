/*
 * Stocks the shop scene with three random offers and reacts when a purchase is refused. Start sets
 * up the session (in the editor it can load save slot 0), clears the starving flags and builds
 * three offers in order: a weapon or food, a mount egg or food, and a food priced at least 3. It
 * then hands them to the ShopSlots, which instantiate and sell them. A slot calls
 * StartNotEnoughMoneyBlinking when the buyer lacks gems, which restarts a short colour blink on
 * the warning text. Update keeps the mount from starving and refreshes the gem counter every
 * frame.
 */
using Assets.BelnoFen.GameEngine.Common.Extensions;
using Assets.BelnoFen.GameEngine.Common.Logging;
using Assets.BelnoFen.GameEngine.Common.Unity.Audio;
using Assets.BelnoFen.GameEngine.Common.Unity.MonoBehaviours;
using Assets.BelnoFen.Scripts.Audio;
using Assets.BelnoFen.Scripts.DataObjects;
using Assets.BelnoFen.Scripts.Enums;
using Assets.BelnoFen.Scripts.Enums.Sounds;
using Assets.BelnoFen.Scripts.Interfaces;
using Assets.BelnoFen.Scripts.Models.BaseModels;
using Assets.BelnoFen.Scripts.Models.Player.Mounts;
using Assets.BelnoFen.Scripts.UI;
using Assets.BelnoFen.Scripts.UI.Controls;
using System;
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.BelnoFen.Scripts.SceneManagers.Shop
{
    public class ShopLevelManager : SceneSingleton<ShopLevelManager>
    {
        /// <summary>
        /// Lower price bound for the third offer, so it never overlaps the 1–2 price range used by
        /// the weapon and mount fallbacks.
        /// </summary>
        private const int BigFoodStartingPrice = 3;
        /// <summary>
        /// Filled by index in Start from a three-item array, so it must not hold more than three
        /// slots.
        /// </summary>
        public ShopSlot[] ShopSlots;
        public Text TextControlNotEnoughMoney;

        /// <summary>
        /// Pairs a prefab with the price that is both shown and charged; ToString feeds the shop
        /// log lines.
        /// </summary>
        public struct ShopItem
        {
            public readonly GameObject Prefab;
            public readonly int Price;

            public ShopItem(GameObject prefab, int price)
            {
                this.Prefab = prefab;
                this.Price = price;
            }

            public override string ToString()
            {
                return $"Prefab={this.Prefab} with price={this.Price}";
            }
        }

        /// <summary>
        /// Alternates the warning colour eight times at 0.15 s each: even steps fade to light red
        /// and odd steps back to white, about 1.2 s in all, followed by one more wait after the
        /// text is hidden.
        /// </summary>
        public IEnumerator NotEnoughMoneyBlinkingCoroutine()
        {
            this.TextControlNotEnoughMoney.enabled = true;
            var componentAtomicText = this.TextControlNotEnoughMoney.GetComponent<AtomicText>();
            // AtomicText stays off while the blink runs and is turned back on once the text is
            // hidden and reset to white.
            componentAtomicText.enabled = false;

            var duration = 0.15f;
            var wait = new WaitForSeconds(duration);
            var lightRedColor = new Color(1f, 0.5f, 0.5f);
            // blink several times
            for (var i = 0; i < 8; i++)
            {
                this.TextControlNotEnoughMoney
                    .CrossFadeColor(i % 2 != 0
                                        ? Color.white
                                        : lightRedColor,
                                    duration,
                                    ignoreTimeScale: false,
                                    useAlpha: false);
                yield return wait;
            }

            // disable and set to the white color
            this.TextControlNotEnoughMoney.enabled = false;
            this.TextControlNotEnoughMoney.color = Color.white;
            componentAtomicText.enabled = true;

            yield return wait;
        }

        public void StartNotEnoughMoneyBlinking()
        {
            // Stopping every coroutine on this component means a second refused purchase restarts
            // the blink from its first step, so two blinks never fight over the colour.
            base.StopAllCoroutines();
            base.StartCoroutine(this.NotEnoughMoneyBlinkingCoroutine());
        }

        /// <summary>
        /// Loads all food prefabs, keeps those whose IFoodModel price lies within both inclusive
        /// bounds, and picks one with TakeByRandom; the offer price is read back from the chosen
        /// prefab.
        /// </summary>
        private ShopItem GetRandomFood(int minPriceInclusive,
                                       int maxPriceInclusive)
        {
            var foodPrefabsArray = Resources.LoadAll<GameObject>(@"Prefabs/Food");

            var gameObject = foodPrefabsArray.Where(f =>
                                       {
                                           int price = f.GetComponent<IFoodModel>().AbstractFoodDataObject.Price;
                                           return minPriceInclusive <= price
                                                  && price <= maxPriceInclusive;
                                       })
                                   .TakeByRandom();
            return new ShopItem(gameObject,
                                gameObject.GetComponent<IFoodModel>().AbstractFoodDataObject.Price);
        }

        /// <summary>
        /// Picks a random saved mount id and looks for an egg prefab whose hatched mount has that
        /// name, ignoring case. If no id comes back or no egg matches, a food priced 1 or 2 is
        /// offered instead.
        /// </summary>
        private ShopItem GetRandomMountOrSmallFood()
        {
            ShopItem? shopItem = null;

            var randomMountId = SaveGameDataContainer.Mounts.Keys.TakeByRandom();
            if (randomMountId != null)
            {
                var eggPrefabsArray = Resources.LoadAll<GameObject>(@"Prefabs/Eggs");
                var eggGameObject = eggPrefabsArray.FirstOrDefault(w => w.GetComponent<IEggModel>()
                                                                         .GetMountPrefab()
                                                                         .GetComponent<MountModel>()
                                                                         .DataObject.Name.Equals(randomMountId, StringComparison.OrdinalIgnoreCase));
                if (eggGameObject != null)
                {
                    shopItem = new ShopItem(eggGameObject.gameObject,
                                            eggGameObject.GetComponent<IEggModel>().GetDataObject().Price);
                }
            }

            return shopItem ?? this.GetRandomFood(minPriceInclusive: 1,
                                                  maxPriceInclusive: 2);
        }

        /// <summary>
        /// A random saved weapon id is matched by name, ignoring case, against all player weapons,
        /// and only weapons priced above zero qualify. Otherwise a food priced 1 or 2 takes its
        /// place.
        /// </summary>
        private ShopItem GetRandomWeaponOrSmallFood()
        {
            ShopItem? shopItem = null;

            var randomWeaponId = SaveGameDataContainer.Weapons.Keys.TakeByRandom();
            if (randomWeaponId != null)
            {
                var allPlayerWeapons = WeaponManager.GetAllPlayerWeapons();
                var weaponPrefab = allPlayerWeapons
                    .FirstOrDefault(w =>
                                        w.AbstractWeaponDataObject.Name.Equals(randomWeaponId,
                                                                               StringComparison.OrdinalIgnoreCase)
                                        && w.AbstractWeaponDataObject.Price > 0);
                if (weaponPrefab != null)
                {
                    shopItem = new ShopItem(weaponPrefab.gameObject,
                                            weaponPrefab.AbstractWeaponDataObject.Price);
                }
            }

            return shopItem ?? this.GetRandomFood(minPriceInclusive: 1,
                                                  maxPriceInclusive: 2);
        }

        void Start()
        {
            BaseMusicManager<DinocideMusicManager>.Instance.PlayMusicById(MusicId.Store, restartIfSame: true);
            this.TextControlNotEnoughMoney.enabled = false;

            // An empty scene id means no session was set up before the shop; only the editor may
            // go on, by loading save slot 0.
            if (string.IsNullOrEmpty(GameSessionModel.CurrentSceneId))
            {
                // start a new game
                // simulating "Continue game" with the empty save slot
                if (!Application.isEditor)
                {
                    throw new Exception("Impossible - game session model is empty");
                }

                GameSessionModel.GameSlotId = 0;
                SaveGameUtility.Load();
            }

            // restore player state
            GameSessionModel.PlayerModel.IsStarving = false;
            var mountModel = GameSessionModel.MountModel;
            // Unity's object truth test treats a missing or destroyed mount as absent.
            if (mountModel)
            {
                mountModel.IsStarving = false;
            }

            // Index order decides placement: element 0 goes to the first slot, 1 to the second and
            // 2 to the third.
            var shopItems = new[]
            {
                this.GetRandomWeaponOrSmallFood(),
                this.GetRandomMountOrSmallFood(),
                this.GetRandomFood(minPriceInclusive: ShopLevelManager.BigFoodStartingPrice,
                                   maxPriceInclusive: Int32.MaxValue), // with unlimited price
            };
            global::Global.Logger.Write($"Shop: random items for purchase: {shopItems.GetJoinedString(", ")}",
                                        LogSeverity.Warning);

            // set shop prefabs
            for (var i = 0; i < this.ShopSlots.Length; i++)
            {
                var shopSlot = this.ShopSlots[i];
                shopSlot.Item = shopItems[i];
            }
        }

        /// <summary>
        /// Runs every frame: keeps the mount's starving flag cleared and refreshes the gem counter,
        /// so purchases made by the slots show at once.
        /// </summary>
        void Update()
        {
            var mountModel = GameSessionModel.MountModel;
            if (mountModel)
            {
                mountModel.IsStarving = false;
            }

            PlayerGUIController.Instance.UpdateGemsCounter();
        }
    }
}

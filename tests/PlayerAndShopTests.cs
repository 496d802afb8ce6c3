/*
 * Covers the player and the shop in the Level1 and Shop scenes: movement, attacks, pickups,
 * starvation, hit immunity, death, spawning, carrying a weapon and a mount across scenes, and
 * buying. Tests act through host commands such as touch, leave, hold, release, Up and wait. They
 * check the session models, SaveGameDataContainer, printed lines and files written in the per-test
 * folder.
 */
namespace GameTests
{
    using System.IO;
    using System.Linq;
    using Assets.BelnoFen.GameEngine.Common.Unity.MonoBehaviours;
    using Assets.BelnoFen.Scripts.Controllers.Movements;
    using Assets.BelnoFen.Scripts.DataObjects;
    using Assets.BelnoFen.Scripts.Interfaces;
    using Assets.BelnoFen.Scripts.SceneManagers.Shop;
    using Assets.BelnoFen.Scripts.UI;
    using UnityEngine;
    using Xunit;

    public class PlayerAndShopTests : GameTest
    {
        /// <summary>
        /// Throws if the weapon manager has no current weapon.
        /// </summary>
        private static string WeaponName
        {
            get { return SceneSingleton<WeaponManager>.Instance.CurrentPlayerWeapon.AbstractWeaponDataObject.Name; }
        }

        [Fact]
        public void JumpPadLaunchesOnlyThePlayer()
        {
            Start("Level1");
            var pad = Find("JumpPad").GetComponent<Animator>();
            Do("touch JumpPad", "wait 0.1");
            // Within 0.1 s the pad has launched the player upward faster than 100 and played the
            // jump sound once.
            Assert.True(Player.GetComponent<Rigidbody2D>().velocity.y > 100);
            Assert.True(Player.transform.position.y > 5);
            Assert.True(pad.GetCurrentAnimatorStateInfo(0).IsName("isActivated"));
            Assert.Equal(1, CountPrinted("sound: a_generic_jump_01"));

            // The Enemy touching the pad leaves it idle and plays no second jump sound.
            Do("wait 0.5", "touch Enemy JumpPad");
            Assert.True(pad.GetCurrentAnimatorStateInfo(0).IsName("Idle"));
            Assert.Equal(1, CountPrinted("sound: a_generic_jump_01"));
        }

        [Fact]
        public void PlayerWalksAttacksAndPicksThingsUp()
        {
            Start("Level1");
            Do("hold Right", "wait 0.2", "release Right");
            var x = Player.transform.position.x;
            // Holding Right for 0.2 s moves the player past x 1.
            Assert.True(x > 1);
            Do("hold Left", "wait 0.1", "release Left", "hold Attack_B");
            Assert.True(Player.transform.position.x < x);
            Assert.True(Player.GetComponent<Animator>().GetBool("PlayerAttack"));
            // After turning left, the projectile flies left.
            Assert.True(Find("Projectile(Clone)").GetComponent<Rigidbody2D>().velocity.x < 0);
            Do("release Attack_B", "touch Gem", "touch Axe");
            // The gem is worth 5 unsaved gems, and touching the axe equips it.
            Assert.Equal(5, GameSessionModel.TempGems);
            Assert.Equal("Axe", WeaponName);
            Player.DataObject.Health = 50;
            // Meat heals from 50 to 90.
            Do("touch Meat");
            Assert.Equal(90, Player.DataObject.Health);
        }

        [Fact]
        public void AttackSpendsEnergyAndStopsWithoutIt()
        {
            Start("Level1");
            // With recovery off, 1.5 s of attacking spends 12 energy down to 2, and attacking is
            // then blocked.
            Player.DataObject.EnergyRecoverPerSecond = 0;
            Player.DataObject.Energy = 12;
            Do("hold Attack_B", "wait 1.5");
            Assert.Equal(2, Player.DataObject.Energy);
            Assert.False(Player.CanAttack);
        }

        [Fact]
        public void WeaponAlreadyPickedIsNotCollected()
        {
            Start("Level1");
            // An axe marked as picked is ignored: the Stone stays equipped and nothing is saved.
            Find("Axe").GetComponent<BaseWeaponModel>().AbstractWeaponDataObject.IsPicked = true;
            Do("touch Axe");
            Assert.Equal("Stone", WeaponName);
            Assert.False(SaveGameDataContainer.Weapons.ContainsKey("Axe"));
        }

        [Fact]
        public void StarvationShowsTheDeathCloudAtLowHealth()
        {
            Start("Level1");
            var data = Player.DataObject;
            var cloud = Player.DeathCloud;
            // While Immortal, health 15 shows no cloud.
            data.Health = 15;
            data.Immortal = true;
            Do("wait 1.1");
            Assert.False(cloud.activeSelf);
            data.Immortal = false;
            // Starving costs 3 health a second, 23 to 20 to 17. The cloud is hidden at 20 and
            // shown at 17 with its animation, and eating meat hides it again.
            data.Health = 23;
            Do("wait 1");
            Assert.Equal(20, data.Health);
            Assert.False(cloud.activeSelf);
            Do("wait 1");
            Assert.Equal(17, data.Health);
            Assert.True(cloud.activeSelf);
            Assert.True(cloud.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Death Cloud"));
            Do("touch Meat", "wait 1");
            Assert.False(cloud.activeSelf);
        }

        [Fact]
        public void HitMakesThePlayerBlinkAndImmuneForAWhile()
        {
            Start("Level1");
            // Starving is turned off so health changes only through hits.
            Player.IsStarving = false;
            var sprite = Player.GetComponent<SpriteRenderer>();
            // A hit takes 10 and hides the sprite. The sprite is back by 1.4 s and a second touch
            // does no damage, but a touch 3.0 s after the first hit takes another 10.
            Do("touch Enemy");
            Assert.Equal(90, Player.DataObject.Health);
            Assert.False(sprite.enabled);
            Do("wait 1.4");
            Assert.True(sprite.enabled);
            Do("touch Enemy");
            Assert.Equal(90, Player.DataObject.Health);
            Do("wait 1.6", "touch Enemy");
            Assert.Equal(80, Player.DataObject.Health);
        }

        [Fact]
        public void DeathPlaysDefeatAndReloadsTheLevelWithoutTheGems()
        {
            Start("Level1");
            var dead = Player;
            // At 5 health one enemy hit kills. The death animation and the defeat music play once.
            dead.DataObject.Health = 5;
            Do("touch Gem", "touch Enemy", "wait 0.1");
            Assert.True(dead.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Death"));
            Assert.Equal(1, CountPrinted("music: Defeat"));
            Do("wait 2.8");
            // At 2.9 s only the first load of Level1 has been printed and the gem is still held.
            // By 4.7 s the level has been reloaded once, the unsaved gems are gone and a new live
            // player exists.
            Assert.Equal(1, CountPrinted("scene: Level1"));
            Assert.Equal(5, GameSessionModel.TempGems);
            Do("wait 1.8");
            Assert.Equal(2, CountPrinted("scene: Level1"));
            Assert.Equal(1, CountPrinted("Player dead"));
            Assert.False(Printed("Ignoring switching scene"));
            Assert.Equal(0, GameSessionModel.TempGems);
            Assert.NotSame(dead, Player);
            Assert.False(Player.DataObject.IsDead);
        }

        [Fact]
        public void PlayerSpawnsWithTheDefaultWeaponAndTheGui()
        {
            Start("Level1");
            Do("wait 0.1");
            // The player is parented to the spawn point, holds the Stone, and the GUI shows 0
            // gems.
            Assert.Same(Find("PlayerSpawn").transform, Player.transform.parent);
            Assert.Equal(8, Player.gameObject.layer);
            Assert.Equal("Stone", WeaponName);
            Assert.Equal("0", Find("PlayerGUI(Clone)").GetComponent<PlayerGUIController>().GemsText.text);
            Assert.True(Printed("music: Level"));

            Start("MainMenu");
            Do("wait 1.1");
            // The main menu has no player GUI, and the player's health is back at 100.
            Assert.Null(Find("PlayerGUI(Clone)"));
            Assert.Equal(100, Player.DataObject.Health);
        }

        [Fact]
        public void CarriedWeaponAndMountAreAppliedOnce()
        {
            Start("Level1");
            // Gives the player a Dino mount and 10 saved gems before entering the shop with the
            // axe.
            SaveGameDataContainer.Mounts["Dino"] = 1;
            SaveGameDataContainer.Gems = 10;
            Do("touch Axe", "touch ShopDoor", "Up", "wait 1.5");
            Assert.Equal("Shop", Application.loadedLevelName);
            Assert.Equal("Axe", WeaponName);
            // Arriving in the shop applies the carried axe and clears SpawnWeapon.
            Assert.Null(GameSessionModel.SpawnWeapon);

            // Taking the Dino egg and leaving spawns the Dino, hides the player object and points
            // the camera at the mount. Both spawn fields end null, so neither is applied again.
            Do("touch Slot2", "touch DinoEgg(Clone)", "touch Exit", "Up", "wait 1.5");
            Assert.Equal("Level1", Application.loadedLevelName);
            var mount = GameSessionModel.MountModel;
            Assert.Equal("Dino(Clone)", mount.name);
            Assert.False(GameSessionModel.PlayerModel.gameObject.activeSelf);
            Assert.Same(mount.transform, Find("MainCamera").GetComponent<CameraMovementController>().Target);
            Assert.Equal("Axe", WeaponName);
            Assert.Null(GameSessionModel.SpawnWeapon);
            Assert.Null(GameSessionModel.SpawnMount);
        }

        [Fact]
        public void ShopVisitBuysAndReturnsToTheDoor()
        {
            Start("Level1");
            Do("hold Right", "wait 0.2", "release Right", "touch Gem", "touch ShopDoor");
            // Records the door position to check where the player returns.
            var door = Player.transform.position;
            Do("Up", "wait 1.5");
            Assert.Equal("Shop", Application.loadedLevelName);
            var price = SceneSingleton<ShopLevelManager>.Instance.ShopSlots[2].Item.Price;
            Do("touch Slot3");
            // The purchase is paid from the 5 gems just picked up and writes a save file.
            Assert.Equal(5 - price, GameSessionModel.TempGems);
            Assert.True(Printed("sound: a_buy_item"));
            Assert.True(File.Exists("UserData/Saves/GameSave0.sav"));
            Player.DataObject.Health = 42;
            Player.DataObject.Energy = 7;
            // Health and energy set in the shop carry back. The player stands one unit above the
            // spot recorded at the door, and energy may have recovered above 7.
            Do("touch Exit", "Up", "wait 1");
            Assert.Equal(door + Vector3.up, Player.transform.position);
            Assert.Equal(42, Player.DataObject.Health);
            Assert.InRange(Player.DataObject.Energy, 7, 20);
            // The door now shows closed and no longer has its enter script.
            Assert.Equal("DoorClosed", Find("ShopDoor").GetComponent<SpriteRenderer>().sprite.name);
            Assert.Null(Find("ShopDoor").GetComponent<ShopEnterScript>());
        }

        [Fact]
        public void ShopOffersTheSlotsItemsByTheirRules()
        {
            var seen = new System.Collections.Generic.HashSet<string>();
            // 40 rounds with seeds 0 to 39. The seed is set after Start and before the first step,
            // so the slots are stocked from it.
            for (var round = 0; round < 40; round++)
            {
                Start("Shop");
                Random.InitState(round);
                SaveGameDataContainer.Weapons["Stone"] = 1;
                SaveGameDataContainer.Weapons["Axe"] = 1;
                SaveGameDataContainer.Mounts["Dino"] = 1;
                SaveGameDataContainer.Mounts["Unknown"] = 1;
                Do("wait 0.02");
                var slots = SceneSingleton<ShopLevelManager>.Instance.ShopSlots;
                var items = slots.Select(s => s.Item).ToArray();
                var food = items.Select(i => i.Prefab.GetComponent<FoodModel>()).ToArray();
                // Slot 1 holds the axe at 5 or food costing at most 2. Slot 2 holds the Dino egg
                // at 4 or such food. Slot 3 always holds food costing at least 3, and its price
                // text matches.
                Assert.True(items[0].Prefab.name == "Axe" ? items[0].Price == 5 : food[0].DataObject.Price <= 2);
                Assert.True(items[1].Prefab.name == "DinoEgg" ? items[1].Price == 4 : food[1].DataObject.Price <= 2);
                Assert.True(food[2].DataObject.Price >= 3);
                Assert.Equal(items[2].Price.ToString(), slots[2].PriceText.text);
                // food[i] is false when the prefab has no FoodModel. Each entry is the slot index
                // plus "food" or the prefab name, and the final check needs all five to appear.
                seen.UnionWith(items.Select((item, i) => i + (food[i] ? "food" : item.Prefab.name)));
            }

            Assert.Equal(new[] { "0Axe", "0food", "1DinoEgg", "1food", "2food" }, seen.OrderBy(s => s));
        }

        [Fact]
        public void SlotSellsForTempGemsFirstOrBlinksWhenTooFew()
        {
            Start("Shop");
            Do("wait 0.02");
            var slots = SceneSingleton<ShopLevelManager>.Instance.ShopSlots;
            var text = SceneSingleton<ShopLevelManager>.Instance.TextControlNotEnoughMoney;
            var food = slots[2].GetComponentInChildren<FoodModel>();
            // Without gems, the third slot shows the not-enough text, disables the food's
            // collider, plays no sound and saves nothing. The text is hidden again by 1.3 s.
            Do("touch Slot3");
            Assert.True(text.enabled);
            Assert.False(food.GetComponent<Collider2D>().enabled);
            Assert.False(Printed("sound: a_buy_item"));
            Assert.False(File.Exists("UserData/Saves/GameSave0.sav"));
            Do("wait 1.3");
            Assert.False(text.enabled);

            GameSessionModel.TempGems = 10;
            SaveGameDataContainer.Gems = 10;
            // Unsaved gems are spent first, and touching the slot again after leaving it charges
            // nothing more.
            Do("touch Slot1", "leave Slot1", "touch Slot1");
            Assert.Equal(10 - slots[0].Item.Price, GameSessionModel.TempGems);
            Assert.Equal(10, SaveGameDataContainer.Gems);

            GameSessionModel.TempGems = 2;
            // With 2 unsaved gems, both are spent and the rest comes from the saved 10. A price of
            // 3, for example, leaves 0 and 9, and the saved total is written to the save file.
            Do("touch Slot3");
            Assert.Equal(0, GameSessionModel.TempGems);
            Assert.Equal(12 - slots[2].Item.Price, SaveGameDataContainer.Gems);
            Assert.Contains("<gems>" + SaveGameDataContainer.Gems + "</gems>", File.ReadAllText("UserData/Saves/GameSave0.sav"));
            Assert.Equal(2, CountPrinted("sound: a_buy_item"));
            // Once its food is taken, the slot has no price text and a further touch plays no buy
            // sound.
            Do("touch " + food.name, "wait 0.1", "touch Slot3");
            Assert.True(slots[2].PriceText == null);
            Assert.Equal(2, CountPrinted("sound: a_buy_item"));
        }

        [Fact]
        public void DoorsActOnlyOnUpWhileThePlayerStandsInThem()
        {
            Start("Level1");
            // Up does nothing after the player has left the door, and an enemy standing in the
            // door does not let Up start a scene switch.
            Do("touch ShopDoor", "leave ShopDoor", "Up", "touch Enemy ShopDoor", "Up", "wait 0.1");
            Assert.False(Printed("Starting switching scene"));

            Start("Shop");
            // Leaving a shop entered without stored return data only prints a message.
            Do("touch Exit", "Up");
            Assert.True(Printed("No data saved to come back from shop!"));
        }
    }
}

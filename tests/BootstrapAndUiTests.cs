/*
 * Exercises the game's bootstrap, scene switching, screenshots, cheat codes, message boxes, text
 * styling and scroll views through the headless engine. Each test starts a scene with Start and
 * drives it with Do commands (waits, key presses, holds and releases) or direct calls. It then
 * checks scene objects, printed log lines and static game state. Game time moves in fixed 0.02 s
 * frames, so a wait maps to a whole number of frames, and a pair of waits can bracket a timeout to
 * within one or two frames.
 */
namespace GameTests
{
    using System;
    using System.IO;
    using System.Linq;
    using Assets.BelnoFen.Scripts.Audio;
    using Assets.BelnoFen.Scripts.Bootstrap;
    using Assets.BelnoFen.Scripts.Controllers.Effects;
    using Assets.BelnoFen.Scripts.DataObjects;
    using Assets.BelnoFen.Scripts.Enums;
    using Assets.BelnoFen.Scripts.Helpers;
    using Assets.BelnoFen.Scripts.Input;
    using Assets.BelnoFen.Scripts.UI;
    using Assets.BelnoFen.Scripts.UI.Controls;
    using Assets.BelnoFen.Scripts.Xml;
    using GameHost;
    using UnityEngine;
    using UnityEngine.UI;
    using Xunit;
    using Object = UnityEngine.Object;

    public class BootstrapAndUiTests : GameTest
    {
        /// <summary>
        /// The colour the styling tests expect on a focused menu text.
        /// </summary>
        private static readonly Color Yellow = new Color(1, 0.9f, 0.2f);

        /// <summary>
        /// The colour the styling tests expect on an unfocused menu text.
        /// </summary>
        private static readonly Color Grey = new Color(0.5f, 0.5f, 0.5f);

        [Fact]
        public void BootstrapKeepsGlobalsAndMakesLevelPrefabsOnEachLoad()
        {
            Start("Level1");
            Do("wait 0.1");
            var loader = Object.FindObjectOfType<GameLoader>();
            var music = Object.FindObjectOfType<DinocideMusicManager>();
            var effect = Object.FindObjectOfType<EffectPickUpItemController>();
            Assert.True(music && effect);

            // The objects captured in Level1 are compared after this switch: the loader and music
            // manager must be the same instances, while the pick-up effect must be a new one.
            SceneManager.LoadScene("WorldMap");
            Do("wait 1.2");
            Assert.Equal("WorldMap", Application.loadedLevelName);
            Assert.True(Object.FindObjectOfType<GameLoader>() == loader);
            Assert.Same(music, Object.FindObjectOfType<DinocideMusicManager>());
            Assert.True(effect == null && Object.FindObjectOfType<EffectPickUpItemController>());
            // One capture after the reload must print one line; a second line would mean the
            // screenshot handling had been set up twice.
            Do("Screenshot");
            Assert.Equal(1, CountPrinted("Screenshot captured"));
            // Only one of each: with it gone, none is left.
            Object.Destroy(Object.FindObjectOfType<AudioListener>().gameObject);
            Object.Destroy(loader.gameObject);
            // The checks run after one 0.02 s frame has passed since both destroys.
            Do("wait 0.02");
            Assert.True(Object.FindObjectOfType<AudioListener>() == null && Find("Bootstrap") == null);
        }

        [Fact]
        public void SceneSwitchCapturesInputFadesLoadsAndIgnoresASecondRequest()
        {
            Start("WorldMap");
            Do("Start", "hold Ability_A");
            Assert.True(PauseManager.GameIsPaused && GameInput.IsGameKeyHold(GameKey.Ability_A));
            // Capture is immediate: the held key reads as released during the switch, before any
            // frame has run.
            SceneManager.LoadScene("MainMenu");
            Assert.False(GameInput.IsGameKeyHold(GameKey.Ability_A));
            Assert.True(Object.FindObjectOfType<SceneChangeFadeEffect>().IsFadeIn);
            SceneManager.LoadScene("Level1");
            // A second request while a switch is in progress is refused with this warning, and
            // Level1 is never loaded.
            Assert.True(Printed("WARNING: [Warning] Ignoring switching scene to Level1"));

            // The loop is capped at 200 frames (4 s of game time), so a switch that never ends
            // fails the assertions instead of hanging the test.
            for (var i = 0; i < 200 && Application.loadedLevelName != "MainMenu"; i++)
            {
                Program.Step();
            }

            // Ability_A was never released, so once the switch ends the hold shows again and the
            // pause is cleared.
            Assert.True(SceneManager.IsFadeOut && !PauseManager.GameIsPaused && GameInput.IsGameKeyHold(GameKey.Ability_A));
            Assert.False(Object.FindObjectOfType<SceneChangeFadeEffect>().IsFadeIn);
            Do("wait 1");
            Assert.False(SceneManager.IsFadeOut);
            Assert.Null(Object.FindObjectOfType<SceneChangeFadeEffect>());
            // FindIndex gives -1 for a missing line. For example, [3, 5, 6, -1] sorts to [-1, 3,
            // 5, 6] and fails the order check, and order[0] > 0 catches a missing first line, so
            // all four lines must be present and in this order.
            var order = new[] { "Fade in completed", "scene: MainMenu", "Scene switched to MainMenu", "Fade out completed" }
                .Select(text => Host.Lines.FindIndex(line => line.Contains(text))).ToArray();
            Assert.Equal(order.OrderBy(i => i), order);
            Assert.True(order[0] > 0 && !Printed("scene: Level1"));
        }

        [Fact]
        public void ScreenshotWritesPngAndShowsTheNoticeThatAPressWaitsFor()
        {
            Start("Level1");
            Do("Screenshot");
            // Assert.Single fails on zero or on several files, so exactly one PNG must exist under
            // UserData/Screenshots.
            var png = Assert.Single(Directory.GetFiles(Path.Combine(this.Folder, "UserData", "Screenshots"), "*.png"));
            Assert.True(Printed("[Important] Screenshot captured: " + png));
            var notice = Object.FindObjectOfType<ScreenshotCapturedMessage>();
            Assert.NotNull(notice);
            // Alive after 1.46 s and gone after 1.50 s, so the notice's lifetime ends within the
            // last two 0.02 s frames.
            Do("wait 1.46");
            Assert.True(notice);
            Do("wait 0.04");
            Assert.Null(Find("ScreenshotCapturedMessage(Clone)"));

            Do("Screenshot", "wait 0.5");
            var old = Find("ScreenshotCapturedMessage(Clone)");
            // Holding the key alone captures nothing, so the count stays at 2; the third capture
            // comes on the release.
            Do("hold Screenshot");
            Assert.Equal(2, CountPrinted("Screenshot captured"));
            Do("release Screenshot");
            Assert.Equal(3, CountPrinted("Screenshot captured"));
            // The new capture replaces the old notice instead of adding a second one.
            Assert.True(old == null && Find("ScreenshotCapturedMessage(Clone)"));
        }

        [Fact]
        public void StaticDataPathIsTheWorkingDirectoryOnThisPlatform()
        {
            // This equality depends on the working directory being Folder, which is what the test
            // name states.
            Assert.Equal(this.Folder, PathsHelperUnity.GetStaticDataPathForCurrentPlatform());
            Assert.True(File.Exists(XmlDataProvider.GetDataFilePath("WorldMap.xml")));
        }

        [Fact]
        public void CheatCodesGrantTheirRewardsWhilePaused()
        {
            Start("Level1");
            // Touching the enemy lowers health below 100, so the healing code later has a visible
            // effect; codes are entered only after the game is paused.
            Do("touch Enemy", "Start");
            Assert.True(PauseManager.GameIsPaused && Player.DataObject.Health < 100);
            Do(Code("ULDRUUR"));
            Assert.Equal("Axe", WeaponManager.Instance.CurrentPlayerWeapon.AbstractWeaponDataObject.Name);
            Do(Code("LRDDLRR"));
            Assert.Equal(Player.transform.position, Find("ChickenEgg(Clone)").transform.position);
            Do(Code("DDUULRLR"));
            Assert.Equal(100, Player.DataObject.Health);
            Do(Code("DDUUDRRD"));
            Assert.Equal(100, GameSessionModel.TempGems);
            // Gem pick-up sounds are counted to check that the gem code plays four of them.
            Assert.Equal(4, CountPrinted("sound: d_gem_pickup_03"));
            Do(Code("DDUULRUU"));
            // The level-finish code ends Level1, and after 1.2 s the game is back on WorldMap.
            Do("wait 1.2");
            Assert.True(Printed("Level finished: Level1"));
            Assert.Equal("WorldMap", Application.loadedLevelName);
        }

        [Fact]
        public void CheatCodesRefuseUnknownCodesSpeedrunsAndTypingWhileNotPaused()
        {
            Start("Level1");
            // This code is entered before the game is paused and must grant nothing.
            Do(Code("DDUUDRRD"));
            Do("Start");
            Do(Code(string.Empty));
            Do(Code("UUUU"));
            // Across the three refused attempts (before pausing, empty and unknown) exactly one
            // a_action_failed sound is printed, and neither gems nor the weapon change.
            Assert.Equal(1, CountPrinted("sound: a_action_failed"));
            Assert.Equal(0, GameSessionModel.TempGems);
            Assert.Equal("Stone", WeaponManager.Instance.CurrentPlayerWeapon.AbstractWeaponDataObject.Name);

            // Restarted with the second argument 0, a valid code plays a_cheat_failed instead and
            // grants nothing.
            Start("Level1", 0);
            Do("Start");
            Do(Code("DDUUDRRD"));
            Assert.True(Printed("sound: a_cheat_failed"));
            Assert.Equal(0, GameSessionModel.TempGems);
            Assert.False(Printed("sound: d_gem_pickup"));
        }

        [Fact]
        public void MessageBoxShowsItsButtonsAndConfirmPicksTheNegativeActionAfterTheDelay()
        {
            Start("Level1");
            string chosen = null;
            var box = AtomicMessagebox.ShowMessage("Quit?", () => chosen = "yes", () => chosen = "no", "Quit", "Stay");
            Do("wait 0.1");
            Assert.Equal("Quit?", box.TextControl.text);
            Assert.Equal("Quit", box.PositiveButtonControl.GetComponentInChildren<Text>().text);
            Assert.Equal("Stay", box.NegativeButtonControl.GetComponentInChildren<Text>().text);
            // The positive button starts with the focus.
            Assert.Same(box.PositiveButtonControl.gameObject, FocusManager.Instance.SelectedObject);
            Do("Jump_C");
            // A press 0.1 s after opening is ignored: no action runs and the box stays.
            Assert.True(chosen == null && box);
            Do("wait 0.4", "Jump_C");
            // After 0.4 s more, Jump_C runs the negative action and closes the box, even though
            // the positive button is focused.
            Assert.True(chosen == "no" && box == null);

            var single = AtomicMessagebox.ShowMessage("Saved", () => chosen = "ok");
            Do("wait 0.6");
            // With no negative action or labels given, the negative button is hidden and the
            // positive one is labelled "Yes".
            Assert.False(single.NegativeButtonControl.gameObject.activeSelf);
            Assert.Equal("Yes", single.PositiveButtonControl.GetComponentInChildren<Text>().text);
            // Start confirms the single-button box, runs its action and closes it.
            Do("Start");
            Assert.True(chosen == "ok" && single == null);
        }

        [Fact]
        public void MessageBoxScrollsAtMostOnceEverySixFrames()
        {
            Start("Level1");
            var box = AtomicMessagebox.ShowMessage("Long text");
            var bar = box.AtomicScrollbar;
            Do("wait 0.1");
            Assert.False(bar.ButtonArrowUp.gameObject.activeSelf);
            Do("hold Down", "wait 0.2");
            // About ten frames of holding give two steps of 0.1 (1 to 0.8), each with a
            // MenuItemFocused sound, so a step cannot repeat on every frame.
            Assert.Equal(0.8f, box.ControlScrollbar.value, 3);
            Assert.Equal(2, CountPrinted("sound: MenuItemFocused"));
            Do("wait 1.4");
            // After 1.6 s in all the bar reaches 0 and stops there, and the down arrow is hidden
            // at that end.
            Assert.Equal(0f, box.ControlScrollbar.value);
            Assert.False(bar.ButtonArrowDown.gameObject.activeSelf);
            Do("hold Up");
            // A single step up (0 to 0.1) leaves the ends, so both arrows show.
            Assert.Equal(0.1f, box.ControlScrollbar.value, 3);
            Assert.True(bar.ButtonArrowDown.gameObject.activeSelf && bar.ButtonArrowUp.gameObject.activeSelf);
        }

        [Fact]
        public void TextTakesItsStyleByFocusAndLogsAMissingStyle()
        {
            Start("WorldMap");
            Do("Start");
            var focused = Find("Continue").GetComponentInChildren<Text>();
            var other = Find("ReturnToMainMenu").GetComponentInChildren<Text>();
            Assert.Equal(Yellow, focused.color);
            Assert.Equal(18, focused.fontSize);
            Assert.Same(Resources.Load<Font>("Fonts/Main"), focused.font);
            Assert.Equal(Color.black, focused.GetComponent<Shadow>().effectColor);
            Assert.Equal(Grey, other.color);

            // 99 is used here as a style id with no style defined.
            other.GetComponent<AtomicText>().StyleId = (AtomicTextStyleId)99;
            Do("wait 0.02");
            Assert.True(Printed("ERROR: Problem with AtomicText \"ReturnToMainMenu\""));
            // A missing style is logged with the object's name in quotes, and the text keeps its
            // previous colour.
            Assert.Equal(Grey, other.color);
        }

        [Fact]
        public void FocusedLookFollowsTheFocusAndWorldMapMenuClosesOrReturns()
        {
            // These saved values make the boss-rush weapon rows appear in the main menu.
            SaveGameDataContainer.BossrushAllowed = 1;
            SaveGameDataContainer.BossrushRecords["Stone"] = TimeSpan.FromMinutes(2);
            Start("MainMenu");
            Do("wait 0.1");
            var stone = Find("Stone").GetComponentInChildren<AtomicImage>().GetComponent<Image>();
            var axe = Find("Axe").GetComponentInChildren<AtomicImage>().GetComponent<Image>();
            // Resources.Load caches a placeholder per type and path, so loading the same path
            // again returns the same instance and Assert.Same can compare sprites and fonts.
            Assert.Same(Resources.Load<Sprite>("Sprites/StoneIconFocused"), stone.sprite);
            Do("Down");
            Assert.Same(Resources.Load<Sprite>("Sprites/StoneIcon"), stone.sprite);
            Assert.Same(Resources.Load<Sprite>("Sprites/AxeIconFocused"), axe.sprite);

            Start("WorldMap");
            Do("Start", "Down");
            Assert.Equal(Grey, Find("Continue").GetComponentInChildren<Text>().color);
            Assert.Equal(Yellow, Find("ReturnToMainMenu").GetComponentInChildren<Text>().color);
            // Attack_B closes the pause menu and unpauses the game.
            Do("Attack_B");
            Assert.False(PauseManager.GameIsPaused);
            Assert.Null(Find("Continue"));
            // Confirming Return to Main Menu writes save slot 0, and after 1.2 s MainMenu is
            // loaded.
            Do("Start", "Down", "Jump_C", "wait 1.2");
            Assert.True(File.Exists(Path.Combine(this.Folder, "UserData", "Saves", "GameSave0.sav")));
            Assert.Equal("MainMenu", Application.loadedLevelName);
        }

        [Fact]
        public void ScrollViewPagesToTheFocusedRowAndHidesArrowsAtTheEnds()
        {
            SaveGameDataContainer.BossrushAllowed = 1;
            foreach (var weapon in new[] { "Stone", "Axe", "Arrows" })
            {
                SaveGameDataContainer.BossrushRecords[weapon] = TimeSpan.FromMinutes(2);
            }

            Start("MainMenu");
            Do("wait 0.1");
            var content = Find("Content").transform;
            var arrows = Object.FindObjectOfType<AutoHideScrollbarArrows>();
            Assert.True(!arrows.ArrowUp.activeSelf && arrows.ArrowDown.activeSelf);
            Do("Down");
            // The first move stays within the visible rows, so the content does not scroll.
            Assert.Equal(0f, content.localPosition.y);
            Do("Down", "Down");
            Assert.Equal("Boomerang", FocusManager.Instance.SelectedObject.name);
            // Reaching Boomerang scrolls the content by 80 so that the row is visible; at the
            // bottom, only the up arrow shows.
            Assert.Equal(80f, content.localPosition.y);
            Assert.True(arrows.ArrowUp.activeSelf && !arrows.ArrowDown.activeSelf);
            Do("Up", "Up");
            Assert.Equal(0f, content.localPosition.y);
            // Five focus moves but only two TargetY lines: the view scrolls only when the focus
            // leaves the visible rows.
            Assert.Equal(2, CountPrinted("TargetY"));
            Assert.True(!arrows.ArrowUp.activeSelf && arrows.ArrowDown.activeSelf);
        }

        [Fact]
        public void ScrollViewIgnoresFocusOutsideItHidesArrowsWhenAllFitsAndNeedsItsRowCount()
        {
            // Boss rush locked: the focus leaves the first row for Return, outside the view.
            Start("MainMenu");
            Do("wait 0.1");
            Assert.Equal("Return", FocusManager.Instance.SelectedObject.name);
            // The content stays at 0 while the focused object is outside the view.
            Assert.Equal(0f, Find("Content").transform.localPosition.y);

            var arrows = Object.FindObjectOfType<AutoHideScrollbarArrows>();
            var bar = arrows.GetComponent<Scrollbar>();
            bar.size = 1;
            bar.value = 0.3f;
            // A handle size of 1 means all the content fits, so both arrows hide whatever the
            // value is.
            Assert.False(arrows.ArrowUp.activeSelf || arrows.ArrowDown.activeSelf);

            new GameObject("View").AddComponent<ScrollViewAutoScrollToFocused>();
            // The message names the object that lacks a row count.
            Assert.True(Printed("Rows count not set for View"));
        }

        private static string[] Code(string code)
        {
            // U, D and L map to their directions, and any other character maps to Right. For
            // example, "ULD" gives hold Ability_A, Up, Left, Down, release Ability_A, and an empty
            // code gives only the hold and the release.
            var keys = code.Select(c => c == 'U' ? "Up" : c == 'D' ? "Down" : c == 'L' ? "Left" : "Right");
            return new[] { "hold Ability_A" }.Concat(keys).Append("release Ability_A").ToArray();
        }
    }
}

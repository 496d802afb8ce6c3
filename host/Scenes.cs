// Stand-in for the game's scene files: the host builds each scene in code, with the game's own
// components and their fields set as a scene file would set them. Art, sounds and fonts are blank
// placeholders served by the engine stand-in's Resources.
namespace GameHost
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Assets.BelnoFen.Scripts.Audio;
    using Assets.BelnoFen.Scripts.Bootstrap;
    using Assets.BelnoFen.Scripts.Camera;
    using Assets.BelnoFen.Scripts.Controllers.Effects;
    using Assets.BelnoFen.Scripts.Controllers.Movements;
    using Assets.BelnoFen.Scripts.Controllers.Movements.EnemiesMovementControllers;
    using Assets.BelnoFen.Scripts.DataObjects;
    using Assets.BelnoFen.Scripts.DataObjects.CharacterObjects;
    using Assets.BelnoFen.Scripts.Enums;
    using Assets.BelnoFen.Scripts.Helpers;
    using Assets.BelnoFen.Scripts.Interfaces;
    using Assets.BelnoFen.Scripts.Models.Enemies;
    using Assets.BelnoFen.Scripts.Models.Enemies.Bosses;
    using Assets.BelnoFen.Scripts.Models.Enemies.Bosses.E1BOSS_LavaDragon;
    using Assets.BelnoFen.Scripts.Models.Enemies.Bosses.E2BOSS_FIsh;
    using Assets.BelnoFen.Scripts.Models.Enemies.Bosses.E3BOSS_Snake;
    using Assets.BelnoFen.Scripts.Models.Enemies.Bosses.E4BOSS_Head;
    using Assets.BelnoFen.Scripts.Models.Items;
    using Assets.BelnoFen.Scripts.Models.Player;
    using Assets.BelnoFen.Scripts.Models.Player.Mounts;
    using Assets.BelnoFen.Scripts.SceneManagers;
    using Assets.BelnoFen.Scripts.SceneManagers.Shop;
    using Assets.BelnoFen.Scripts.Speedrun;
    using Assets.BelnoFen.Scripts.UI;
    using Assets.BelnoFen.Scripts.UI.Controls;
    using Assets.BelnoFen.Scripts.UI.Localization;
    using UnityEngine;
    using UnityEngine.UI;
    using Object = UnityEngine.Object;

    /// <summary>
    /// Builds every scene in code as a callback registered with Host. The objects made once by
    /// MakePrefabs are kept in the static fields below and read by the scene builders, so
    /// RegisterAll must run before any builder is invoked.
    /// </summary>
    public static class Scenes
    {
        /// <summary>
        /// Start loads save slot 0 and sets CurrentSceneId only for these scene names.
        /// </summary>
        public static readonly string[] Levels = { "Level1", "Shop", "BossLava", "BossFish", "BossSnake", "BossHead" };

        /// <summary>
        /// The order matters: eggs is built in this order, and Level1's cheat list takes the first
        /// six, which leaves out "Plesio".
        /// </summary>
        private static readonly string[] MountNames = { "Chicken", "Dino", "Duck", "Goat", "Squirrel", "Mech", "Plesio" };

        /// <summary>
        /// Handed to every scene's GameLoader as its global objects: music, screenshots, controls,
        /// text styles and focus.
        /// </summary>
        private static Object[] globalPrefabs;

        /// <summary>
        /// Handed to every scene's GameLoader as per-level objects. It holds only the pick-up
        /// effect.
        /// </summary>
        private static Object[] perLevelPrefabs;

        private static PlayerModel playerPrefab;

        private static PlayerGUIController guiPrefab;

        private static GameObject bossGuiPrefab;

        /// <summary>
        /// Weapon prefabs keyed by name: "Stone", "Axe", "Arrows" and "Boomerang".
        /// </summary>
        private static Dictionary<string, ThrowingWeaponModel> weapons;

        /// <summary>
        /// One egg prefab per mount, in MountNames order.
        /// </summary>
        private static GameObject[] eggs;

        /// <summary>
        /// Starts the program on a scene, as the game's menus (not part of these scripts) would
        /// have set the session up: records read; for a level or the world map, save slot 0
        /// loaded and, for a level, the session's scene id; course 0 or 1 starts a timed run.
        /// </summary>
        public static void Start(string scene, int course = -1)
        {
            // Host is reset first, and prefabs and scenes are then registered again. The records
            // and any timed-run session are set before LoadFirstScene, so a level builder that
            // calls SpeedrunTimer already sees the session.
            Host.Reset();
            RegisterAll();
            SaveGameUtility.LoadModsRecordsData();
            if (course >= 0)
            {
                GameSessionModel.SpeedrunSession = new SpeedrunSession(course);
                if (course == 1)
                {
                    // Course 1, which is what "--bossrush" passes, starts the run with the Stone
                    // weapon.
                    GameSessionModel.SpeedrunSession.PlayerWeapon = weapons["Stone"];
                }
            }

            Host.LoadFirstScene(scene);
            // MainMenu and SpeedrunFinalScreen load no save. WorldMap loads one but gets a null
            // CurrentSceneId because it is not in Levels.
            if (Levels.Contains(scene) || scene == "WorldMap")
            {
                GameSessionModel.GameSlotId = 0;
                SaveGameUtility.Load();
                GameSessionModel.CurrentSceneId = Levels.Contains(scene) ? scene : null;
            }
        }

        public static void RegisterAll()
        {
            // Prefabs come first because each builder reads the static fields that MakePrefabs
            // fills.
            MakePrefabs();
            Host.RegisterScene("MainMenu", MainMenu);
            Host.RegisterScene("WorldMap", WorldMap);
            Host.RegisterScene("Level1", Level1);
            Host.RegisterScene("Shop", Shop);
            Host.RegisterScene("BossLava", BossLava);
            Host.RegisterScene("BossFish", BossFish);
            Host.RegisterScene("BossSnake", BossSnake);
            Host.RegisterScene("BossHead", BossHead);
            Host.RegisterScene("SpeedrunFinalScreen", SpeedrunFinalScreen);
        }

        private static Sprite Art(string name)
        {
            // Every sprite is looked up as "Sprites/" plus a name. Callers often pass the object's
            // own name, so the object name and the sprite key match.
            return Resources.Load<Sprite>("Sprites/" + name);
        }

        private static GameObject Make(string name, GameObject parent = null, float x = 0, float y = 0)
        {
            // With no parent this is a new root object, so its local position is also its world
            // position. With a parent it is a child made through Host.NewChild, placed relative to
            // that parent.
            var go = parent == null ? new GameObject(name) : Host.NewChild(parent, name);
            go.transform.localPosition = new Vector3(x, y);
            return go;
        }

        private static GameObject Body(string name, GameObject parent, float x, float y, string tag = "Untagged")
        {
            var go = Make(name, parent, x, y);
            go.tag = tag;
            // The sprite is looked up by the object's name, and the collider is a trigger. Enemy
            // later checks for this SpriteRenderer so that it does not add a second one.
            go.AddComponent<SpriteRenderer>().sprite = Art(name);
            go.AddComponent<BoxCollider2D>().isTrigger = true;
            return go;
        }

        private static Animator Animate(GameObject go, string defaultState)
        {
            var animator = go.AddComponent<Animator>();
            animator.DefaultState = defaultState;
            return animator;
        }

        /// <summary>
        /// Adds a Text plus an AtomicText whose StyleId picks one of the style sets that
        /// MakePrefabs registers with the AtomicTextStylesManager.
        /// </summary>
        private static Text Label(GameObject parent, string name, string text, AtomicTextStyleId style = AtomicTextStyleId.Default)
        {
            var go = Make(name, parent);
            var label = go.AddComponent<Text>();
            label.text = text;
            go.AddComponent<AtomicText>().StyleId = style;
            return label;
        }

        private static Button MakeButton(GameObject parent, string name, Action onClick, float y = 0)
        {
            var go = Make(name, parent, 0, y);
            // Every button is 100 by 40. Callers stack buttons 40 apart in y.
            go.AddComponent<RectTransform>().sizeDelta = new Vector2(100, 40);
            go.AddComponent<Image>();
            var button = go.AddComponent<Button>();
            if (onClick != null)
            {
                // A null onClick leaves the button with no listener. Such buttons are driven by
                // their owner, or they only take focus.
                button.onClick.AddListener(() => onClick());
            }

            // The button's label is a child named "Label" that shows the button's name.
            // MakeMessagebox finds this Text with GetComponentInChildren to localize it.
            Label(go, "Label", name, AtomicTextStyleId.Button);
            return button;
        }

        private static AtomicTextStyle Style(Color text, AtomicFontStyleId font)
        {
            // Every style has a black shadow. Only the text colour and the font differ between
            // styles.
            return new AtomicTextStyle { TextColor = text, ShadowColor = Color.black, FontStyleId = font };
        }

        private static void MakePrefabs()
        {
            // Engine-wide objects the loader makes once: music, screenshots, UI prefabs, text
            // styles, focus.
            var music = Host.NewPrefab("MusicManager");
            music.AddComponent<AudioSource>();
            music.AddComponent<DinocideMusicManager>();

            var screenshots = Host.NewPrefab("ScreenshotWatcher");
            screenshots.AddComponent<ScreenshotWatcher>();

            var notice = Host.NewPrefab("ScreenshotCapturedMessage");
            notice.AddComponent<ScreenshotCapturedMessage>();
            notice.AddComponent<Text>().text = "Screenshot captured";

            var controls = Host.NewPrefab("ControlsPrefabs");
            var controlsPrefabs = controls.AddComponent<ControlsPrefabs>();
            controlsPrefabs.MessageboxPrefab = MakeMessagebox();
            controlsPrefabs.ScreenshotCapturedMessagePrefab = notice;

            var styles = Host.NewPrefab("TextStyles").AddComponent<AtomicTextStylesManager>();
            styles.FontStyles = new[]
            {
                new AtomicFontStyleSet { FontStyleId = AtomicFontStyleId.Main, Font = Resources.Load<Font>("Fonts/Main"), FontStyle = FontStyle.Normal },
                new AtomicFontStyleSet { FontStyleId = AtomicFontStyleId.Title, Font = Resources.Load<Font>("Fonts/Title"), FontStyle = FontStyle.Bold },
            };
            var yellow = new Color(1, 0.9f, 0.2f);
            // There is one set per style id the scenes use. The active look is yellow in every set
            // except Record, which is green. The inactive look is white, except Button, which is
            // grey.
            styles.Styles = new[]
            {
                new AtomicTextStyleSet { StyleId = AtomicTextStyleId.Default, FontSize = 14, ActiveStyle = Style(yellow, AtomicFontStyleId.Main), InactiveStyle = Style(Color.white, AtomicFontStyleId.Main) },
                new AtomicTextStyleSet { StyleId = AtomicTextStyleId.Title, FontSize = 32, ActiveStyle = Style(yellow, AtomicFontStyleId.Title), InactiveStyle = Style(Color.white, AtomicFontStyleId.Title) },
                new AtomicTextStyleSet { StyleId = AtomicTextStyleId.Button, FontSize = 18, ActiveStyle = Style(yellow, AtomicFontStyleId.Main), InactiveStyle = Style(new Color(0.5f, 0.5f, 0.5f), AtomicFontStyleId.Main) },
                new AtomicTextStyleSet { StyleId = AtomicTextStyleId.Record, FontSize = 14, ActiveStyle = Style(new Color(0, 1, 0), AtomicFontStyleId.Main), InactiveStyle = Style(Color.white, AtomicFontStyleId.Main) },
            };

            var focus = Host.NewPrefab("FocusManager");
            focus.AddComponent<FocusManager>();

            globalPrefabs = new Object[] { music, screenshots, controls, styles.gameObject, focus };

            var pickUpEffect = Host.NewPrefab("PickUpEffect");
            pickUpEffect.AddComponent<EffectPickUpItemController>();
            perLevelPrefabs = new Object[] { pickUpEffect };

            var projectile = Host.NewPrefab("Projectile");
            projectile.AddComponent<SpriteRenderer>().sprite = Art("Projectile");
            projectile.AddComponent<BoxCollider2D>().isTrigger = true;
            projectile.AddComponent<Rigidbody2D>().gravityScale = 0;
            // All four weapons share this one projectile prefab.
            var projectileModel = projectile.AddComponent<WeaponProjectile>();

            weapons = new Dictionary<string, ThrowingWeaponModel>();
            // Each tuple is (name, price, energy cost). Stone costs 0.
            foreach (var data in new[] { ("Stone", 0, 5f), ("Axe", 5, 10f), ("Arrows", 8, 10f), ("Boomerang", 10, 15f) })
            {
                var weapon = Weapon(Host.NewPrefab(data.Item1), data.Item1, data.Item2, data.Item3);
                weapon.ProjectilePrefab = projectileModel;
                weapons[data.Item1] = weapon;
                // Registered under "Prefabs/Weapons/" plus the name, so a Resources load by that
                // path returns this weapon's object.
                Host.RegisterResource("Prefabs/Weapons/" + data.Item1, weapon.gameObject);
            }

            // Each tuple is (name, price, satiety). Foods are registered under "Prefabs/Food/"
            // plus the name.
            foreach (var data in new[] { ("Berry", 1, 10f), ("Fish", 2, 20f), ("Meat", 3, 40f), ("Cake", 5, 60f) })
            {
                var food = Host.NewPrefab(data.Item1);
                Food(food, data.Item2, data.Item3);
                Host.RegisterResource("Prefabs/Food/" + data.Item1, food);
            }

            // The player has 100 health. Each mount made below gets 150.
            playerPrefab = Character<PlayerModel>(Host.NewPrefab("Player"), "Player", 100);
            var cloud = Host.NewChild(playerPrefab.gameObject, "DeathCloud");
            // The death cloud starts inactive, with "Hidden" as its default animation state.
            Animate(cloud, "Hidden");
            cloud.SetActive(false);
            playerPrefab.DeathCloud = cloud;

            // Each mount gets a character prefab and an egg prefab named after it plus "Egg".
            // Every egg shares the "Egg" sprite, costs 4 and hatches its own mount.
            eggs = MountNames.Select(name =>
            {
                var mount = Character<MountModel>(Host.NewPrefab(name), name, 150);
                var egg = Host.NewPrefab(name + "Egg");
                egg.AddComponent<SpriteRenderer>().sprite = Art("Egg");
                egg.AddComponent<BoxCollider2D>().isTrigger = true;
                var eggModel = egg.AddComponent<EggModel>();
                eggModel.DataObject = new EggDataObject { Price = 4 };
                eggModel.MountPrefab = mount.gameObject;
                Host.RegisterResource("Prefabs/Eggs/" + egg.name, egg);
                return egg;
            }).ToArray();

            var gui = Host.NewPrefab("PlayerGUI");
            guiPrefab = gui.AddComponent<PlayerGUIController>();
            // The GUI prefab's gem counter is a Text on a child named "Gems".
            guiPrefab.GemsText = Host.NewChild(gui, "Gems").AddComponent<Text>();

            bossGuiPrefab = Host.NewPrefab("BossGUI");
            // The boss GUI carries only a Slider on a child named "HealthBar". BossLevel hands
            // this object to each boss level manager.
            Host.NewChild(bossGuiPrefab, "HealthBar").AddComponent<Slider>();
        }

        private static ThrowingWeaponModel Weapon(GameObject go, string name, int price, float energyCost)
        {
            // The tag "PlayerWeapon" is set on every weapon. The icon sprite is the weapon name
            // plus "Icon".
            go.tag = "PlayerWeapon";
            go.AddComponent<SpriteRenderer>().sprite = Art(name);
            go.AddComponent<BoxCollider2D>().isTrigger = true;
            var weapon = go.AddComponent<ThrowingWeaponModel>();
            weapon.AbstractWeaponDataObject = new WeaponDataObject { Name = name, Price = price, EnergyCost = energyCost };
            weapon.AbstractWeaponDataObjectIcon = Art(name + "Icon");
            return weapon;
        }

        private static void Food(GameObject go, int price, float satiety)
        {
            go.AddComponent<SpriteRenderer>().sprite = Art(go.name);
            go.AddComponent<BoxCollider2D>().isTrigger = true;
            go.AddComponent<FoodModel>().DataObject = new FoodDataObject { Price = price, Satiety = satiety };
        }

        /// <summary>
        /// The constraint lets one builder make both the player and the MountModel mounts. Unlike
        /// Body, the collider here is not a trigger, and a Rigidbody2D with default gravity is
        /// added.
        /// </summary>
        private static T Character<T>(GameObject go, string name, float health)
            where T : PlayerModel
        {
            go.tag = "Player";
            go.AddComponent<SpriteRenderer>().sortingLayerName = "Player";
            go.AddComponent<BoxCollider2D>();
            go.AddComponent<Rigidbody2D>();
            Animate(go, "Idle");
            go.AddComponent<EffectBlinkController>();
            go.AddComponent<PlayerMovementController>();
            var model = go.AddComponent<T>();
            // Health starts full. Energy starts at 100 and recovers by 10 per second for every
            // character.
            model.DataObject = new CharacterPlayer
            {
                Name = name, Health = health, HealthMax = health, Energy = 100, EnergyRecoverPerSecond = 10,
            };
            return model;
        }

        /// <summary>
        /// Adds a sprite and a trigger collider only when the object has no SpriteRenderer yet, so
        /// objects already made with Body keep their own. Health starts at its maximum.
        /// </summary>
        private static T Enemy<T>(GameObject go, int damage, float health, string tag = "Enemy")
            where T : EnemyModel
        {
            go.tag = tag;
            if (go.GetComponent<SpriteRenderer>() == null)
            {
                go.AddComponent<SpriteRenderer>().sprite = Art(go.name);
                go.AddComponent<BoxCollider2D>().isTrigger = true;
            }

            var enemy = go.AddComponent<T>();
            enemy.DataObject = new CharacterEnemy { Damage = damage, HealthMax = health, Health = health };
            return enemy;
        }

        private static AtomicMessagebox MakeMessagebox()
        {
            var root = Host.NewPrefab("Messagebox");
            var box = root.AddComponent<AtomicMessagebox>();
            box.InputDelay = 0.5f;
            // The message text is a child of the box root, as are the scroll view and scrollbar
            // below.
            box.TextControl = Make("Text", root).AddComponent<Text>();

            var scroll = Make("ScrollView", root);
            box.ControlScrollRect = scroll.AddComponent<ScrollRect>();
            var scrollbar = Make("Scrollbar", root);
            box.ControlScrollbar = scrollbar.AddComponent<Scrollbar>();
            box.ControlScrollbar.size = 0.5f;
            box.ControlScrollbar.value = 1;
            box.AtomicScrollbar = scrollbar.AddComponent<AtomicScrollbar>();
            box.AtomicScrollbar.AutoHideArrows = true;
            // The arrow buttons have no listeners. They are handed to AtomicScrollbar, which has
            // AutoHideArrows set.
            box.AtomicScrollbar.ButtonArrowUp = MakeButton(scrollbar, "ArrowUp", null);
            box.AtomicScrollbar.ButtonArrowDown = MakeButton(scrollbar, "ArrowDown", null);

            // The box reads the confirm keys itself, so its buttons carry no click listeners.
            box.PositiveButtonControl = MakeButton(root, "Positive", null);
            // The Yes and No keys are attached to each button's child label, so the localized text
            // replaces the button's name.
            box.PositiveButtonControl.GetComponentInChildren<Text>().gameObject.AddComponent<AtomicLocalizeText>().Key = UILocalizationKeys.Button_Yes;
            box.NegativeButtonControl = MakeButton(root, "Negative", null);
            box.NegativeButtonControl.GetComponentInChildren<Text>().gameObject.AddComponent<AtomicLocalizeText>().Key = UILocalizationKeys.Button_No;
            return box;
        }

        private static void Bootstrap()
        {
            // Every scene builder calls this first, so each scene starts with a GameLoader holding
            // the same global and per-level lists.
            var loader = Make("Bootstrap").AddComponent<GameLoader>();
            loader.GlobalObjectsPrefabs = globalPrefabs;
            // These lists are empty arrays rather than null, so the loader gets a list with
            // nothing in it.
            loader.PerLevelBeforeGlobalPrefabs = new Object[0];
            loader.PerLevelEditorOnlyPrefabs = new Object[0];
            loader.PerLevelPrefabs = perLevelPrefabs;
        }

        /// <summary>
        /// Makes a 16:9 orthographic camera. orthographicSize is half the view height, so a size of
        /// 10 shows 20 units high and about 35.6 wide, centred on (x, y).
        /// </summary>
        private static UnityEngine.Camera MainCamera(float x, float y, float size, bool follow)
        {
            var go = Make("MainCamera", null, x, y);
            go.tag = "MainCamera";
            var camera = go.AddComponent<UnityEngine.Camera>();
            camera.orthographicSize = size;
            camera.aspect = 16f / 9;
            if (follow)
            {
                // Only Level1 asks for a camera that follows.
                go.AddComponent<CameraMovementController>();
            }

            return camera;
        }

        private static void Spawn(MusicId music, float x, float y)
        {
            // Every spawn gives the player the Stone weapon by default, the shared GUI prefab and
            // the music chosen by the scene.
            var spawn = Make("PlayerSpawn", null, x, y).AddComponent<PlayerSpawn>();
            spawn.PlayerPrefab = playerPrefab;
            spawn.DefaultWeapon = weapons["Stone"];
            spawn.GUIManagerPrefab = guiPrefab;
            spawn.LevelMusic = music;
        }

        /// <summary>
        /// The level timer and its GUI belong to a level only while a timed run goes on.
        /// </summary>
        private static void SpeedrunTimer()
        {
            // The check runs while the scene is being built, so it depends on the session Start
            // set up before the scene loaded.
            if (GameSessionModel.SpeedrunSession == null)
            {
                return;
            }

            Make("SpeedrunTimer").AddComponent<LevelSpeedrunTimer>();
            var gui = Make("SpeedrunGUI");
            gui.AddComponent<SpeedrunGUICotroller>().TimeTextControl = Make("Time", gui).AddComponent<Text>();
        }

        private static BossLevelManager BossLevel(BossModel boss, bool water = false)
        {
            // Wires the boss, the shared boss GUI and the water flag, and adds the timed-run
            // objects when a run is active. Each boss scene calls this last.
            var manager = Make("BossLevelManager").AddComponent<BossLevelManager>();
            manager.Boss = boss;
            manager.BossGUI = bossGuiPrefab;
            manager.EnableWater = water;
            SpeedrunTimer();
            return manager;
        }

        private static BossModel Boss(string name, float x, float y, float health, string defaultState)
        {
            // The boss is a Body tagged "Boss", with an animator and blink effect, and deals 20
            // damage.
            var go = Body(name, null, x, y, "Boss");
            Animate(go, defaultState);
            go.AddComponent<EffectBlinkController>();
            return Enemy<BossModel>(go, 20, health, "Boss");
        }

        private static void MainMenu()
        {
            Bootstrap();
            MainCamera(0, 0, 10, false);
            // The main menu also spawns a player, with main-menu music.
            Spawn(MusicId.MainMenu, 0, 0);
            var canvas = Make("Canvas");
            Label(canvas, "Title", "Main menu", AtomicTextStyleId.Title);
            var record = Make("SpeedrunRecord", canvas);
            // The record text starts empty.
            record.AddComponent<SpeedrunRecord>().recordField = Label(record, "Time", string.Empty, AtomicTextStyleId.Record);

            var bossrush = Make("Bossrush", canvas);
            var observer = bossrush.AddComponent<BossrushModObserver>();
            observer.LockMessage = Label(bossrush, "LockMessage", "Finish the game to unlock boss rush");
            observer.RecordField = Make("Record", bossrush);
            var recordText = Label(observer.RecordField, "Time", string.Empty, AtomicTextStyleId.Record);
            observer.IconHolder = Make("Icons", bossrush);
            // Return sits 200 below the list and has no listener.
            var returnButton = MakeButton(bossrush, "Return", null, -200);

            // The rows stay outside IconHolder, which the lock hides: locked, they show the
            // locked icon and send the focus to Return.
            var view = Make("ScrollView", bossrush);
            view.AddComponent<RectTransform>().sizeDelta = new Vector2(100, 80);
            var scrollRect = view.AddComponent<ScrollRect>();
            var content = Make("Content", view);
            scrollRect.content = content.AddComponent<RectTransform>();
            // The content is 160 high for four 40-high rows. The 80-high view shows two of them,
            // which matches VisibleRowsCount.
            scrollRect.content.sizeDelta = new Vector2(100, 160);
            view.AddComponent<ScrollViewAutoScrollToFocused>().VisibleRowsCount = 2;

            var scrollbar = Make("Scrollbar", bossrush);
            scrollRect.verticalScrollbar = scrollbar.AddComponent<Scrollbar>();
            scrollRect.verticalScrollbar.size = 0.5f;
            scrollRect.verticalScrollbar.value = 1;
            var arrows = scrollbar.AddComponent<AutoHideScrollbarArrows>();
            arrows.ArrowUp = Make("ArrowUp", scrollbar);
            arrows.ArrowDown = Make("ArrowDown", scrollbar);

            // Each row is named after its weapon (its record's key) and needs the record of the
            // weapon before it.
            BaseWeaponModel required = null;
            var rows = new List<GameObject>();
            foreach (var name in new[] { "Stone", "Axe", "Arrows", "Boomerang" })
            {
                // Rows sit at y 0, -40, -80 and -120 inside the content.
                var row = MakeButton(content, name, null, -40 * rows.Count).gameObject;
                var holder = row.AddComponent<BossrushWeaponHolder>();
                // Stone, the first row, gets a null requirement.
                holder.RequirementWeapon = required;
                holder.Icon = Make("Icon", row).AddComponent<Image>();
                // The focus look is an image of its own, so it does not cover the lock icon.
                var frame = Make("Frame", row);
                frame.AddComponent<Image>();
                var atomicImage = frame.AddComponent<AtomicImage>();
                atomicImage.SpriteFocused = Art(name + "IconFocused");
                atomicImage.SpriteUnfocused = Art(name + "Icon");
                holder.Selector = Make("Selector", row).AddComponent<Image>();
                holder.LockedIcon = Art("Locked");
                holder.UnlockedIcon = Art(name + "Icon");
                holder.RecordField = recordText;
                holder.ReturnButton = returnButton.gameObject;
                // The requirement is updated only after the row is built, so each row needs the
                // weapon of the row before it. For example, Axe requires Stone and Boomerang
                // requires Arrows.
                required = weapons[name];
                rows.Add(row);
            }

            // Stands in for the main menu's own code (not part of these scripts), which opens the
            // boss-rush list with its first row focused.
            Make("FirstFocus").AddComponent<FocusOnStart>().Target = rows[0];
        }

        private static void WorldMap()
        {
            Bootstrap();
            MainCamera(0, 0, 10, false);
            var menu = Make("WorldMapMenu").AddComponent<WorldMapMenu>();
            // The buttons call the menu's own CloseMenu and OnReturnToMainMenu methods.
            MakeButton(menu.gameObject, "Continue", menu.CloseMenu);
            MakeButton(menu.gameObject, "ReturnToMainMenu", menu.OnReturnToMainMenu, -40);
        }

        private static void Level1()
        {
            Bootstrap();
            MainCamera(0, 0, 10, true);
            var parallax = Make("ParallaxCamera");
            // The parallax controller and its second camera sit on their own object.
            parallax.AddComponent<ParallaxCameraController>().ParallaxCamera = parallax.AddComponent<UnityEngine.Camera>();
            Spawn(MusicId.Level, 0, 0);

            // The shop door is at x 10, with separate sprites for opened and closed.
            var door = Body("ShopDoor", null, 10, 0);
            var enter = door.AddComponent<ShopEnterScript>();
            enter.SpriteDoorOpened = Art("DoorOpened");
            enter.SpriteDoorClosed = Art("DoorClosed");

            var pad = Body("JumpPad", null, 5, 0);
            // The jump pad's "isActivated" animation lasts 0.5 in the animator's length units.
            Animate(pad, "Idle").SetLength("isActivated", 0.5f);
            pad.AddComponent<EffectJumpController>();

            // One gem worth 5 sits at x 3.
            Body("Gem", null, 3, 0).AddComponent<GemModel>().Value = 5;
            Food(Make("Meat", null, 7, 0), 3, 40);
            // The Axe pickup at x 12 reuses the shared projectile prefab, taken here from the Axe
            // weapon prefab.
            Weapon(Make("Axe", null, 12, 0), "Axe", 5, 10f).ProjectilePrefab = weapons["Axe"].ProjectilePrefab;
            // A plain enemy at x 15 deals 10 damage and has 30 health.
            Enemy<EnemyModel>(Make("Enemy", null, 15, 0), 10, 30);

            var cheats = Make("CheatCodes").AddComponent<CheatCodes>();
            cheats.Weapons = new BaseWeaponModel[] { weapons["Stone"], weapons["Axe"], weapons["Arrows"], weapons["Boomerang"] };
            // The first six eggs are Chicken through Mech.
            cheats.EggsObjects = eggs.Take(6).ToArray();

            // The level's pause menu: the game's one in-game menu class.
            var menu = Make("PauseMenu").AddComponent<WorldMapMenu>();
            MakeButton(menu.gameObject, "Continue", menu.CloseMenu);
            MakeButton(menu.gameObject, "ReturnToMainMenu", menu.OnReturnToMainMenu, -40);
            // The timed-run objects are added last, and only during a run.
            SpeedrunTimer();
        }

        private static void Shop()
        {
            Bootstrap();
            MainCamera(0, 0, 10, false);
            Spawn(MusicId.Store, 0, 0);
            // The exit is at x -3, left of the spawn point.
            Body("Exit", null, -3, 0).AddComponent<ShopExitScript>();

            var managerObject = Make("ShopLevelManager");
            var manager = managerObject.AddComponent<ShopLevelManager>();
            manager.TextControlNotEnoughMoney = Label(managerObject, "NotEnoughMoney", "Not enough money");
            // Three shop slots are children of the manager, at x 3, 6 and 9. Each has its price
            // Text on a "PriceTag" child.
            manager.ShopSlots = Enumerable.Range(1, 3).Select(i =>
            {
                var slot = Body("Slot" + i, managerObject, 3 * i, 0);
                var shopSlot = slot.AddComponent<ShopSlot>();
                shopSlot.PriceText = Make("Price", Make("PriceTag", slot)).AddComponent<Text>();
                return shopSlot;
            }).ToArray();
        }

        private static void BossLava()
        {
            Bootstrap();
            MainCamera(10, 5, 10, false);
            Spawn(MusicId.Boss, 0, 0);
            var boss = Boss("LavaDragon", 20, 5, 100, "Idle");
            var animator = boss.GetComponent<Animator>();
            // The dragon starts in "Entry". Event times below share the length units set by
            // SetLength.
            animator.Play("Entry");
            animator.SetLength("Entry", 1);
            animator.SetLength("FireFireball", 1);
            // A single shot fires halfway through the 1-long "FireFireball" state.
            animator.AddEvent("FireFireball", 0.5f, "FireFireball");
            animator.SetLength("FireThreeFireballs", 2);
            // Three events fall inside the 2-long state, at 0.5, 1 and 1.5, so one play of
            // "FireThreeFireballs" fires three fireballs.
            foreach (var time in new[] { 0.5f, 1f, 1.5f })
            {
                animator.AddEvent("FireThreeFireballs", time, "FireFireball");
            }

            animator.SetLength("MoveLeft", 2);
            animator.SetLength("MoveRight", 2);

            var behaviour = boss.gameObject.AddComponent<LavaDragonBehaviour>();
            var eye = Make("Eye", boss.gameObject, -1, 2);
            behaviour.EyeAnimator = Animate(eye, "Open");
            behaviour.EyeAnimator.SetLength("Blink", 0.3f);
            behaviour.EyeAnimator.SetLength("RoundEye", 0.5f);
            behaviour.HeadAnimator = Animate(Make("Head", boss.gameObject), "Still");
            behaviour.HeadAnimator.SetLength("HeadShake", 0.5f);
            behaviour.HeadAnimator.SetLength("HeadSmoke", 0.5f);
            // Fireballs spawn at (-3, 1) from the dragon, on the side facing the player's spawn at
            // x 0.
            behaviour.FireballSpawnLocation = Make("FireballSpawn", boss.gameObject, -3, 1).transform;

            var fireball = Host.NewPrefab("Fireball");
            fireball.AddComponent<SpriteRenderer>().sprite = Art("Fireball");
            fireball.AddComponent<BoxCollider2D>().isTrigger = true;
            behaviour.PrefabFireball = fireball.AddComponent<BossFireball>();

            var tongue = Make("Tongue", boss.gameObject, -3, 0).AddComponent<LavaDragonTongue>();
            tongue.SegmentsCount = 10;
            // Two segment configs with equal coefficients: the base first, then the tip, which has
            // the smaller radius.
            tongue.TongueSegmentConfigs = new[]
            {
                new TongueSegmentConfig { CountCoefficient = 0.5f, Radius = 0.5f, Sprite = Art("TongueBase") },
                new TongueSegmentConfig { CountCoefficient = 0.5f, Radius = 0.3f, Sprite = Art("TongueTip") },
            };
            tongue.TimeAttackDuration = 1.5f;
            tongue.TimeIdleDuration = 1;
            tongue.OffsetXMax = 2;
            tongue.WaveCoefficientMin = 0.2f;
            tongue.WaveCoefficientMax = 1;
            tongue.SpeedWave = 3;
            behaviour.LavaDragonTongue = tongue;
            BossLevel(boss);
        }

        private static void BossFish()
        {
            Bootstrap();
            // The view spans x 0..58 and y 9..33: the fish's passes leave it at both sides.
            var camera = MainCamera(29, 21, 12, false);
            camera.aspect = 29f / 12;
            Spawn(MusicId.Boss, 29, 15);
            // The fish starts at (56, 30), inside the view near its top right. With gravity off,
            // it moves only as its behaviour drives it.
            var boss = Boss("Fish", 56, 30, 100, "Swim");
            var fish = boss.gameObject;
            fish.AddComponent<Rigidbody2D>().gravityScale = 0;
            var behaviour = fish.AddComponent<FishBehaviour>();
            behaviour.Cannons = Make("Cannons", fish);
            // The two cannons sit below the fish at (-1, -1) and (1, -1) under the "Cannons"
            // object.
            Make("Cannon1", behaviour.Cannons, -1, -1);
            Make("Cannon2", behaviour.Cannons, 1, -1);
            behaviour.Fan = Make("Fan", fish);
            // The fan starts inactive, as does no other fish part.
            behaviour.Fan.SetActive(false);
            behaviour.FishEggsSpawn = Make("EggsSpawn", fish, 0, -2);

            var ball = Host.NewPrefab("CannonBall");
            ball.AddComponent<Rigidbody2D>().gravityScale = 0;
            // A cannonball is an enemy with 10 damage and 1 health.
            Enemy<EnemyModel>(ball, 10, 1);
            behaviour.CannonBall = ball;

            var smallFish = Host.NewPrefab("SmallFish");
            Animate(smallFish, "Swim");
            Enemy<EnemySmallFish>(smallFish, 5, 10);
            var egg = Host.NewPrefab("FishEgg");
            // Each fish egg holds the small-fish prefab.
            Enemy<SmallFishEgg>(egg, 5, 10).SmallFishGameObject = smallFish;
            behaviour.FishEgg = egg;
            // Only the fish level turns water on.
            BossLevel(boss, true);
        }

        private static void BossSnake()
        {
            Bootstrap();
            MainCamera(25, 15, 15, false);
            Spawn(MusicId.Boss, 20, 5);
            var boss = Boss("Snake", 44, 23, 100, "Idle");
            var behaviour = boss.gameObject.AddComponent<SnakeBeheaviour>();
            behaviour.Tongue = Make("Tongue", boss.gameObject, -2, 0);
            behaviour.SnakesSpawn = Make("SnakesSpawn", boss.gameObject, -4, -5);
            behaviour.ProjectileSpawn = Make("ProjectileSpawn", boss.gameObject, -3, 0);
            behaviour.WindEffectGameObject = Make("Wind", boss.gameObject);
            behaviour.WindEffectGameObject.SetActive(false);

            // The tail is a separate root object at (5, 0), tagged "Boss", with its own blink and
            // 100 health. It is assigned to the behaviour's "Tale" field.
            var tail = Body("Tail", null, 5, 0, "Boss");
            tail.AddComponent<EffectBlinkController>();
            Enemy<EnemyModel>(tail, 15, 100, "Boss");
            behaviour.Tale = tail;

            var poison = Host.NewPrefab("PoisonShot");
            poison.AddComponent<Rigidbody2D>().gravityScale = 0;
            // The poison shot is an enemy with 10 damage, 1 health and no gravity.
            Enemy<EnemyModel>(poison, 10, 1);
            behaviour.PoisonProjectile = poison;

            var snake = Host.NewPrefab("SmallSnake");
            Enemy<EnemyModel>(snake, 5, 10);
            // Small snakes get their own movement controller on top of the enemy setup.
            snake.AddComponent<EnemySnakeMovementController>();
            behaviour.Snake = snake;
            BossLevel(boss);
        }

        private static void BossHead()
        {
            Bootstrap();
            MainCamera(28, 15, 15, false);
            Spawn(MusicId.Boss, 28, 5);
            var boss = Boss("Head", 47, 20, 100, "Idle");
            var head = boss.gameObject;
            head.AddComponent<Rigidbody2D>().gravityScale = 0;
            // Halfway through the head's "LaserBeam" state, "EnableBeam" is raised.
            head.GetComponent<Animator>().AddEvent("LaserBeam", 0.5f, "EnableBeam");
            var behaviour = head.AddComponent<E4BossBehaviour>();

            var beam = Make("Beam", head, -10, 0);
            beam.AddComponent<SpriteRenderer>().sprite = Art("Beam");
            // The beam raises "ReleaseBeamRay" at 0.2 into its "Fire" state.
            Animate(beam, "Fire").AddEvent("Fire", 0.2f, "ReleaseBeamRay");
            var laser = beam.AddComponent<LaserBeam>();
            laser.DefaultSprite = Art("Beam");
            // The ray is a trigger Body placed a further -10 from the beam. The ray and the beam
            // both start inactive.
            laser.BeamRayContainer = Body("Ray", beam, -10, 0);
            laser.BeamRayContainer.AddComponent<BeamRay>();
            laser.BeamRayContainer.SetActive(false);
            beam.SetActive(false);
            behaviour.BossBeam = beam;

            behaviour.WaveContainer = Make("Waves", null, 28, -5);
            // The container is at (28, -5), so the waves sit at world x 18, 28 and 38 and start
            // after delays of 0, 0.3 and 0.6.
            for (var i = 0; i < 3; i++)
            {
                var wave = Body("Wave" + (i + 1), behaviour.WaveContainer, -10 + 10 * i, 0);
                var swampWave = wave.AddComponent<SwampWave>();
                swampWave.Distance = 2;
                swampWave.StartDelay = 0.3f * i;
            }

            // The waves start hidden together with their container.
            behaviour.WaveContainer.SetActive(false);
            BossLevel(boss);
        }

        private static void SpeedrunFinalScreen()
        {
            Bootstrap();
            MainCamera(0, 0, 10, false);
            // The results row prefab has "Mark", "Time" and "Title" children.
            var row = Host.NewPrefab("ResultsRow").AddComponent<SpeedrunResultsRow>();
            row.ImageControlResultMark = Host.NewChild(row.gameObject, "Mark").AddComponent<Image>();
            row.TextControlTime = Host.NewChild(row.gameObject, "Time").AddComponent<Text>();
            row.TextControlTitle = Host.NewChild(row.gameObject, "Title").AddComponent<Text>();

            var screenObject = Make("FinalScreen");
            var screen = screenObject.AddComponent<SpeedrunFinalScreen>();
            // Each mark "S", "A", "B", "C" and "-" is bound to the sprite "Mark" plus the mark.
            screen.MarkSpriteArray = new[] { "S", "A", "B", "C", "-" }
                .Select(mark => new MarkSpriteBinding { Mark = mark, Sprite = Art("Mark" + mark) })
                .ToArray();
            screen.SpeedrunResultsRowPrefab = row;
            screen.ResultsVerticalGroupTransform = Make("Results", screenObject).transform;
            screen.ResultsTotalVerticalGroupTransform = Make("Total", screenObject).transform;
            // Continue calls the final screen's own click handler.
            MakeButton(screenObject, "Continue", screen.OnContinueButtonClick);
        }
    }

    /// <summary>
    /// Scene glue standing in for menu code that is not part of the game's scripts: focuses its
    /// target when the scene starts.
    /// </summary>
    public class FocusOnStart : MonoBehaviour
    {
        public GameObject Target;

        private void Start()
        {
            // Start runs once, when the object first becomes active in the scene.
            FocusManager.Focus(this.Target);
        }
    }
}

// Unity のシーンの代わり: sceneLoaded を受けて、そのシーンのオブジェクトをプロジェクトのクラスで組み立て、
// シーンが与えるフィールドの値とボタンのつながりを入れる。絵は空の Sprite。
using System.Linq;
using NendUnityPlugin.AD.Native;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Builds each scene in code when SceneManager reports it loaded. Start resets the engine,
/// registers an item button template, hooks sceneLoaded to Build and loads the scenes. Build picks
/// a builder by scene name, and each builder creates objects from small helpers (Obj, Ui, Label,
/// Btn, Box, Event, Thing), then fills the project components' fields and button listeners. The
/// room scenes share two steps. CutSceneKit makes the canvas, event objects, SaveManager, message,
/// document and cut scene. Room then adds camera, walls, player, enemy, on-screen controls and the
/// menu, and links them to the kit's parts.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Start always loads this scene, and DifficultyScreen is given FirstRoom as the scene that
    /// begins play.
    /// </summary>
    public const string First = "TitleMenu";
    public const string FirstRoom = "heya";

    /// <summary>エンジンを空にし、シーンの組み立てを sceneLoaded につなぎ、最初のシーンを読み込む</summary>
    public static void Start(string scene)
    {
        Engine.Reset();
        // The template sits at the root, 600x100, with a Button and an empty label. It is
        // registered under the resource path "Prefabs/ItemButton".
        GameObject itemButton = Ui("ItemButton", null, 0, 0, 600, 100);
        itemButton.AddComponent<Button>();
        Label(itemButton, string.Empty);
        Resources.RegisterPrefab("Prefabs/ItemButton", itemButton);
        // The handler is attached before any LoadScene call, so the first scene is built too.
        SceneManager.sceneLoaded += (s, mode) => Build(s.name);
        // Starting from another scene still builds TitleMenu's manager objects first. TitleMenu
        // itself is loaded only once.
        if (scene != First)
        {
            SceneManager.LoadScene(First);
        }
        SceneManager.LoadScene(scene);
    }

    static void Build(string scene)
    {
        // A name not listed here builds nothing, and that scene stays empty.
        switch (scene)
        {
            case "TitleMenu": TitleMenuScene(); break;
            case "DifficultyScreen": DifficultyScene(); break;
            case "SettingsScreen": SettingsScene(); break;
            case "heya": Heya(); break;
            case "yuugisitu": Yuugisitu(); break;
            case "billiard": BilliardScene(); break;
            case "room3d": Room3d(); break;
            case "Ending": EndingScene(); break;
        }
    }

    // ---- 組み立ての道具 ----

    static GameObject Obj(string name, GameObject parent = null, float x = 0, float y = 0, bool active = true)
    {
        GameObject g = new GameObject(name);
        if (parent != null)
        {
            // The parent is set before the position, so x and y are local to the parent.
            g.transform.SetParent(parent.transform, false);
        }
        g.transform.localPosition = new Vector3(x, y, 0);
        g.SetActive(active);
        return g;
    }

    /// <summary>画面の座標 (1080x1920、中心 540,960) に置く Canvas</summary>
    static GameObject Canvas(string name, int sortingOrder = 0)
    {
        // Placed at the screen centre, so children use offsets from the centre. A button at 0,-400
        // sits 400 below it.
        GameObject g = Obj(name, null, 540, 960);
        g.AddComponent<Canvas>().sortingOrder = sortingOrder;
        return g;
    }

    static GameObject Ui(string name, GameObject parent, float x, float y, float w = 100, float h = 100, bool active = true)
    {
        GameObject g = Obj(name, parent, x, y, active);
        // The Image's size gives the element its width and height, 100x100 unless given.
        g.AddComponent<Image>().size = new Vector2(w, h);
        return g;
    }

    static Text Label(GameObject parent, string text, string name = "Label")
    {
        GameObject g = Obj(name, parent);
        Text t = g.AddComponent<Text>();
        t.text = text;
        t.raycastTarget = false;
        return t;
    }

    static GameObject Btn(string name, GameObject parent, float x, float y, string text, UnityAction onClick, bool active = true)
    {
        // Each button is a 200x100 Image with a Button and a child Text named "Label". The "click"
        // command can find it by its name or by that text.
        GameObject g = Ui(name, parent, x, y, 200, 100, active);
        g.AddComponent<Button>().onClick.AddListener(onClick);
        Label(g, text);
        return g;
    }

    /// <summary>
    /// Makes `count` blank sprites, so arrays that components index by position have the expected
    /// length.
    /// </summary>
    static Sprite[] Sprites(int count) => Enumerable.Range(0, count).Select(i => new Sprite("blank")).ToArray();

    static BoxCollider2D Box(GameObject g, float w, float h, bool trigger)
    {
        BoxCollider2D box = g.AddComponent<BoxCollider2D>();
        box.size = new Vector2(w, h);
        box.isTrigger = trigger;
        return box;
    }

    static OnEvent Event(GameObject g, string dirs, params (string scene, string item, string flag, int value)[] scenes)
    {
        OnEvent e = g.AddComponent<OnEvent>();
        // Each letter of `dirs` (L, R, T, B) turns on one direction. An empty string turns all
        // four off.
        e.left = dirs.Contains('L');
        e.right = dirs.Contains('R');
        e.top = dirs.Contains('T');
        e.bottom = dirs.Contains('B');
        // Each tuple becomes the same index in four parallel arrays, so they always have equal
        // length. Desk's two tuples give cutSceneName ["Desk", "DeskAgain"] and flagValue [0, 1].
        e.cutSceneName = scenes.Select(s => s.scene).ToArray();
        e.itemName = scenes.Select(s => s.item).ToArray();
        e.flagName = scenes.Select(s => s.flag).ToArray();
        e.flagValue = scenes.Select(s => s.value).ToArray();
        return e;
    }

    // ---- 残り続けるオブジェクト (最初のシーン) ----

    static void TitleMenuScene()
    {
        Obj("FlagManager").AddComponent<FlagManager>();
        Obj("ItemManager").AddComponent<ItemManager>();
        Obj("GameTimer").AddComponent<GameTimer>();
        Obj("LanguageManager").AddComponent<LanguageManager>();
        Obj("ObjectPositionManager").AddComponent<ObjectPositionManager>();
        Obj("MySceneManager").AddComponent<MySceneManager>();
        GameObject sound = Obj("SoundManager");
        // SoundManager is given the SaveManager on its own object.
        sound.AddComponent<SoundManager>().saveManager = sound.AddComponent<SaveManager>();
        GameObject fade = Canvas("FadeManager", 100);
        FadeManager fadeManager = fade.AddComponent<FadeManager>();
        // The fade image covers the whole 1080x1920 canvas. The canvas's sortingOrder of 100 is
        // higher than every other canvas built here.
        fadeManager.image = Ui("FadeImage", fade, 0, 0, 1080, 1920).GetComponent<Image>();
        fadeManager.text = Label(fade, string.Empty, "NowLoading");
        // The NowLoading text starts fully transparent.
        fadeManager.text.color = new Color(1, 1, 1, 0);
        Obj("AdMobManager").AddComponent<AdMobManager>();

        Obj("TitleMenu").AddComponent<TitleMenu>();
        Obj("AdMobInterstitialManager").AddComponent<AdMobInterstitialManager>();
        Obj("SoundRegister").AddComponent<SoundRegister>();
    }

    // ---- 画面 ----

    static void DifficultyScene()
    {
        GameObject canvas = Canvas("Canvas");
        DifficultyScreen screen = Obj("DifficultyScreen", canvas).AddComponent<DifficultyScreen>();
        // The difficulty screen is told to go to the first room. The two difficulty buttons pass
        // the screen's own constants.
        screen.sceneName = FirstRoom;
        screen.choose = Ui("Choose", canvas, -302, 300);
        Btn("Normal", canvas, 0, 300, "ふつう", () => screen.SetDifficulty(DifficultyScreen.normal));
        Btn("Easy", canvas, 0, 0, "かんたん", () => screen.SetDifficulty(DifficultyScreen.easy));
        Btn("Start", canvas, 0, -400, "スタート", screen.GameStart);
        Btn("Back", canvas, -400, -800, "もどる", screen.Back);
    }

    static void SettingsScene()
    {
        GameObject canvas = Canvas("Canvas");
        SettingsScreen screen = Obj("SettingsScreen", canvas).AddComponent<SettingsScreen>();
        // This scene makes its own SaveManager object instead of using the kit.
        screen.saveManager = Obj("SaveManager").AddComponent<SaveManager>();
        screen.choose = Ui("Choose", canvas, 0, 420);
        screen.controlPanel = Obj("ControlPanel", canvas);
        screen.crossKey = Obj("CrossKey", screen.controlPanel);
        // The children are created in the order Left, Right, Top, Bottom.
        foreach (var (name, x, y) in new[] { ("Left", -100, 0), ("Right", 100, 0), ("Top", 0, 100), ("Bottom", 0, -100) })
        {
            Ui(name, screen.crossKey, x, y);
        }
        screen.checkButton = Ui("CheckButton", screen.controlPanel, 0, 0);
        screen.runButton = Ui("RunButton", screen.controlPanel, 0, 0);
        screen.menuButton = Ui("MenuButton", screen.controlPanel, 0, 0);
        // The sound panel starts hidden, so "click" cannot reach its buttons until it is shown.
        screen.soundPanel = Obj("SoundPanel", canvas, 0, 0, false);
        // Each sound button gets a second child Text next to its caption. It is named BGM, SE or
        // Vibration, and the screen stores it.
        screen.bgm = Label(Btn("BGMButton", screen.soundPanel, 0, 200, "BGM", () => screen.SetSound("BGM")), string.Empty, "BGM");
        screen.se = Label(Btn("SEButton", screen.soundPanel, 0, 0, "SE", () => screen.SetSound("SE")), string.Empty, "SE");
        screen.vib = Label(Btn("VibrationButton", screen.soundPanel, 0, -200, "バイブ", () => screen.SetSound("Vibrate")), string.Empty, "Vibration");
        screen.slider = Obj("Slider", screen.soundPanel).AddComponent<Slider>();
        Btn("ControlTab", canvas, -480, 420, "コントローラー", () => screen.ChooseSettings("Control"));
        Btn("SoundTab", canvas, 120, 420, "サウンド", () => screen.ChooseSettings("Sound"));
        Btn("SizeUp", canvas, 300, 700, "＋", () => screen.Size("Up"));
        Btn("SizeDown", canvas, 100, 700, "－", () => screen.Size("Down"));
        Btn("Reset", canvas, -300, 700, "リセット", screen.Reset);
        Btn("Back", canvas, -400, 850, "もどる", screen.Back);
    }

    static void EndingScene()
    {
        GameObject canvas = Canvas("Canvas");
        GameObject panel = Ui("EndingPanel", canvas, 0, 0, 1080, 1920);
        Ending ending = panel.AddComponent<Ending>();
        ending.packageName = TitleMenu.packageName;
        ending.time = Label(panel, string.Empty, "Time");
        ending.tap = Label(panel, string.Empty, "Tap");
        ending.rank = Label(panel, string.Empty, "Rank");
        ending.progress = Obj("Progress", panel, 0, 0, false);
        // Btn adds the label as the button's only child, so GetChild(0) is that label. The
        // TextLocalizer holds both languages, and the caption starts empty.
        Text Localized(string name, float y, string japanese, string english, UnityAction onClick)
        {
            GameObject button = Btn(name, panel, 0, y, string.Empty, onClick);
            TextLocalizer localizer = button.transform.GetChild(0).gameObject.AddComponent<TextLocalizer>();
            localizer.japanese = japanese;
            localizer.english = english;
            return button.GetComponentInChildren<Text>();
        }
        ending.tweet = Localized("Tweet", -300, "結果をシェア", "Share", ending.Tweet);
        ending.osusume = Localized("Osusume", -450, "おすすめ", "More games", ending.Osusume);
        ending.review = Localized("Review", -600, "レビュー", "Review", ending.Review);
        ending.title = Localized("Title", -750, "タイトルへ", "Title", ending.GotoTitle);
    }

    // ---- カットシーンの道具一式 (カットシーン・メッセージ・ドキュメント・イベントオブジェクト) ----

    sealed class Kit
    {
        /// <summary>
        /// Bundles the objects one room scene's builders share, so Room, Menu and the scene builder
        /// all wire to the same instances.
        /// </summary>
        public GameObject canvas, eventObjects;
        public CutScene cutScene;
        public EventText eventText;
        public SaveManager saveManager;
    }

    static Kit CutSceneKit()
    {
        Kit kit = new Kit();
        kit.eventObjects = Obj("EventObjects");
        EventObjects eventObjects = kit.eventObjects.AddComponent<EventObjects>();
        kit.saveManager = Obj("SaveManager").AddComponent<SaveManager>();
        // The SaveManager is linked to the EventObjects component that parents the scene's
        // characters and things.
        kit.saveManager.eventObjects = eventObjects;
        kit.canvas = Canvas("Canvas");
        Ui("Background", kit.canvas, 0, 0, 1080, 1920);

        // The message panel starts hidden near the bottom at y -600, with its name box and face
        // image inside it.
        GameObject text = Ui("EventText", kit.canvas, 0, -600, 1000, 400, false);
        kit.eventText = text.AddComponent<EventText>();
        kit.eventText.saveManager = kit.saveManager;
        // uiText and nameText are private fields, so Set writes them through reflection by name.
        Set(kit.eventText, "uiText", Label(text, string.Empty, "Message"));
        kit.eventText.nameArea = Ui("NameArea", text, -300, 250, 300, 80);
        Set(kit.eventText, "nameText", Label(kit.eventText.nameArea, string.Empty, "Name"));
        kit.eventText.graphic = Ui("Face", text, -350, 450, 300, 300).GetComponent<Image>();
        // Provides 25 blank face sprites for the graphics array.
        kit.eventText.graphics = Sprites(25);

        GameObject document = Ui("EventDocument", kit.canvas, 0, 0, 1080, 1920, false);
        // The document panel's image is fully transparent.
        document.GetComponent<Image>().color = new Color(0, 0, 0, 0);
        EventDocument eventDocument = document.AddComponent<EventDocument>();
        eventDocument.uiText = Label(document, string.Empty, "DocumentText");

        // With sortingOrder 10, the cut scene canvas is above the main canvas (0) and below the
        // fade canvas (100).
        GameObject cutSceneObject = Canvas("CutScene", 10);
        kit.cutScene = cutSceneObject.AddComponent<CutScene>();
        kit.cutScene.eventObjects = kit.eventObjects;
        kit.cutScene.eventText = text;
        kit.cutScene.eventDocument = document;
        GameObject choose = Obj("ChooseCanvas", cutSceneObject, 0, 0, false);
        for (int i = 1; i <= 2; i++)
        {
            // 300 - i*200 puts Choice1 at y 100 and Choice2 at y -100. Both start hidden, and no
            // listener is added here.
            GameObject choice = Ui("Choice" + i, choose, 0, 300 - i * 200, 600, 150, false);
            choice.AddComponent<Button>();
            Label(choice, string.Empty);
        }
        return kit;
    }

    // EventText の [SerializeField] private なフィールドはシーンが入れる値
    static void Set(object target, string field, object value) =>
        target.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(target, value);

    // ---- 部屋 (2D の見下ろし) ----

    static GameObject Character(string name, GameObject parent, float x, float y, bool active)
    {
        GameObject g = Obj(name, parent, x, y, active);
        g.AddComponent<SpriteRenderer>();
        g.AddComponent<Animator>();
        return g;
    }

    static MyCharacterController Room(string[] opening, string[] openingFlag, int[] openingValue, Kit kit)
    {
        // Each room gets its own camera tagged MainCamera at the origin, with a transparent child
        // Film sprite that has a FilmColor.
        GameObject camera = Obj("Main Camera", null, 0, 0);
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        GameObject film = Obj("Film", camera);
        film.AddComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);
        film.AddComponent<FilmColor>();

        // 壁 (部屋の中は x, y とも -3 から 3)
        GameObject itemMap = Obj("ItemMap");
        // Solid (non-trigger) boxes 1 thick and 9 long centred at ±4, so their inner faces lie at
        // ±3.5. They are static, tagged Wall, and parented to ItemMap, which GameController
        // receives.
        foreach (var (name, x, y, w, h) in new[] { ("WallLeft", -4f, 0f, 1f, 9f), ("WallRight", 4f, 0f, 1f, 9f), ("WallTop", 0f, 4f, 9f, 1f), ("WallBottom", 0f, -4f, 9f, 1f) })
        {
            GameObject wall = Obj(name, itemMap, x, y);
            wall.tag = "Wall";
            wall.isStatic = true;
            wall.AddComponent<SpriteRenderer>();
            Box(wall, w, h, false);
        }

        // プレイヤー: 四方の壁トリガー、足、体
        GameObject playerObject = Character("Player", kit.eventObjects, 0, 0, true);
        MyCharacterController player = playerObject.AddComponent<MyCharacterController>();
        player.isPlayer = true;
        player.isControl = true;
        player.sprits = Sprites(8);
        // The player's OnEvent has isPositionSave set.
        playerObject.AddComponent<OnEvent>().isPositionSave = true;
        WallCollider Side(string name, float x, float y, float w, float h)
        {
            GameObject side = Obj(name, playerObject, x, y);
            Box(side, w, h, true);
            return side.AddComponent<WallCollider>();
        }
        player.leftCollider = Side("LeftCollider", -0.75f, 0, 0.4f, 0.6f);
        player.rightCollider = Side("RightCollider", 0.75f, 0, 0.4f, 0.6f);
        player.topCollider = Side("TopCollider", 0, 0.75f, 0.6f, 0.4f);
        player.bottomCollider = Side("BottomCollider", 0, -0.75f, 0.6f, 0.4f);
        // The sole is a small 0.3 trigger 0.25 below centre. The body is a 0.8 trigger at the
        // centre.
        GameObject sole = Obj("Sole", playerObject, 0, -0.25f);
        Box(sole, 0.3f, 0.3f, true);
        sole.AddComponent<SoleCollider>();
        GameObject body = Obj("Body", playerObject);
        Box(body, 0.8f, 0.8f, true);
        body.AddComponent<BodyCollider>();

        // 敵: 最初は隠れている
        GameObject enemy = Character("OwlHead", kit.eventObjects, 3, 3, false);
        enemy.tag = "Enemy";
        MyCharacterController enemyController = enemy.AddComponent<MyCharacterController>();
        enemyController.isEnemy = true;
        enemyController.sprits = Sprites(8);
        enemy.AddComponent<AILerp>().target = playerObject.transform;
        Box(Obj("Hit", enemy), 0.8f, 0.8f, true);

        // 画面の操作ボタンとメニュー
        GameObject controls = Obj("ControlPanel", kit.canvas);
        GameObject crossKey = Obj("CrossKey", controls);
        foreach (var (name, x, y) in new[] { ("Left", -150, 0), ("Right", 150, 0), ("Top", 0, 150), ("Bottom", 0, -150) })
        {
            // Each key gets GameControllerButton with the key's name as its Direction and the
            // player as its controller.
            GameObject key = Ui(name, crossKey, x, y, 140, 140);
            key.AddComponent<AndroidButton_UI>();
            GameControllerButton button = key.AddComponent<GameControllerButton>();
            button.Direction = name;
            button.controller = player;
        }
        // The child indexes follow the creation order above (0 Left, 1 Right, 2 Top, 3 Bottom).
        // Reordering that array would swap keys.
        player.leftKey = crossKey.transform.GetChild(0).gameObject;
        player.rightKey = crossKey.transform.GetChild(1).gameObject;
        player.topKey = crossKey.transform.GetChild(2).gameObject;
        player.bottomKey = crossKey.transform.GetChild(3).gameObject;
        Btn("Check", controls, 0, 0, "調べる", () => player.Check(string.Empty));
        // Run and Walk share one spot. Run starts hidden, and SwitchRun receives true for Run and
        // false for Walk.
        player.runButton = Btn("Run", controls, 0, 0, "走る", () => player.SwitchRun(true), false);
        player.walkButton = Btn("Walk", controls, 0, 0, "歩く", () => player.SwitchRun(false));
        player.menu = Menu(kit, controls, player);

        kit.cutScene.player = player;
        kit.cutScene.controller = controls;
        // The opening arrays are parallel. Heya passes one entry, Opening / opening / 0, and
        // Yuugisitu passes empty arrays.
        kit.cutScene.cutSceneName = opening;
        kit.cutScene.confirmFlag = openingFlag;
        kit.cutScene.confirmValue = openingValue;

        GameController gameController = Obj("GameController").AddComponent<GameController>();
        gameController.itemMap = itemMap;
        gameController.eventObjects = kit.eventObjects;
        return player;
    }

    static Menu Menu(Kit kit, GameObject controls, MyCharacterController player)
    {
        GameObject menuObject = Obj("Menu", kit.canvas);
        Menu menu = menuObject.AddComponent<Menu>();
        menu.saveManager = kit.saveManager;
        menu.controlPanel = controls;
        menu.eventText = kit.eventText.gameObject;
        // One NendAdNative and two hidden NendAdNativeView objects are created under the menu
        // object.
        menu.nendAd = Obj("NendAd", menuObject).AddComponent<NendAdNative>();
        menu.nendAdView = new[] { Obj("NendView1", menuObject, 0, 0, false), Obj("NendView2", menuObject, 0, 0, false) }
            .Select(g => g.AddComponent<NendAdNativeView>()).ToArray();
        Btn("MenuOpen", controls, 0, 0, "メニュー", menu.Open);

        // The panel is 1400 high and centred at y -1610, so it reaches up to y -910. The canvas's
        // lower edge is at -960.
        GameObject panel = menu.menuPanel = Ui("MenuPanel", kit.canvas, 0, -1610, 1080, 1400, false);
        GameObject top = menu.menuTopPanel = Obj("MenuTop", panel);
        Btn("Items", top, 0, 400, "アイテム", menu.OpenItem);
        Btn("Save", top, 0, 200, "セーブ", menu.OpenSave);
        Btn("TitleButton", top, 0, 0, "タイトルへ", menu.TitleConfirm);
        Btn("Close", top, 0, -200, "閉じる", menu.Close);

        menu.itemPanel = Obj("ItemPanel", panel, 0, 0, false);
        menu.itemPanelText = Label(menu.itemPanel, string.Empty, "ItemPanelText");
        menu.itemScrollViewContent = Obj("Content", menu.itemPanel);
        Btn("ItemBack", menu.itemPanel, 0, -500, "もどる", menu.CloseItem);

        menu.itemDetailPanel = Obj("ItemDetailPanel", panel, 0, 0, false);
        menu.itemDetailName = Label(menu.itemDetailPanel, string.Empty, "ItemName");
        menu.itemDetailDescription = Label(menu.itemDetailPanel, string.Empty, "ItemDescription");
        Btn("ItemUse", menu.itemDetailPanel, -300, -300, "使う", () => { });
        Btn("Combine", menu.itemDetailPanel, 0, -300, "組み合わせる", menu.OpenItemCombination);
        Btn("DetailBack", menu.itemDetailPanel, 300, -300, "もどる", menu.CloseItemDetail);

        menu.savePanel = Obj("SavePanel", panel, 0, 0, false);
        // `slot` is declared inside the loop, so each button's listener keeps its own "1", "2" or
        // "3". The loop variable i is shared by all iterations and is 4 after the loop. The slots
        // sit at y 250, 0 and -250.
        for (int i = 1; i <= 3; i++)
        {
            string slot = i.ToString();
            GameObject data = Btn("Data" + slot, menu.savePanel, 0, 500 - i * 250, string.Empty, () => menu.SaveConfirm(slot));
            // Each slot holds a Detail object with empty Time, Name and Date texts.
            GameObject detail = Obj("Detail", data);
            Label(detail, string.Empty, "Time");
            Label(detail, string.Empty, "Name");
            Label(detail, string.Empty, "Date");
        }
        Btn("SaveBack", menu.savePanel, 0, -500, "もどる", menu.CloseSave);

        menu.saveConfirmPanel = Obj("SaveConfirmPanel", panel, 0, 0, false);
        menu.saveDataNumber = Label(menu.saveConfirmPanel, string.Empty, "SaveDataNumber");
        Btn("SaveYes", menu.saveConfirmPanel, -200, -200, "はい", menu.SaveConfirmYes);
        Btn("SaveNo", menu.saveConfirmPanel, 200, -200, "いいえ", menu.SaveConfirmNo);
        menu.saveSuccessPanel = Obj("SaveSuccessPanel", panel, 0, 0, false);
        Btn("SaveOK", menu.saveSuccessPanel, 0, -200, "OK", menu.SaveSuccessOK);
        menu.exitPanel = Obj("ExitPanel", panel, 0, 0, false);
        Btn("TitleYes", menu.exitPanel, -200, -200, "はい", menu.TitleYes);
        Btn("TitleNo", menu.exitPanel, 200, -200, "いいえ", menu.TitleNo);

        // The game over and hide panels are full-screen, hidden and given FadeImageManagerAttach.
        // Their Tweet and HideExit buttons are wired to the menu and the player.
        menu.gameOverPanel = Ui("GameOver", kit.canvas, 0, 0, 1080, 1920, false);
        menu.gameOverPanel.AddComponent<FadeImageManagerAttach>();
        Btn("DeadTweet", menu.gameOverPanel, 0, -300, "シェア", menu.Tweet, false);
        menu.hidePanel = Ui("HidePanel", kit.canvas, 0, 0, 1080, 1920, false);
        menu.hidePanel.AddComponent<FadeImageManagerAttach>();
        Btn("HideExit", menu.hidePanel, 0, -600, "出る", player.HideExit);
        return menu;
    }

    static GameObject Thing(string name, GameObject parent, float x, float y, bool wall)
    {
        GameObject g = Obj(name, parent, x, y);
        g.AddComponent<SpriteRenderer>();
        if (wall)
        {
            g.tag = "Wall";
        }
        // Every thing has a 1x1 box. Wall-tagged things are solid, and the rest are triggers.
        Box(g, 1, 1, !wall);
        return g;
    }

    static void Heya()
    {
        Kit kit = CutSceneKit();
        Room(new[] { "Opening" }, new[] { "opening" }, new[] { 0 }, kit);
        GameObject e = kit.eventObjects;
        // Desk's two entries differ only by deskChecked value (0 and 1).
        Event(Thing("Desk", e, 0, 3, true), "T", ("Desk", "", "deskChecked", 0), ("DeskAgain", "", "deskChecked", 1));
        Event(Thing("Shelf", e, -3, 3, true), "T", ("Memo", "", "", 0));
        // Kenji responds from above or from the right, and is given the confirm flag "kenjiShown".
        OnEvent kenji = Event(Thing("Kenji", e, 3, 3, true), "TR", ("Kenji", "", "", 0));
        kenji.confirmFlag = "kenjiShown";
        // The door has three entries. UseKey names the item "key", and DoorOpen is paired with
        // doorOpen value 1.
        Event(Thing("Door", e, 3.5f, 0, false), "R", ("DoorLocked", "", "doorOpen", 0), ("UseKey", "key", "doorOpen", 0), ("DoorOpen", "", "doorOpen", 1));
        Event(Thing("Closet", e, -3.5f, 0, false), "L", ("Closet", "", "", 0));
        // The trap has no direction and is flagged isStepOnEnter and isPlayerOnly.
        OnEvent trap = Event(Thing("Trap", e, 2, -2, false), "", ("Trap", "", "trapDone", 0));
        trap.isStepOnEnter = true;
        trap.isPlayerOnly = true;
        // The carpet's owl event is flagged isOnTriggerEnter instead of a direction.
        Event(Thing("Carpet", e, 0, -3, false), "", ("OwlAppear", "", "owlAppeared", 0)).isOnTriggerEnter = true;
        GameObject water = Thing("Water", e, -2, -2, false);
        // Water has only its trigger box and the Water tag.
        water.tag = "Water";

        EventSkip skip = Obj("EventSkip", kit.canvas).AddComponent<EventSkip>();
        // The Skip button moves straight to the yuugisitu scene.
        skip.sceneName = "yuugisitu";
        Btn("Skip", kit.canvas, 400, 850, "スキップ", skip.Skip);

        // The dial lock plays LockOpen or LockFail through the kit's cut scene and starts with
        // four digits of 0.
        Lock dial = Obj("Lock", kit.canvas).AddComponent<Lock>();
        dial.cutScene = kit.cutScene;
        dial.cutSceneName = "LockOpen";
        dial.failedCutSceneName = "LockFail";
        dial.answer = "0742";
        dial.flag = "lockNumber";
        dial.numbers = new int[4];
    }

    static void Yuugisitu()
    {
        Kit kit = CutSceneKit();
        // No opening cut scene is given here. The returned player is kept for its menu.
        MyCharacterController player = Room(new string[0], new string[0], new int[0], kit);
        GameObject e = kit.eventObjects;
        Event(Thing("BilliardTable", e, 0, 3, true), "T", ("Billiard", "", "OwlHeadChasing", 0));
        Event(Thing("Locker", e, 3, 3, true), "T", ("Locker", "", "", 0));
        Event(Thing("Exit", e, 0, -3.5f, false), "B", ("Exit", "", "endingShown", 0), ("GoTitle", "", "endingShown", 1));
        Event(Thing("BackDoor", e, -3.5f, 0, false), "L", ("BackDoor", "", "", 0));
        // The hidden Result text and EndTweet button sit under the event objects. EndTweet calls
        // the menu that Room built.
        Obj("Result", e, 0, 600, false).AddComponent<Text>();
        Btn("EndTweet", e, 0, 400, string.Empty, player.menu.EndTweet, false);
    }

    static void BilliardScene()
    {
        Kit kit = CutSceneKit();
        // Billiard makes its own camera and skips Room, so this scene has no player, walls or
        // menu.
        GameObject camera = Obj("Main Camera");
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        Ui("Table", kit.canvas, 0, 0, 800, 1200);
        Ui("Hole1", kit.canvas, -300, 500, 150, 150);
        Ui("Hole2", kit.canvas, 300, 500, 150, 150);
        Billiard first = Ui("1", kit.canvas, -100, -200, 80, 80).AddComponent<Billiard>();
        Ui("2", kit.canvas, 100, -200, 80, 80).AddComponent<Billiard>();
        // Two balls named "1" and "2" are created, and Back calls the first ball's Back.
        Btn("Back", kit.canvas, -400, 850, "もどる", first.Back);
    }

    // ---- 3D の部屋 ----

    static void Room3d()
    {
        Kit kit = CutSceneKit();
        GameObject manager = Obj("CameraManager");
        CameraManager cameras = manager.AddComponent<CameraManager>();
        Camera MakeCamera(string name, GameObject parent)
        {
            // Each camera is tagged MainCamera at local 0,1 and carries its own Film and Light
            // children.
            GameObject g = Obj(name, parent, 0, 1, true);
            g.tag = "MainCamera";
            Camera camera = g.AddComponent<Camera>();
            GameObject film = Obj("Film", g);
            film.AddComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);
            film.AddComponent<FilmColor>();
            Obj("Light", g).AddComponent<Light>();
            return camera;
        }
        // Only Camera1 and MenuCamera are assigned to the manager. Camera2 exists under it but is
        // not referenced here. MenuCamera is created at the root.
        cameras.mainCamera = MakeCamera("Camera1", manager);
        MakeCamera("Camera2", manager);
        cameras.menuCamera = MakeCamera("MenuCamera", null);

        GameObject e = kit.eventObjects;
        GameObject ghost = Obj("Ghost", e, 2, 0);
        ghost.AddComponent<Animator>();
        ghost.AddComponent<GhostController>().neck = Obj("Neck", ghost, 0, 1.5f);
        GameObject window = Obj("Window", e, 0, 2);
        // The window's first shared material is what "show Window" reports as its color.
        window.AddComponent<MeshRenderer>().sharedMaterials = new[] { new Material("Glass") };
        MaterialInitializer glass = window.AddComponent<MaterialInitializer>();
        // The window's MaterialInitializer is set for flag windowOpen = 1 and alpha from 0.2 to 1.
        glass.flagName = "windowOpen";
        glass.flagValue = 1;
        glass.startAlpha = 0.2f;
        glass.endAlpha = 1f;
        window.AddComponent<FadeImageManagerAttach>();
        Obj("Drawer", e, -6.5f, -4.262f).AddComponent<DrawerGimmick>();
        // ItemDetail holds Box and Key3d children and is handed to the ItemView.
        GameObject itemDetail = Obj("ItemDetail", e, 0, 0);
        Obj("Box", itemDetail);
        Obj("Key3d", itemDetail);
        ItemView view = Obj("ItemViewer", e).AddComponent<ItemView>();
        view.isController = true;
        view.itemDetail = itemDetail;
        // Touching this item refers to "key" and the kit's cut scene object.
        ItemTouch item = Obj("Kari_Item", e, 1, 0).AddComponent<ItemTouch>();
        item.item = "key";
        item.cutScene = kit.cutScene.gameObject;

        GameObject panel = Ui("Panel", kit.canvas, 0, 300, 600, 300);
        panel.AddComponent<FadeImageManagerAttach>();
        Label(panel, "パネル", "PanelText");
        GameObject ok = Ui("OkButton", kit.canvas, -200, -300, 200, 100);
        ok.AddComponent<AndroidButton_UI>();
        GameObject label = Obj("Label", kit.canvas, 200, -300);
        Text labelText = label.AddComponent<Text>();
        // The label gets a 200x100 Text with AndroidButton_Text holding the hex colors 000000 and
        // ff8000, plus a child text named Sub.
        labelText.size = new Vector2(200, 100);
        AndroidButton_Text tint = label.AddComponent<AndroidButton_Text>();
        tint.hexNormalColor = "000000";
        tint.hexPressedColor = "ff8000";
        Label(label, "ラベル", "Sub");
        Obj("EditorScript").AddComponent<EditorScript>();
    }
}

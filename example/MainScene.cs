/*
 * Builds the whole main scene in one pass: fixed roots (World, Canvas, event system, main camera,
 * sound master, scene loader), then the PFG object with its camera holder, store, music, Miaomiao,
 * money counter, belt and back button, then each stage builder in turn. The static fields act as
 * the shared context the stage builders read, so Build sets World, Canvas, Cameras, Pfg and Miao
 * before calling any builder. Camera() parents under Cameras and Price() feeds Products, so both
 * belong inside a Build run. Stage builders register prices while they run, and the list is copied
 * into the store only after the last builder returns.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Builds the main scene 主场景: the game object PFG with its camera list, Miaomiao, the shared
/// UI (belt and money), the sound master, the store and the stages in order. Each stage's parts
/// are built by its own builder below through this context.
/// </summary>
public static class MainScene {

    /// <summary>
    /// World and Canvas are the parents stage builders hang their objects on. Cameras holds every
    /// camera made by Camera(), so Camera must not run before Build has set it.
    /// </summary>
    public static GameObject World, Canvas, Cameras;
    public static PFG Pfg;
    public static CharMiaomiao Miao;
    /// <summary>
    /// Filled through Price() while the stages build and copied into the store at the end of Build.
    /// </summary>
    public static readonly List<PFStore.Product> Products = new List<PFStore.Product>();

    // Every key the game scene's scripts ask the sound master for.
    static readonly string[] soundKeys = {
        "00001", "00002", "00004", "00005", "006", "007", "009", "010", "01001", "01002", "01003",
        "01004", "01005", "01006", "01007", "01008", "01009", "01011",
        "011", "012", "013", "018", "019", "020", "02001", "02002", "02003", "02004", "02005",
        "02006", "02007", "02008", "02009", "02010", "021", "024", "026", "028", "029", "030",
        "03003", "032", "033_1", "033_2", "036", "037", "038", "039", "040", "041", "04001", "044",
        "045", "046", "047", "048", "049", "050", "05001", "051", "052", "053", "056", "057", "058",
        "059", "060", "06001", "06002", "06003", "06004", "06005", "06006", "06007", "061", "064",
        "065", "walk"
    };

    public static void Build() {
        // The list is static and outlives a Build call, so without this a second build would list
        // every product twice.
        Products.Clear();
        World = Scenery.Root("World");
        Canvas = Scenery.Root("Canvas");
        Canvas.AddComponent<RectTransform>();
        Canvas.AddComponent<Canvas>();
        // The UI buttons' clicks, such as the back button's, go through this event system.
        Scenery.Root("EventSystem").AddComponent<EventSystem>();

        var main = Scenery.Cam("Main Camera", Scenery.Root("MainCamera"), new Vector3(0, 2, -10), Vector3.zero);
        // The tag lets Unity's Camera.main find this camera.
        main.gameObject.tag = "MainCamera";

        Scenery.SoundMaster(soundKeys);
        var loader = Scenery.Root("SceneLoader").AddComponent<SceneLoader>();

        var game = Scenery.Root("PFG");
        Pfg = game.AddComponent<PFG>();
        Cameras = Scenery.Obj("Cameras", game);
        // Every camera Camera() makes is created under Cameras, the object this list sits on.
        Pfg.cameraList = Cameras.AddComponent<TransformChildFinder>();
        Pfg.store = game.AddComponent<PFStore>();
        Pfg.bgm = Scenery.Obj("bgm", game).AddComponent<PFBgm>();
        Pfg.bgm.gameObject.AddComponent<AudioSource>();
        Pfg.bgm.clips = new[] { Scenery.Clip("bgm0", 60), Scenery.Clip("bgm1", 60) };

        var miao = Scenery.Obj("Miaomiao", World);
        miao.AddComponent<Animator>();
        Miao = miao.AddComponent<CharMiaomiao>();
        Miao.plate = Scenery.Obj("plate", miao, new Vector3(0, 1, 0.5f));
        Miao.bowlObj = Scenery.Obj("bowl", miao, new Vector3(0, 1, 0.5f));
        Pfg.miaoMiao = miao;

        Pfg.ui = Scenery.Obj("UI", game).AddComponent<PFGameUI>();
        Pfg.ui.money = BuildMoney();
        Pfg.ui.belt = BuildBelt();
        Pfg.ui.backBtn = Ui("返回", Canvas, new Vector2(60, 660), new Vector2(80, 80));
        Pfg.ui.backBtn.AddComponent<Image>();
        // The back button leaves the game through the scene loader, to the Welcome scene.
        Pfg.ui.backBtn.AddComponent<Button>().onClick.AddListener(() => loader.LoadSceneName(Scenes.Welcome));

        var wipe = Scenery.Obj("UVWipe", game).AddComponent<ControlUV>();
        wipe.cover = Scenery.Obj("cover", wipe.gameObject).AddComponent<MeshRenderer>();
        wipe.cover.gameObject.SetActive(false);

        // Stages are built and stored in play order. Each builder runs after Pfg, Cameras, Canvas
        // and Miao exist, since it reads them.
        var stages = new List<PFStage> {
            OpeningScene.Build(),
            MixingScene.Build(),
            CutFruitScene.Build(),
            StickScene.Build(),
            FreezingScene.Build(),
            PackagingScene.Build(),
            SellingScene.Build()
        };
        Pfg.stages = stages.ToArray();
        // This copy happens after every builder has run, so prices such as the mixing stage's two
        // flavours are included. A Price call made later would not reach the store.
        Pfg.store.products = Products.ToArray();
        Scenery.ActivateRoots();
    }

    /// <summary>
    /// A camera of the camera list: only its pose and field of view are used.
    /// </summary>
    public static Camera Camera(string name, Vector3 position, Vector3 euler, float fov = 60) {
        // A disabled camera renders nothing; its transform and field of view stay readable.
        var cam = Scenery.Cam(name, Cameras, position, euler, fov);
        cam.enabled = false;
        return cam;
    }

    /// <summary>
    /// A UI element in screen pixels on the overlay canvas.
    /// </summary>
    public static GameObject Ui(string name, GameObject parent, Vector2 position, Vector2 size) {
        var go = new GameObject(name);
        var rect = go.AddComponent<RectTransform>();
        // Parenting with false keeps the local values, and position is then set in absolute
        // pixels, not relative to the parent. A child given its parent's position therefore lands
        // on the parent's centre, as each glow ring does over its button at (1180, 560).
        rect.SetParent(parent.transform, false);
        rect.position = position;
        // A new RectTransform has both anchors at its centre, so sizeDelta here is the element's
        // full size.
        rect.sizeDelta = size;
        return go;
    }

    static MoneyUI BuildMoney() {
        var go = Ui("Money", Canvas, new Vector2(1180, 680), new Vector2(160, 60));
        go.AddComponent<CanvasGroup>();
        var money = go.AddComponent<MoneyUI>();
        var text = Ui("amount", go, new Vector2(1180, 680), new Vector2(120, 50)).AddComponent<Text>();
        text.text = "0";
        var change = Ui("change", go, new Vector2(1180, 630), new Vector2(120, 50)).AddComponent<Text>();
        // The change text starts hidden under the amount, 50 pixels lower.
        change.gameObject.SetActive(false);
        Scenery.Set(money, "textfield", text);
        Scenery.Set(money, "changeText", change);
        Scenery.Set(money, "addFx", Scenery.Effect("addFx", go));
        Scenery.Set(money, "minusFx", Scenery.Effect("minusFx", go));
        Scenery.Set(money, "flashFx", Scenery.Effect("flashFx", go));
        return money;
    }

    // The belt lives in front of its own orthographic camera, away from the world, and slides in
    // from the right when shown.
    static PFConveyorBelt BuildBelt() {
        var root = Scenery.Root("BeltStation");
        // At x = 100 the station is far from every stage's objects, which lie between x = -60 and
        // x = 20.
        root.transform.position = new Vector3(100, 0, 0);
        var uiCamera = Scenery.Cam("UICamera", root, new Vector3(0, 0, -10), Vector3.zero);
        uiCamera.orthographic = true;
        // An orthographic size of 5 shows 10 units of height, y -5 to 5. A depth of 1 draws it
        // after cameras of lower depth.
        uiCamera.orthographicSize = 5;
        uiCamera.depth = 1;

        // At y = -3.6, the 1.8-unit-high belt spans y -4.5 to -2.7, the bottom strip of the UI
        // camera's view.
        var holder = Scenery.Obj("belt holder", root, new Vector3(0, -3.6f, 0));
        var beltGo = Scenery.Box("Belt", holder, Vector3.zero, new Vector3(18, 1.8f, 0.2f));
        var belt = beltGo.AddComponent<ConveyorBelt3D>();
        belt.uiCamera = uiCamera;
        belt.anchorParent = Scenery.Obj("items", beltGo).transform;
        belt.anchorStart = new Vector3(-6, 0, -0.5f);
        // Stepping from anchorStart, the seventh position is x = -6 + 6 × 2.4 = 8.4, next to the
        // switch at x = 8.
        belt.stepSize = new Vector3(2.4f, 0, 0);
        belt.uvStepSize = new Vector2(0, 0.1f);
        belt.panelWidth = 20;
        belt.conveyorRenderer = Scenery.Obj("belt surface", beltGo).AddComponent<MeshRenderer>();
        belt.conveyorRenderer.sharedMaterial = new Material(Shader.Find("Standard"));
        Scenery.Set(belt, "prefabs", new GameObject[0]);

        // At z = -0.5 the switch sits on the camera's side of the belt surface.
        var button = Scenery.Box("switch", beltGo, new Vector3(8, 0, -0.5f), new Vector3(1.2f, 1.2f, 0.2f));
        var switcher = button.AddComponent<ConveyorBeltSwitchButton>();
        switcher.normalTransform = Scenery.Obj("normal", beltGo, new Vector3(8, 0, -0.5f)).transform;
        // The pressed pose is the normal pose moved 0.1 down.
        switcher.pressTransform = Scenery.Obj("pressed", beltGo, new Vector3(8, -0.1f, -0.5f)).transform;
        switcher.flashFx = Scenery.Obj("flash", button);

        var wrapper = holder.AddComponent<PFConveyorBelt>();
        Scenery.Set(wrapper, "belt", belt);
        wrapper.reminderTimer = 8;
        return wrapper;
    }

    /// <summary>
    /// A belt icon prefab: a small box the pointer can pick, with a price tag child.
    /// </summary>
    public static GameObject BeltIcon(string name, string product = "免费") {
        return Scenery.Prefab(() => {
            var icon = Scenery.Box(name, null, Vector3.zero, new Vector3(1.6f, 1.6f, 0.4f));
            var tag = Scenery.Obj("price", icon, new Vector3(0.6f, 0.6f, -0.3f)).AddComponent<PriceTag>();
            tag.buyProp = new PriceTag.BuyProp { Name = product, lockIcon = Scenery.Obj("lock", tag.gameObject).transform };
            return icon;
        });
    }

    /// <summary>
    /// The name must match the product name given to BeltIcon, as MixingScene does with its two
    /// priced flavours.
    /// </summary>
    public static void Price(string product, int price) {
        Products.Add(new PFStore.Product { name = product, price = price });
    }
}

/// <summary>
/// The opening: Miaomiao's mark and the opening camera.
/// </summary>
public static class OpeningScene {

    public static PFStage Build() {
        var stage = Scenery.Obj("Opening", MainScene.Pfg.gameObject).AddComponent<OpeningStage>();
        // Turned 180 degrees, the mark faces -z, towards the opening camera at z = -6.
        stage.miaoTrans = Scenery.Obj("miao mark", MainScene.World, new Vector3(-2, 0, 0), new Vector3(0, 180, 0)).transform;
        MainScene.Camera("开场", new Vector3(0, 1.6f, -6), new Vector3(5, 0, 0), 50);
        return stage;
    }
}

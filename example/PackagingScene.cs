using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The packaging stage: the packing table with the popsicle plate (one anchor per popsicle) and
/// the spot where the chosen package lies, the table collider the dragged popsicle follows, the
/// seal machine with its lever and stage-two prefab, the package carousel in front of its own
/// overlay camera with its page dots, and the five packaging cameras. The close-up camera 包装02
/// stays within 3 units of the plate and the package, the reach of PackagePopsicleSelection's rays.
/// </summary>
public static class PackagingScene {

    public const int PackageCount = 4;
    static readonly Vector3 table = new Vector3(-20, 0, 30);

    public static PFStage Build() {
        var stage = Scenery.Obj("Packaging", MainScene.Pfg.gameObject).AddComponent<PackagingStage>();
        var area = Scenery.Obj("包装台", MainScene.World, table);
        MainScene.Camera("放去封口_活动", table + new Vector3(-2, 1.6f, -5), new Vector3(10, 0, 0));
        MainScene.Camera("包装01", table + new Vector3(0, 2.2f, -2.6f), new Vector3(30, 0, 0));
        MainScene.Camera("包装02", table + new Vector3(0, 2.4f, -1.4f), new Vector3(45, 0, 0));
        MainScene.Camera("包装03", table + new Vector3(2.5f, 1.6f, -2.5f), new Vector3(5, 0, 0));
        MainScene.Camera("包装04", table + new Vector3(0, 2.5f, -3.5f), new Vector3(25, 0, 0));

        stage.miaoImportTrans = Scenery.Obj("喵喵入场", area, new Vector3(-3.5f, 0, -1.5f), new Vector3(0, 90, 0)).transform;
        stage.miaoImportOverTrans = Scenery.Obj("喵喵到桌", area, new Vector3(-1.8f, 0, -1.5f), new Vector3(0, 90, 0)).transform;
        stage.platePosition = Slots("盘子位置", area, Vector3.zero).transform;
        stage.packageFlyoutVector = new Vector3(0, 0.6f, 0);

        var packages = new GameObject[PackageCount];
        var choices = new GameObject[PackageCount];
        for (int i = 0; i < PackageCount; i++) {
            var material = new Material(Shader.Find("Standard")) { name = "包装" + i };
            packages[i] = Package(i, material);
            choices[i] = Choice(i, material);
        }
        stage.selectorUI = BuildSelector(choices);
        stage.popSelect = BuildPopSelect(area, packages);
        stage.sealMachine = BuildSealMachine(area);
        return stage;
    }

    // Three slots side by side, their scale giving the popsicles' size on a plate.
    static GameObject Slots(string name, GameObject parent, Vector3 position) {
        var go = Scenery.Obj(name, parent, position);
        for (int i = 0; i < 3; i++) {
            Scenery.Obj("anchor" + i, go, new Vector3(0.35f * i - 0.35f, 0.15f, 0)).transform.localScale = Vector3.one * 0.3f;
        }
        return go;
    }

    // A stage-one package: lies flat on the table; the popsicle is dropped on its collider.
    static GameObject Package(int i, Material material) {
        return Scenery.Prefab(() => {
            var go = Scenery.Box("包装袋" + i, null, Vector3.zero, new Vector3(0.5f, 0.1f, 0.8f));
            go.AddComponent<Animator>();
            var cover = go.AddComponent<PopCoverStage1>();
            cover.rend = Bag(go, material);
            cover.popsicleScale = 0.25f;
            return go;
        });
    }

    // A carousel item: the package's look, big enough to tap.
    static GameObject Choice(int i, Material material) {
        return Scenery.Prefab(() => {
            var go = Scenery.Box("包装选项" + i, null, Vector3.zero, new Vector3(2, 2, 0.5f));
            Bag(go, material);
            return go;
        });
    }

    static MeshRenderer Bag(GameObject parent, Material material) {
        var renderer = Props.Renderer(Scenery.Obj("袋子", parent), "bag");
        renderer.sharedMaterial = material;
        return renderer;
    }

    // The carousel lives in front of its own camera, away from the world, and rises into view.
    static PackageSelector BuildSelector(GameObject[] choices) {
        var station = Scenery.Root("PackageStation");
        station.transform.position = new Vector3(-90, 40, 0);
        var cam = Scenery.Cam("包装选择相机", station, new Vector3(0, 0, -10), Vector3.zero);
        cam.depth = 2;
        cam.gameObject.SetActive(false);

        var go = Scenery.Obj("PackageSelector", station);
        var selector = go.AddComponent<PackageSelector>();
        selector.enabled = false;
        selector.hideOffset = new Vector3(0, -8, 0);
        selector.stepSize = new Vector3(3, 0, 0);
        selector.moveSpd = 2;
        selector.anchorTrans = Scenery.Obj("anchor", go).transform;
        selector.prefabs = choices;
        selector.overlayCamera = cam;
        selector.circleSprite = Sprite.Create("circle");

        var ui = MainScene.Ui("包装选择", MainScene.Canvas, new Vector2(640, 80), new Vector2(400, 60));
        selector.uiCanvas = ui.AddComponent<CanvasGroup>();
        selector.indicatorContainer = MainScene.Ui("dots", ui, new Vector2(640, 80), new Vector2(400, 40)).transform;
        var overlay = MainScene.Ui("包装遮罩", MainScene.Canvas, new Vector2(640, 360), new Vector2(1280, 720));
        selector.overlay = overlay.AddComponent<Image>();
        selector.overlay.raycastTarget = false;
        overlay.SetActive(false);
        return selector;
    }

    static PackagePopsicleSelection BuildPopSelect(GameObject area, GameObject[] packages) {
        var select = Scenery.Obj("包装制作", area).AddComponent<PackagePopsicleSelection>();
        var plate = Slots("雪糕盘", area, new Vector3(-0.65f, 1, 1.2f));
        select.plate = plate.AddComponent<PackagePlate>();
        select.plate.anchors = new Transform[3];
        for (int i = 0; i < 3; i++) {
            select.plate.anchors[i] = plate.transform.GetChild(i);
        }
        select.plateOrigin = Scenery.Obj("盘子原位", area, new Vector3(-0.65f, 1, 1.2f)).transform;
        select.plateTarget = Scenery.Obj("盘子目标", area, new Vector3(-0.65f, 1, 0)).transform;
        select.packageParent = Scenery.Obj("包装位", area, new Vector3(0.4f, 1.05f, 0)).transform;
        select.tableCollider = Scenery.Box("桌面", area, new Vector3(0, 0.9f, 0), new Vector3(4, 0.2f, 3)).GetComponent<Collider>();
        select.packages = packages;
        select.popPackPosition = new Vector3(0, 0.05f, 0);
        return select;
    }

    static SealMachine BuildSealMachine(GameObject area) {
        var go = Scenery.Obj("封口机", area, new Vector3(2.5f, 0, 0));
        go.AddComponent<Animator>();
        var machine = go.AddComponent<SealMachine>();
        machine.packageContainer = Scenery.Obj("封口位", go, new Vector3(0, 1.1f, 0)).transform;
        var lever = Scenery.Box("拉杆", go, new Vector3(0.8f, 1.5f, -0.2f), new Vector3(0.15f, 0.6f, 0.15f));
        machine.tour = lever.AddComponent<SealLeverTour>();
        machine.tour.reminderRange = new Vector2(3, 6);
        machine.tour.enabled = false;
        Scenery.Obj("拉杆下", go, new Vector3(0.8f, 0.8f, -0.2f));
        var arrow = Scenery.Obj("封口提示", go, new Vector3(0.8f, 2.1f, -0.2f));
        arrow.AddComponent<SealTour>();
        var bob = arrow.AddComponent<SealArrowTour>();
        bob.moveSpd = 2;
        bob.moveRange = 0.1f;
        var fx = Scenery.Obj("封口特效", go, new Vector3(0, 1.1f, 0));
        Scenery.Obj("particles", fx).AddComponent<ParticleSystem>();
        fx.SetActive(false);
        machine.sealFx = fx.AddComponent<SmartGameEffect>();
        machine.stage2Pf = Scenery.Prefab(() => {
            var done = Scenery.Box("封好的包装", null, Vector3.zero, new Vector3(0.5f, 0.1f, 0.8f));
            // The bag is the root itself: Selling reads its renderer and takes the popsicle group as child 0.
            done.AddComponent<PopCoverStage2>().rend = Props.Renderer(done, "bag");
            return done;
        });
        return machine;
    }
}

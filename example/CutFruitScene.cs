using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The cut-fruit stage, near the world's origin where its scripts' fixed positions are: the tray
/// with the three juice bowls (and the fruit plates that replace them), the syringe rack and its
/// suck station, the cutting board with its drop trigger 水果拖出触发器, the guide lines of the nine
/// fruits (children of 引导线 in belt order), the fruit prefabs, the OK buttons and the fruit icons;
/// the mould and stick stations are built by MouldScene and StickScene.
/// </summary>
public static class CutFruitScene {

    // Belt order, as UiFruitDrag names them.
    public static readonly string[] Fruits = { "猕猴桃", "香蕉", "苹果", "辣椒", "生姜", "洋葱", "杨桃", "巧克力", "西瓜" };

    static readonly Vector3 tray = new Vector3(0.2f, 0.8f, 2.8f);
    static readonly Vector3 board = new Vector3(-0.75f, 0.8f, 2.8f);
    // The fruit's centre on the board.
    static readonly Vector3 fruitAt = board + new Vector3(0, 0.1f, 0);

    public static CutFruitController Controller;
    public static TransitionsAnimController Transitions;
    public static UIController Ui;

    public static PFStage Build() {
        MainScene.Camera("抽取原汁", tray + new Vector3(0, 0.75f, -1.1f), new Vector3(25, 0, 0));
        MainScene.Camera("切水果", new Vector3(-0.35f, 1.5f, 1.6f), new Vector3(30, 0, 0));
        MainScene.Camera("切水果_放大", fruitAt + new Vector3(0, 0, -0.9f), Vector3.zero);

        var root = Scenery.Obj("CutFruit", MainScene.World);
        var stage = root.AddComponent<CutFruitStage>();
        Controller = root.AddComponent<CutFruitController>();
        Transitions = root.AddComponent<TransitionsAnimController>();
        root.AddComponent<CamManager>();
        var fruitDrag = root.AddComponent<UiFruitDrag>();
        Transitions.Miaomiao = MainScene.Miao;
        MainScene.Miao.stickPos = Scenery.Obj("喵喵等候", MainScene.World, new Vector3(4, 0, 2.6f), new Vector3(0, 90, 0)).transform;

        Ui = BuildUi();
        Controller.UiController = Ui;
        Controller.FruitUiPrefabs = new GameObject[Fruits.Length];
        for (int i = 0; i < Fruits.Length; i++) {
            Controller.FruitUiPrefabs[i] = FruitIcon(Fruits[i]);
        }
        Transitions.TrayGo = BuildTray(root);
        BuildSyringes(root);
        BuildBoard(root, fruitDrag);
        MouldScene.Build(root);
        return stage;
    }

    // A free belt icon as MainScene.BeltIcon makes it, but thin: the seventh of the nine icons lies
    // under the belt's switch, which stays in front of it.
    static GameObject FruitIcon(string name) {
        return Scenery.Prefab(() => {
            var icon = Scenery.Box(name, null, Vector3.zero, new Vector3(1.6f, 1.6f, 0.1f));
            var tag = Scenery.Obj("price", icon, new Vector3(0.6f, 0.6f, -0.3f)).AddComponent<PriceTag>();
            tag.buyProp = new PriceTag.BuyProp { Name = "免费", lockIcon = Scenery.Obj("lock", tag.gameObject).transform };
            return icon;
        });
    }

    static UIController BuildUi() {
        var go = MainScene.Ui("切水果UI", MainScene.Canvas, new Vector2(640, 360), new Vector2(1, 1));
        var ui = go.AddComponent<UIController>();
        ui.CutFruitOkbtn = Button("切完", go, new Vector2(1180, 560), true);
        ui.AllCutFruitOkBtn = Button("全部切完", go, new Vector2(1180, 400), false);
        ui.FruitToMouldOkbtn = Button("放好果肉", go, new Vector2(1060, 560), true);
        ui.AllFruitToMouldOkbtn = Button("全部放好", go, new Vector2(1180, 400), false);
        ui.StickOkbtn = Button("插好棒子", go, new Vector2(1180, 560), false);
        ui.MouldOkBtn = Button("选好模具", go, new Vector2(1180, 560), false);
        ui.MouldOkBtn.SetActive(false);
        Scenery.Obj("Cheat", go).AddComponent<Cheat>();
        return ui;
    }

    // An OK button: a UI image with its glow child; some pulse when told to.
    static GameObject Button(string name, GameObject parent, Vector2 position, bool pulse) {
        var go = MainScene.Ui(name, parent, position, new Vector2(120, 120));
        go.AddComponent<Image>();
        MainScene.Ui("光圈", go, position, new Vector2(160, 160));
        if (pulse) {
            go.AddComponent<BtnEffectMgr>().enabled = false;
        }
        return go;
    }

    // The tray: three juice bowls the syringes suck, and the plates that take their place when the
    // cutting starts.
    static GameObject BuildTray(GameObject root) {
        var go = Scenery.Obj("托盘", root, tray);
        var trayManager = go.AddComponent<TrayManager>();
        trayManager.MixingBowls = Scenery.Obj("果汁碗", go);
        trayManager.Bowls = new SourceBowl[3];
        for (int i = 0; i < 3; i++) {
            var bowl = Scenery.Box("果汁碗" + (i + 1), trayManager.MixingBowls, new Vector3(0.25f * (i - 1), 0, 0), new Vector3(0.2f, 0.1f, 0.2f));
            var source = bowl.AddComponent<SourceBowl>();
            source.initScale = 0.2f;
            source.endScale = 1;
            source.fluidEndY = 0.04f;
            source.fluid = Scenery.Obj("液体", bowl);
            Props.Renderer(source.fluid, "juice");
            trayManager.Bowls[i] = source;
        }

        trayManager.FruitBowls = Scenery.Obj("果盘", go);
        trayManager.FruitBowls.SetActive(false);
        var plates = trayManager.FruitBowls.AddComponent<PlateController>();
        plates.Plates = new Transform[3];
        for (int i = 0; i < 3; i++) {
            var plate = Scenery.Obj("盘子" + (i + 1), trayManager.FruitBowls, new Vector3(0.25f * (i - 1), 0, 0));
            Props.Renderer(plate, "plate");
            for (int j = 0; j < 3; j++) {
                Scenery.Obj("位" + (j + 1), plate, new Vector3(0.06f * (j - 1), 0.03f, 0));
            }
            plates.Plates[i] = plate.transform;
        }
        plates.PiecePrefabs = new GameObject[Fruits.Length];
        for (int i = 0; i < Fruits.Length; i++) {
            string fruit = Fruits[i];
            plates.PiecePrefabs[i] = Scenery.Prefab(() => {
                var piece = Scenery.Box(fruit, null, Vector3.zero, new Vector3(0.05f, 0.05f, 0.05f));
                Props.Renderer(piece, fruit);
                return piece;
            });
        }
        return go;
    }

    // The rack holds the syringes, each with its juice (two blend shapes) and its tip; one at a
    // time comes to the suck station over the tray.
    static void BuildSyringes(GameObject root) {
        var rack = Scenery.Obj("针筒架", root, new Vector3(0.9f, 1.1f, 2.8f));
        var manager = rack.AddComponent<SyringesManager>();
        manager.CompleteSyringesPos = new Transform[3];
        manager.SyringesEffect = new GameObject[3];
        var parked = Scenery.Obj("针筒停放", root, new Vector3(0.9f, 1.5f, 3.4f));
        var streams = Scenery.Obj("注射特效", root, new Vector3(-0.5f, 1, 3.1f));
        for (int i = 0; i < 3; i++) {
            var go = Scenery.Box("针筒" + (i + 1), null, Vector3.zero, new Vector3(0.06f, 0.25f, 0.06f));
            go.transform.SetParent(rack.transform, false);
            go.transform.localPosition = new Vector3(0.12f * (i - 1), 0, 0);
            go.AddComponent<Animator>();
            go.AddComponent<SyringesInput>();
            var juice = Scenery.Obj("汁液", go).AddComponent<SkinnedMeshRenderer>();
            juice.sharedMaterial = new Material(Shader.Find("Standard")) { name = "syringe juice" };
            juice.SetBlendShapeWeight(1, 0);
            var tip = Scenery.Box("针头Collider", go, new Vector3(0, -0.15f, 0), new Vector3(0.03f, 0.05f, 0.03f));
            tip.AddComponent<ColliderInfo>().Parent = go;
            go.SetActive(false);
            manager.CompleteSyringesPos[i] = Scenery.Obj("停放" + (i + 1), parked, new Vector3(0.12f * (i - 1), 0, 0)).transform;
            var stream = Scenery.Obj("注射" + (i + 1), streams);
            Scenery.Obj("SubEmitter", stream).AddComponent<ParticleSystem>();
            stream.SetActive(false);
            manager.SyringesEffect[i] = stream;
        }
    }

    static void BuildBoard(GameObject root, UiFruitDrag fruitDrag) {
        var go = Scenery.Obj("砧板", root, board);
        Props.Renderer(go, "board");
        fruitDrag.PrefabsParent = go;
        Controller.CutFruitCollider = Scenery.Box("水果拖出触发器", go, new Vector3(0, 0.05f, 0), new Vector3(0.5f, 0.1f, 0.4f));
        Controller.BoxCollider = Scenery.Box("BoxCollider", go, new Vector3(0, 0.1f, 0.25f), new Vector3(0.7f, 0.7f, 0.02f));
        Controller.BoxCollider.SetActive(false);
        Controller.FruitToPlatesCollider = Scenery.Box("水果到盘子", go, new Vector3(0.7f, 0.05f, 0), new Vector3(0.7f, 0.1f, 0.3f));
        Controller.NewCutFruitParent = Scenery.Obj("切好的水果", go).transform;
        Controller.CuttingEffect = Scenery.Obj("刀光", go);
        Controller.cuttingEffectTemp = 0.8f;
        Controller.MouldREfeect = Scenery.Obj("模具提示右", root, new Vector3(-0.3f, 1, 3.1f));
        Controller.MouldLEfeect = Scenery.Obj("模具提示左", root, new Vector3(-0.7f, 1, 3.1f));
        Controller.MouldREfeect.SetActive(false);
        Controller.MouldLEfeect.SetActive(false);
        Controller.juicePrefabs = new[] {
            Scenery.Prefab(() => {
                var juice = new GameObject("果汁");
                juice.AddComponent<ParticleSystem>();
                return juice;
            })
        };

        Controller.GuideLineGo = Scenery.Obj("引导线", go);
        fruitDrag.Perfabs = new GameObject[Fruits.Length];
        for (int i = 0; i < Fruits.Length; i++) {
            fruitDrag.Perfabs[i] = FruitPrefab(i);
            GuideLines(i);
        }
    }

    // The fruit as it lies on the board; its cuttable part is tagged Fruit and named with 1. The
    // banana's first four children are its peel strips, the chocolate bar's children its pieces,
    // the watermelon turns (WatermelonDrag, off until its guide lines show) to shed its skin.
    static GameObject FruitPrefab(int i) {
        string name = Fruits[i];
        return Scenery.Prefab(() => {
            var fruit = new GameObject(name);
            fruit.transform.position = fruitAt;
            if (name == "巧克力") {
                for (int j = 0; j < 4; j++) {
                    Props.Renderer(Scenery.Obj("块" + (j + 1), fruit, new Vector3(0.05f * j - 0.075f, 0, 0)), "chocolate");
                }
                return fruit;
            }
            var parent = fruit;
            if (name == "香蕉") {
                for (int j = 0; j < 4; j++) {
                    Props.Renderer(Scenery.Obj("皮" + (j + 1), fruit), "peel");
                }
            } else if (name == "西瓜") {
                var drag = fruit.AddComponent<WatermelonDrag>();
                drag.enabled = false;
                drag.obj = fruit.transform;
                drag.WatermelonSkin = Scenery.Obj("西瓜皮", fruit);
                Props.Renderer(drag.WatermelonSkin, "skin");
                drag.WatermelonMeat = Scenery.Obj("西瓜肉", fruit);
                parent = drag.WatermelonMeat;
            }
            var body = Scenery.Obj(name + "1", parent);
            body.tag = "Fruit";
            Props.Renderer(body, name);
            body.AddComponent<ShatterTool>();
            body.AddComponent<SendPostSplitMessage>();
            return fruit;
        });
    }

    // Fruit i's guide lines: kiwi, ginger, onion and star fruit have their own controllers. Each
    // line holds its drag handle 刀 (with the hint hand 手) and the point 终点 a swipe ends at: down
    // the fruit, chocolate's third line to the right. The banana has four peel lines before.
    static void GuideLines(int i) {
        string name = Fruits[i];
        var go = Scenery.Obj(name, Controller.GuideLineGo, fruitAt - board);
        go.SetActive(false);
        GuideLinesController lines;
        switch (name) {
            case "猕猴桃": lines = go.AddComponent<KiWiGuideLine>(); break;
            case "生姜": lines = go.AddComponent<GingerGuideLine>(); break;
            case "洋葱": lines = go.AddComponent<OnionGuideLine>(); break;
            case "杨桃": lines = go.AddComponent<PeachGuideLine>(); break;
            default: lines = go.AddComponent<GuideLinesController>(); break;
        }
        lines.IFuiFruitName = (FruitName)i;
        int count = name == "香蕉" || name == "辣椒" ? 2 : 3;
        lines.CutPos = new Transform[count];
        lines.GuideLines = new GameObject[count];
        for (int j = 0; j < count; j++) {
            float x = 0.06f * (j - (count - 1) / 2f);
            lines.CutPos[j] = Scenery.Obj("切点" + (j + 1), go, new Vector3(x, 0, 0)).transform;
            bool right = name == "巧克力" && j >= 2;
            lines.GuideLines[j] = Line("线" + (j + 1), go, new Vector3(x, 0, -0.1f), right ? new Vector3(0.4f, 0, 0) : new Vector3(0, -0.3f, 0));
        }
        if (name == "香蕉") {
            var swipes = new[] { new Vector3(0.5f, 0.5f, 0), new Vector3(0.5f, 0.5f, 0), new Vector3(0.7f, 0, 0), new Vector3(0.65f, -0.2f, 0) };
            lines.PeelLines = new GameObject[4];
            for (int j = 0; j < 4; j++) {
                lines.PeelLines[j] = Line("剥皮" + (j + 1), go, new Vector3(-0.3f, -0.2f, -0.1f), swipes[j]);
            }
        }
        if (name == "西瓜") {
            lines.RotateHint = Scenery.Obj("旋转提示", go, new Vector3(0, 0, -0.1f));
            lines.RotateHint.AddComponent<GuideRotate>();
        }
    }

    static GameObject Line(string name, GameObject parent, Vector3 position, Vector3 swipe) {
        var line = Scenery.Obj(name, parent, position);
        line.SetActive(false);
        var handle = Scenery.Box("刀", line, Vector3.zero, new Vector3(0.04f, 0.04f, 0.02f));
        handle.AddComponent<GuideLineDrag>().Image = Scenery.Obj("手", handle);
        Scenery.Obj("终点", line, swipe);
        return line;
    }
}

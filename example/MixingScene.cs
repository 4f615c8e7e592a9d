/*
 * Builds the mixing stage: five cameras, a hidden OK-button UI, the mixing machine, the turning
 * source tray and the blender with its flavour bottles. The parts are chained in build order. The
 * tray gets the machine, and the blender gets the tray and the UI, so the mixer must exist before
 * the tray and the tray before the blender. The blender's flavour config is generated here from
 * four base colours, and the two priced flavours are registered with MainScene's product list for
 * the store.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The mixing stage: the mixing machine with two valves (each drains a container through a tube)
/// and its press button, the tray of three source bowls, the blender with its bottles, its cup on
/// layer 1 (where flavours are dropped) and its button, the OK buttons, the flavour icons for the
/// belt (two free, two priced) and the five mixing cameras.
/// </summary>
public static class MixingScene {

    /// <summary>
    /// Flavors and baseColors pair up by index, and BuildBlender reads baseColors[i] for every
    /// flavour index, so both arrays need the same length.
    /// </summary>
    static readonly string[] Flavors = { "草莓", "芒果", "蓝莓", "巧克力" };
    static readonly Color[] baseColors = {
        new Color(1f, 0.3f, 0.4f, 1), new Color(1f, 0.75f, 0.2f, 1), new Color(0.4f, 0.3f, 0.9f, 1), new Color(0.45f, 0.25f, 0.1f, 1)
    };

    /// <summary>
    /// Stage objects are parented under PFG, while the machines themselves go into World at x = 10
    /// and x = 20.
    /// </summary>
    public static PFStage Build() {
        var stage = Scenery.Obj("Mixing", MainScene.Pfg.gameObject).AddComponent<MixingStage>();
        MainScene.Camera("混合机", new Vector3(10, 1.5f, -4), Vector3.zero);
        MainScene.Camera("托盘机", new Vector3(10, 1.2f, -6), new Vector3(10, 0, 0));
        MainScene.Camera("托盘机伸缩_活动", new Vector3(15, 1.5f, -5), Vector3.zero);
        MainScene.Camera("搅拌机", new Vector3(20, 1.5f, -3), Vector3.zero);
        MainScene.Camera("搅拌机_放大", new Vector3(20, 1.2f, -2.2f), new Vector3(15, 0, 0));
        stage.ui = BuildUi();
        // The out parameter hands the machine's tour straight to the stage's mixingTour field.
        stage.mixer = BuildMixer(out stage.mixingTour);
        stage.srcCon = BuildSourceContainer(stage.mixer);
        stage.blender = BuildBlender(stage.srcCon, stage.ui);
        return stage;
    }

    static MixingUI BuildUi() {
        var go = MainScene.Ui("MixingUI", MainScene.Canvas, new Vector2(640, 360), new Vector2(1280, 720));
        // The UI root starts hidden, and each OK button is also hidden on its own.
        go.SetActive(false);
        var ui = go.AddComponent<MixingUI>();
        ui.okBtn = OkButton("OK", go, new Vector2(1180, 100), ui);
        ui.okBtnFinish = OkButton("OK完成", go, new Vector2(1180, 560), ui);
        return ui;
    }

    static GameObject OkButton(string name, GameObject parent, Vector2 position, MixingUI ui) {
        var go = MainScene.Ui(name, parent, position, new Vector2(120, 120));
        go.AddComponent<Image>();
        // Both OK buttons call the same ui.ButtonClick handler.
        go.AddComponent<Button>().onClick.AddListener(ui.ButtonClick);
        // Given the button's own pixel position, the hidden glow ring centres on the button, 40
        // pixels larger each way.
        MainScene.Ui("光圈", go, position, new Vector2(160, 160)).SetActive(false);
        go.SetActive(false);
        return go;
    }

    static MixingMachine BuildMixer(out MixingTour tour) {
        var go = Scenery.Obj("混合机", MainScene.World, new Vector3(10, 0, 0));
        go.AddComponent<Animator>().enabled = false;
        var mixer = go.AddComponent<MixingMachine>();
        mixer.eachPressMixingTimes = "2,3";
        mixer.runAudio = Scenery.Audio(go, "run", true);
        // The wheels sit mirrored at x = -1.2 and 1.2, each with its own guide voice.
        mixer.valves = new[] { Valve(go, 1, -1.2f, "01002"), Valve(go, 2, 1.2f, "01003") };
        mixer.btnFx = Scenery.Off(Scenery.Obj("按钮光圈", go, new Vector3(0, 0.6f, -0.8f)));
        mixer.greenBtn = Scenery.Off(Scenery.Obj("绿灯", go, new Vector3(0.5f, 0.6f, -0.8f)));
        mixer.finishFx = Scenery.Off(Scenery.Obj("完成特效", go, new Vector3(0, 2, -0.5f)));
        mixer.exportFx = Scenery.Effect("出料特效", go, new Vector3(0, 0, -1));

        var water = Scenery.Obj("水", go, new Vector3(0, 1, 0.5f)).AddComponent<MixingMachineWater>();
        water.waterLevelRange = new Vector2(0.4f, 1.2f);
        water.maxMixingSpd = 10;
        water.mixingSpdChangeTime = 1;
        water.bumpScale = 1;
        water.waterRend = Props.Renderer(water.gameObject, "water");
        var surface = Scenery.Box("水面", water.gameObject, Vector3.zero, new Vector3(1.6f, 0.1f, 1.6f));
        water.water = surface.AddComponent<DynamicWater>();
        surface.AddComponent<DynamicWaterSolverAmbientSimple>();
        water.splashFx = Scenery.Effect("水花", water.gameObject, Vector3.zero);
        mixer.water = water;

        var button = Scenery.Box("搅拌按钮", go, new Vector3(0, 0.6f, -0.7f), new Vector3(0.5f, 0.3f, 0.3f));
        mixer.button = button.AddComponent<MixingMachineButton>();
        // This is the collider Scenery.Box gave the button's box.
        mixer.button.col = button.GetComponent<Collider>();
        mixer.button.outTrans = Scenery.Obj("按钮外", go, new Vector3(0, 0.6f, -0.7f)).transform;
        // The inner pose is 0.1 further along +z, into the machine, since the button sits on its
        // -z face.
        mixer.button.inTrans = Scenery.Obj("按钮内", go, new Vector3(0, 0.6f, -0.6f)).transform;

        tour = Scenery.Obj("混合提示", go).AddComponent<MixingTour>();
        tour.enabled = false;
        // The tour shares the machine's valve array, so both see the same two valves.
        tour.valves = mixer.valves;
        tour.tourIdleTimeRange = new Vector2(5, 8);
        return mixer;
    }

    // A valve wheel the finger turns; it drains container n through tube n.
    static ValveControl Valve(GameObject mixer, int n, float x, string guideSound) {
        var go = Scenery.Box("阀门" + n, mixer, new Vector3(x, 1.6f, -0.6f), new Vector3(1.6f, 1.6f, 0.2f));
        go.GetComponent<Collider>().enabled = false;
        var spin = go.AddComponent<SpinGestureDetection>();
        spin.radius = 0.5f;
        spin.doSpinScale = true;
        var valve = go.AddComponent<ValveControl>();
        valve.valve = spin;
        valve.minFlowSpd = 0.3f;
        valve.maxFlowSpd = 1;
        valve.flowSpdChangeTime = 2;
        valve.guideSoundId = guideSound;
        valve.container = Scenery.Obj("容器" + n, mixer, new Vector3(x, 2.8f, 0.3f)).AddComponent<Animator>();
        // Container and tube share the wheel's x: the container sits above it at y = 2.8, the tube
        // below at y = 1.1.
        valve.tube = Scenery.Obj("管子" + n, mixer, new Vector3(x, 1.1f, 0.3f)).AddComponent<Animator>();
        valve.flowSound = Scenery.Audio(valve.tube.gameObject, "flow", true);
        valve.spinNoise = Scenery.Audio(go, "noise", true);
        valve.tour = Scenery.Off(Scenery.Obj("阀门提示" + n, mixer, new Vector3(x, 1.6f, -0.8f))).AddComponent<SpiningIndicator>();
        valve.tour.rotateSpd = 180;
        valve.tour.spiningDuration = 2;
        // Both valve hints use the same voice, while the guide sounds differ per valve.
        valve.tour.tourVoiceId = "01004";
        return valve;
    }

    // The tray: a disk turning three bowls, each with its juice.
    static SourceContainer BuildSourceContainer(MixingMachine mixer) {
        var go = Scenery.Obj("原汁托盘", MainScene.World, new Vector3(10, 0, -2.5f));
        go.AddComponent<Animator>().enabled = false;
        var con = go.AddComponent<SourceContainer>();
        con.machine = mixer;
        con.bowlDisk = Scenery.Obj("转盘", go);
        var bowls = new GameObject[3];
        con.fluids = new SourceBowl[3];
        for (int i = 0; i < 3; i++) {
            // The bowls are 120 degrees apart on a circle of radius 0.8. Bowl 1 at 90° lands at
            // (0, 0, 0.8), bowl 2 at -30° at about (0.69, 0, -0.4), bowl 3 at -150° at about
            // (-0.69, 0, -0.4).
            float a = (90 - i * 120) * Mathf.Deg2Rad;
            bowls[i] = Scenery.Obj("碗" + (i + 1), con.bowlDisk, new Vector3(Mathf.Cos(a), 0, Mathf.Sin(a)) * 0.8f);
            var bowl = Scenery.Obj("原汁" + (i + 1), bowls[i]).AddComponent<SourceBowl>();
            bowl.initScale = 0.2f;
            bowl.endScale = 1;
            bowl.fluidInitY = 0;
            bowl.fluidEndY = 0.3f;
            bowl.fluid = Scenery.Obj("液体", bowl.gameObject);
            Props.Renderer(bowl.fluid, "juice");
            bowl.splashFx = Scenery.Effect("水花", bowl.gameObject, Vector3.zero);
            con.fluids[i] = bowl;
        }
        Scenery.Set(con, "bowls", bowls);
        return con;
    }

    static BlenderMachine BuildBlender(SourceContainer srcCon, MixingUI ui) {
        // The cup is a separate World object, not a child of the blender, so moving the blender
        // leaves it in place.
        var cup = Scenery.Box("搅拌杯", MainScene.World, new Vector3(20, 1.3f, 0), new Vector3(1.2f, 1.4f, 1.2f));
        cup.layer = 1;
        var go = Scenery.Obj("搅拌机", MainScene.World, new Vector3(20, 0, 0));
        go.AddComponent<Animator>();
        var blender = go.AddComponent<BlenderMachine>();
        Scenery.Box("搅拌机按钮", go, new Vector3(0, 0.5f, -0.7f), new Vector3(0.6f, 0.3f, 0.3f));
        blender.srcCon = srcCon;
        blender.mixingUi = ui;
        blender.eachPressMixingTimes = "1.5,1.5";
        blender.runAudio = Scenery.Audio(go, "run", true);
        blender.btnFx = Scenery.Off(Scenery.Obj("按钮光圈", go, new Vector3(0, 0.5f, -0.9f)));
        blender.pressFx = Scenery.Off(Scenery.Obj("按下光圈", go, new Vector3(0, 0.5f, -0.9f)));
        blender.stainRend = Props.Renderer(Scenery.Obj("杯壁", go, new Vector3(0, 1.3f, 0)), "stain");
        blender.dropFxRoot = Scenery.Obj("滴落", go, new Vector3(0, 2, 0)).transform;
        blender.exportFX = Scenery.Effect("出汁特效", go, new Vector3(0, 0.3f, -0.5f));
        Scenery.Obj("漩涡", go, new Vector3(0, 1.2f, 0)).AddComponent<BlenderTwirl>();

        var water = Scenery.Obj("果汁", go, new Vector3(0, 1.1f, 0));
        blender.water = water.AddComponent<BlenderWaterV2>();
        blender.water.meshRend = water.AddComponent<SkinnedMeshRenderer>();
        blender.water.meshRend.sharedMaterial = new Material(Shader.Find("Standard")) { name = "blend" };
        // A straight ramp from (0, 0) to (1, 1).
        blender.water.waveCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
        blender.water.particleRend = Props.Renderer(Scenery.Off(Scenery.Obj("泡泡", water)), "bubbles");

        var config = ScriptableObject.CreateInstance<FlavorConfig>();
        // The first entry, with from and to both -1, carries a cream white. Each flavour then adds
        // one entry with to = -1 and one per flavour j, giving 1 + 4 × (1 + 4) = 21 items.
        var items = new System.Collections.Generic.List<FlavorConfigItem> {
            new FlavorConfigItem { from = -1, to = -1, color = new Color(1f, 0.97f, 0.9f, 1) }
        };
        blender.bottles = new FlavorBottle[Flavors.Length];
        blender.bottleIconPrefabs = new GameObject[Flavors.Length];
        for (int i = 0; i < Flavors.Length; i++) {
            items.Add(new FlavorConfigItem { from = i, to = -1, color = baseColors[i] });
            // Lerp at 0.35 keeps 65% of flavour i. Strawberry then mango gives (1, 0.3 + 0.35 ×
            // 0.45, 0.4 - 0.35 × 0.2) = (1, 0.4575, 0.33). For i = j the entry equals the base
            // colour.
            for (int j = 0; j < Flavors.Length; j++) {
                // The first flavour leads the mix.
                items.Add(new FlavorConfigItem { from = i, to = j, color = Color.Lerp(baseColors[i], baseColors[j], 0.35f) });
            }
            blender.bottles[i] = Bottle(go, i);
            // The first two flavours are free; the others are sold for coins.
            blender.bottleIconPrefabs[i] = MainScene.BeltIcon(Flavors[i], i < 2 ? "免费" : Flavors[i] + "原汁");
        }
        // These names match the icon products made for i = 2 and 3 above, 蓝莓原汁 at 3 and 巧克力原汁 at
        // 30. MainScene copies them into the store after all stages are built.
        MainScene.Price(Flavors[2] + "原汁", 3);
        MainScene.Price(Flavors[3] + "原汁", 30);
        config.items = items.ToArray();
        blender.config = config;
        return blender;
    }

    static FlavorBottle Bottle(GameObject blender, int i) {
        // The bottles start hidden in a row centred on the blender: x = 0.3i - 0.45 gives -0.45,
        // -0.15, 0.15 and 0.45 at height 2.6.
        var go = Scenery.Off(Scenery.Obj(Flavors[i] + "瓶", blender, new Vector3(0.3f * i - 0.45f, 2.6f, 0)));
        go.AddComponent<Animator>();
        var bottle = go.AddComponent<FlavorBottle>();
        bottle.pourFx = Scenery.Obj("倒汁", go).AddComponent<ParticleSystem>();
        // Here i is Bottle's own parameter, so each drop prefab keeps its flavour's name even when
        // the factory runs later.
        bottle.dropFxPf = Scenery.Prefab(() => {
            var fx = new GameObject(Flavors[i] + "滴");
            fx.AddComponent<ParticleSystem>();
            return fx;
        });
        return bottle;
    }
}

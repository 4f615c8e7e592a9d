using Talmenix.AD.Appodeal;
using Talmenix.Framework.YouTuBeTV;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Builds the welcome scene 欢迎界面: Miaomiao with the hippo and the hedgehog in front of the
/// factory, the main and UI cameras with the poses of the play sequence, the play button with its
/// idle bounce, the candy-factory entry and its thought bubble, the YouTube TV, clouds, the sound
/// master, the ad timer and the scene loader (through the loading scene). Also builds that
/// loading scene.
/// </summary>
public static class WelcomeScene {

    // Every key the welcome scene's scripts ask the sound master for.
    static readonly string[] soundKeys = {
        "001标题弹出", "002机房运行", "00001", "00002", "003点击开始", "00004",
        "DZ01_01妙妙卖雪糕", "DZ02_01河马开场开心", "DZ03_01刺猬开场开心"
    };

    public static void Build() {
        var world = Scenery.Root("World");
        var canvas = Scenery.Root("Canvas");
        canvas.AddComponent<RectTransform>();
        canvas.AddComponent<Canvas>();

        var origin = Scenery.Obj("camera origin", world, new Vector3(0, 3, -12), new Vector3(10, 0, 0));
        var main = Scenery.Cam("Main Camera", Scenery.Root("MainCamera"), origin.transform.position, origin.transform.eulerAngles);
        main.gameObject.tag = "MainCamera";
        var uicam = Scenery.Cam("UICamera", Scenery.Root("UICameraRoot"), new Vector3(0, 100, -10), Vector3.zero);
        uicam.orthographic = true;
        uicam.depth = 1;

        Scenery.SoundMaster(soundKeys);
        Scenery.Root("SceneLoader").AddComponent<SceneLoader>().loadingScene = Scenes.Loading;
        Scenery.Root("ShowADctr").AddComponent<ShowADctr>();

        var welcome = Scenery.Root("WelcomeMrg").AddComponent<WelcomeMrg>();
        // The characters' clips call their events on this object.
        welcome.gameObject.AddComponent<Animator>();
        welcome.camGoPos = new[] {
            Scenery.Obj("camera leg 1", world, new Vector3(0, 2.5f, -7), new Vector3(8, 0, 0)).transform,
            Scenery.Obj("camera leg 2", world, new Vector3(0, 2, -4), new Vector3(5, 0, 0)).transform
        };
        welcome.uicam = uicam;
        welcome.uicamGoPos = Scenery.Obj("ui camera goal", world, new Vector3(0, 100, -6)).transform;
        welcome.player = Scenery.Obj("妙妙", world, new Vector3(0, 0, 1), new Vector3(0, 180, 0));
        welcome.player.AddComponent<Animator>();
        welcome.hema = Character("河马", world, new Vector3(-5, 0, 2), 90);
        welcome.hemaTargetPos = Scenery.Obj("河马 mark", world, new Vector3(-1.2f, 0, 0)).transform;
        welcome.hemaLArmPalm = Scenery.Obj("左手掌", welcome.hema);
        welcome.hemaRArmPalm = Scenery.Obj("右手掌", welcome.hema);
        welcome.iceCreamL = Scenery.Obj("雪糕L", welcome.hema);
        welcome.ciwei = Character("刺猬", world, new Vector3(5, 0, 2), 270);
        welcome.ciweiTargetPos = Scenery.Obj("刺猬 mark", world, new Vector3(1.2f, 0, 0)).transform;
        welcome.ciweiLArmPalm = Scenery.Obj("左手掌", welcome.ciwei);
        welcome.ciweiRArmPalm = Scenery.Obj("右手掌", welcome.ciwei);
        welcome.iceCreamR = Scenery.Obj("雪糕R", welcome.ciwei);
        foreach (var palm in new[] { welcome.hemaLArmPalm, welcome.hemaRArmPalm, welcome.ciweiLArmPalm, welcome.ciweiRArmPalm }) {
            palm.SetActive(false);
        }
        welcome.huanyingjiemian = Scenery.Obj("欢迎界面", world, new Vector3(0, 4, 0));
        welcome.huanyingjiemian.AddComponent<Animator>();
        welcome.tipic = Scenery.Obj("提示", world, new Vector3(5, 3.5f, 7));
        welcome.tipic.SetActive(false);
        welcome.WelcomeBusCanvas = MainScene.Ui("内景UI", canvas, new Vector2(640, 360), new Vector2(10, 10));
        welcome.ParentCenter = MainScene.Ui("家长中心", canvas, new Vector2(60, 660), new Vector2(80, 80));
        welcome.EventSystemP = Scenery.Root("EventSystem");
        welcome.EventSystemP.AddComponent<EventSystem>();

        var play = MainScene.Ui("开始按钮", canvas, new Vector2(640, 150), new Vector2(100, 60));
        play.AddComponent<Image>();
        play.transform.localScale = new Vector3(2.626756f, 2.626756f, 0);
        var bounce = play.AddComponent<ZALVENIATweenScale>();
        bounce.useCurrentValueAsStartingValue = true;
        bounce.toValue = new Vector3(2.9f, 2.9f, 0);
        bounce.duration = 0.6f;
        bounce.loop = ZALVENIATweenBase.LoopMode.PingPong;
        play.AddComponent<PlayBtnClick>().welcomMgr = welcome;

        // Miaomiao's thought bubble shows candy pictures above the factory; a tap on the factory
        // hides it while the camera flies in.
        var thought = MainScene.Ui("糖果气泡", canvas, new Vector2(1060, 620), new Vector2(120, 100)).AddComponent<ThoughtMgr>();
        thought.imag = MainScene.Ui("糖果图", thought.gameObject, new Vector2(1060, 620), new Vector2(80, 80));
        thought.imag.AddComponent<Image>();
        thought.imag.transform.localScale = Vector3.zero;
        var candy = Scenery.Box("糖果工厂", world, new Vector3(6, 1.5f, 8), new Vector3(4, 3, 4)).AddComponent<CandyMgr>();
        candy.CamPos = Scenery.Obj("糖果工厂 camera", world, new Vector3(4.5f, 2, 1.5f), new Vector3(5, 15, 0)).transform;
        candy.CamOriginPos = origin.transform;
        candy.Ui = thought.gameObject;
        candy.Welcome = welcome;

        var tv = Scenery.Box("YouTube", world, new Vector3(-6, 1.5f, 8), new Vector3(2, 1.5f, 0.5f)).AddComponent<YouTubeTV>();
        tv.MoveSpace = new Vector3(0, 0.2f, 0);
        tv.IsShowInZh = true;
        var entry = MainScene.Ui("YouTube入口", canvas, new Vector2(1220, 660), new Vector2(80, 80));
        entry.AddComponent<Image>();
        entry.AddComponent<Button>();
        entry.AddComponent<YoutubeEntryController>();

        Cloud(world, new Vector3(-8, 7, 15));
        Cloud(world, new Vector3(3, 8, 18));
        Scenery.ActivateRoots();
    }

    /// <summary>
    /// The loading scene: two bouncing popsicles on a running belt.
    /// </summary>
    public static void BuildLoading() {
        var root = Scenery.Root("Loading");
        var main = Scenery.Cam("Main Camera", root, new Vector3(0, 1, -8), Vector3.zero);
        main.gameObject.tag = "MainCamera";
        var pop = root.AddComponent<LoadingPop>();
        pop.pop1 = Scenery.Obj("pop1", root, new Vector3(-1, 1, 0));
        pop.pop1.AddComponent<Animator>();
        pop.pop2 = Scenery.Obj("pop2", root, new Vector3(1, 1, 0));
        pop.pop2.AddComponent<Animator>();
        var belt = Scenery.Obj("belt", root);
        belt.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Standard"));
        belt.AddComponent<LoadingConveyorBelt>();
        Scenery.ActivateRoots();
    }

    static GameObject Character(string name, GameObject world, Vector3 position, float heading) {
        var go = Scenery.Obj(name, world, position, new Vector3(0, heading, 0));
        go.AddComponent<Animator>();
        return go;
    }

    // A cloud drifting right across the sky, then starting again from the left.
    static void Cloud(GameObject world, Vector3 position) {
        var cloud = Scenery.Obj("云", world, position);
        Scenery.Set(cloud.AddComponent<Cloud>(), "pos", new[] {
            Scenery.Obj("云 end", world, new Vector3(14, position.y, position.z)).transform,
            Scenery.Obj("云 start", world, new Vector3(-14, position.y, position.z)).transform
        });
    }
}

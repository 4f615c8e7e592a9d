using UnityEngine;

/// <summary>
/// The freezing stage: the freezer (mould slots as its first children, the door handle, the crank
/// turned by a circling finger, the thermometer's pointer, frost, effects, sounds), the export
/// plate on layer 1 with its slots, the slot layout of Miaomiao's plate, her marks, the tours and
/// the cameras 送入冰箱_活动, 冰箱 and 取冰棒. The freezer faces +z and the cameras look back along
/// -z, as PopsicleDragDrop's depth sum assumes.
/// </summary>
public static class FreezingScene {

    public static PFStage Build() {
        var stage = Scenery.Obj("Freezing", MainScene.Pfg.gameObject).AddComponent<FreezingStage>();
        MainScene.Camera("送入冰箱_活动", new Vector3(-57, 2.5f, 7), new Vector3(15, 180, 0), 50);
        MainScene.Camera("冰箱", new Vector3(-59, 2, 4.5f), new Vector3(0, 180, 0), 40);
        MainScene.Camera("取冰棒", new Vector3(-60, 3, 6), new Vector3(21.8f, 180, 0), 50);

        var station = Scenery.Obj("冰箱站", MainScene.World, new Vector3(-60, 0, 0));
        stage.freezer = BuildFreezer(station);
        stage.dragDrop = stage.freezer.GetComponent<PopsicleDragDrop>();
        stage.dragDrop.targetPlate = BuildPlate(station);
        stage.plateMoveEndPos = Scenery.Obj("托盘终点", station, new Vector3(0, 0.3f, 2.5f)).transform;
        stage.platePos = Slots(Scenery.Obj("喵喵托盘位置", station), 0.5f).transform;
        stage.miaoMiaoPos = Scenery.Obj("喵喵起点", station, new Vector3(3.5f, 0, 1.5f), new Vector3(0, 180, 0)).transform;
        stage.miaoMiaoEndPos = Scenery.Obj("喵喵终点", station, new Vector3(3.5f, 0, 1.5f), new Vector3(0, 270, 0)).transform;

        var tour = Scenery.Obj("冰箱提示", station).AddComponent<FreezerTour>();
        tour.enabled = false;
        tour.freezer = stage.freezer;
        tour.spinReminderRange = new Vector2(5, 8);
        tour.spinInd = Scenery.Off(Scenery.Obj("旋转提示", station, new Vector3(2.1f, 2.4f, 1))).AddComponent<SpiningIndicator>();
        tour.spinInd.rotateSpd = 180;
        tour.spinInd.spiningDuration = 2;
        tour.spinInd.tourVoiceId = "04001";
        // The flashing hint where the door swings to (the handle shows at the screen's left); the door
        // is dragged towards it.
        tour.openInd = Scenery.Off(MainScene.Ui("开门提示", MainScene.Canvas, new Vector2(140, 360), new Vector2(120, 120)));
        tour.openInd.AddComponent<CanvasGroup>();
        tour.openInd.AddComponent<FreezerOpenTour>().flashSpd = 4;
        stage.tour = tour;
        return stage;
    }

    static Freezer BuildFreezer(GameObject station) {
        var go = Scenery.Obj("冷冻机", station);
        go.AddComponent<Animator>();
        // Slot i is child i: FreezingStage puts mould i there.
        Slots(go, 1);
        var freezer = go.AddComponent<Freezer>();
        // On the freezer itself, so a popsicle drag's press and drag handlers are one object.
        go.AddComponent<PopsicleDragDrop>();
        Scenery.Box("冰箱门", go, new Vector3(2.1f, 1, 0.8f), new Vector3(0.3f, 1.2f, 0.2f));

        // A child of the freezer, so the freezer's Awake locks it before it is ever enabled.
        var crank = Scenery.Box("摇杆", go, new Vector3(2.1f, 2.4f, 0.8f), new Vector3(1.2f, 1.2f, 0.1f));
        freezer.rotator = crank.AddComponent<SpinGestureDetection>();
        freezer.rotator.radius = 0.5f;
        freezer.pointer = Scenery.Obj("指针", go, new Vector3(-1.6f, 2.4f, 0.8f)).transform;
        freezer.frostRends = new Renderer[] { Props.Renderer(Scenery.Obj("门霜", go, new Vector3(0, 1, 0.8f)), "冰霜") };
        freezer.innerWall = Props.Renderer(Scenery.Obj("内壁", go, new Vector3(0, 1, -0.6f)), "内壁");
        freezer.freezeFx = Scenery.Off(Scenery.Obj("冷气", go, new Vector3(0, 2, 0.8f))).AddComponent<SmartGameEffect>();
        Scenery.Obj("particles", freezer.freezeFx.gameObject).AddComponent<ParticleSystem>();
        freezer.openFx = Scenery.Off(Scenery.Obj("开门特效", go, new Vector3(0, 1, 1)));
        freezer.doneFx = Scenery.Off(Scenery.Obj("完成特效", go, new Vector3(-1.6f, 2.4f, 1)));
        freezer.tempRaiseFx = Scenery.Off(Scenery.Obj("升温", go, new Vector3(-1.6f, 2.8f, 1)));
        freezer.tempDropFx = Scenery.Off(Scenery.Obj("降温", go, new Vector3(-1.6f, 2, 1)));
        freezer.coldFxPf = Scenery.Prefab(() => {
            var fx = new GameObject("冰棒冷气");
            fx.AddComponent<ParticleSystem>();
            return fx;
        });
        freezer.spinAudio = Scenery.Audio(crank, "spin", false);
        freezer.runAudio = Scenery.Audio(go, "run", true);
        return freezer;
    }

    // Starts below the freezer, hidden; the stage shows it and moves it in front.
    static FreezerExportPlate BuildPlate(GameObject station) {
        var go = Scenery.Off(Scenery.Box("出口托盘", station, new Vector3(0, -3, 2.5f), new Vector3(4, 0.2f, 1.4f)));
        go.layer = 1;
        Slots(go, 0.6f);
        return go.AddComponent<FreezerExportPlate>();
    }

    // Three slots side by side as the next children of go.
    static GameObject Slots(GameObject go, float y) {
        for (int i = 0; i < 3; i++) {
            Scenery.Obj("位置" + (i + 1), go, new Vector3(1.2f * (i - 1), y, 0));
        }
        return go;
    }
}

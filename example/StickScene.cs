using UnityEngine;

/// <summary>
/// The stick station at the conveyor: SelectStickController with SelectStickStage and the stick
/// drag, the conveyor 传送带 (its renderer scrolls; a swipe on it moves the moulds on) with the stick
/// drop collider 选棒子 at the operation mould, the moulds' places, the swipe hint, where the last
/// mould goes, the stick icons and prefabs and the view 传送带.
/// </summary>
public static class StickScene {

    static readonly Vector3 stick = new Vector3(3, 0.8f, 3.2f);
    static readonly Vector3 step = new Vector3(0.4f, 0, 0);

    public static PFStage Build() {
        MainScene.Camera("传送带", stick + new Vector3(-0.3f, 0.6f, -1.2f), new Vector3(25, 0, 0));

        var root = Scenery.Obj("选棒子站", MainScene.World);
        var controller = root.AddComponent<SelectStickController>();
        var stage = root.AddComponent<SelectStickStage>();
        root.AddComponent<UiStickDrag>();

        var conveyor = Scenery.Box("传送带", root, stick + new Vector3(0, 0, 0.3f), new Vector3(3, 0.6f, 0.05f));
        conveyor.AddComponent<ScrollDrag>();
        controller.ConveyorBelts = conveyor;
        Props.Renderer(conveyor, "conveyor");
        Scenery.Box("选棒子", conveyor, new Vector3(0, 0.1f, -0.3f), new Vector3(0.3f, 0.4f, 0.3f));
        Scenery.Obj("滑动终点", conveyor, new Vector3(-0.5f, 0, -0.3f));
        controller.stickMoveGuide = Scenery.Obj("滑动提示", root, stick + new Vector3(0, 0.3f, -0.2f));
        controller.stickMoveGuide.SetActive(false);

        var places = Scenery.Obj("模具位置", root);
        var transitions = CutFruitScene.Transitions;
        transitions.ConveyorPos = new Transform[3];
        for (int i = 0; i < 3; i++) {
            transitions.ConveyorPos[i] = Scenery.Obj("位置" + (i + 1), places, stick - step * i).transform;
        }
        var moulds = MouldScene.Moulds;
        moulds.conveyorStep = step;
        moulds.mouldOperatorCompletePos = Scenery.Obj("插好棒子", root, stick + step * 2).transform;

        string[] sticks = { "木棒", "彩棒", "糖棒" };
        controller.UiPrefabs = new GameObject[sticks.Length];
        moulds.stickPrefabs = new GameObject[sticks.Length];
        for (int i = 0; i < sticks.Length; i++) {
            string name = sticks[i];
            controller.UiPrefabs[i] = MouldScene.Icon(name, false);
            moulds.stickPrefabs[i] = Scenery.Prefab(() => {
                var go = new GameObject(name);
                Props.Renderer(go, name);
                return go;
            });
        }
        return stage;
    }
}

using UnityEngine;

/// <summary>
/// The mould station beside the board: the turntable MouldUpDownMachine with the drop collider
/// mouldCollider at its front, the pour trigger 注入口 above it, the syringes' pour anchors, the
/// fruit slots of the three moulds (果肉位1..3, on the turntable where each mould is put), the
/// mould prefabs (Props.Mould) with their belt icons and the view 选择模具.
/// </summary>
public static class MouldScene {

    static readonly Vector3 turntable = new Vector3(-0.2f, 0.8f, 3.6f);
    static readonly Vector3 front = new Vector3(0, 0, -0.3f);

    public static SelectMouldController Select;
    public static MouldController Moulds;

    public static void Build(GameObject cutFruit) {
        MainScene.Camera("选择模具", new Vector3(-0.05f, 1.6f, 2), new Vector3(30, 0, 0));

        var root = Scenery.Obj("选择模具", cutFruit);
        Select = root.AddComponent<SelectMouldController>();
        root.AddComponent<UiMouldDrag>().mouldDragEffect = Scenery.Off(Scenery.Obj("拖模具提示", root, turntable + front));
        Moulds = root.AddComponent<MouldController>();
        Select.IMouldController = Moulds;
        Select.MouldUpDownMachine = Scenery.Obj("转盘", root, turntable);
        Select.MouldUpDownMachine.AddComponent<MouldTurntable>();
        Props.Renderer(Select.MouldUpDownMachine, "turntable");
        Scenery.Box("mouldCollider", root, turntable + front + new Vector3(0, 0.1f, 0), new Vector3(0.3f, 0.2f, 0.3f));
        Scenery.Box("注入口", root, turntable + front + new Vector3(0, 0.4f, 0), new Vector3(0.2f, 0.3f, 0.3f), true).AddComponent<MouldCollider>();

        var pos = Scenery.Obj("位置", root).AddComponent<PosMgr>();
        pos.mouldPos = new[] { Scenery.Obj("模具位", root, turntable + front).transform };
        pos.mouldPos[0].localScale = Vector3.one * 0.3f;
        pos.suckJuiceSyringesShowPos = Scenery.Obj("抽汁位", root, new Vector3(0.2f, 1.25f, 2.8f)).transform;
        pos.syringesPourPos = new Transform[3];
        for (int i = 0; i < 3; i++) {
            pos.syringesPourPos[i] = Scenery.Obj("注射位" + (i + 1), root, new Vector3(0.15f * (i + 1), 1.2f, 3.3f)).transform;
        }

        // On the turntable, so they turn with it: mould k is put on at the front after k turns.
        Moulds.FruitSlots = Scenery.Obj("果肉位", Select.MouldUpDownMachine).transform;
        for (int k = 0; k < 3; k++) {
            var at = Quaternion.Euler(0, -120 * k, 0) * front;
            var slots = Scenery.Box("果肉位" + (k + 1), Moulds.FruitSlots.gameObject, at + new Vector3(0, 0.1f, 0), new Vector3(0.25f, 0.2f, 0.25f));
            for (int j = 0; j < 3; j++) {
                Scenery.Obj("果肉" + (j + 1), slots, new Vector3(0.05f * (j - 1), 0.05f, 0));
            }
        }

        Moulds.juiceEffect = Effect("注入特效");
        Moulds.juiceEndEffect = Effect("注满特效");
        Moulds.mouldPrefabs = new GameObject[3];
        Select.UiPrefabs = new GameObject[3];
        for (int i = 0; i < 3; i++) {
            Moulds.mouldPrefabs[i] = Props.Mould("模具" + (i + 1));
            Select.UiPrefabs[i] = Icon("模具" + (i + 1), true);
        }
    }

    /// <summary>
    /// A free belt icon (name 图标) as MainScene.BeltIcon makes it, with the item's model: UiMouldDrag
    /// names its statistic after child 0, UiStickDrag after child 1.
    /// </summary>
    public static GameObject Icon(string name, bool modelFirst) {
        return Scenery.Prefab(() => {
            var icon = Scenery.Box(name + "图标", null, Vector3.zero, new Vector3(1.6f, 1.6f, 0.4f));
            if (modelFirst) {
                Props.Renderer(Scenery.Obj(name, icon), name);
            }
            var tag = Scenery.Obj("price", icon, new Vector3(0.6f, 0.6f, -0.3f)).AddComponent<PriceTag>();
            tag.buyProp = new PriceTag.BuyProp { Name = "免费", lockIcon = Scenery.Obj("lock", tag.gameObject).transform };
            if (!modelFirst) {
                Props.Renderer(Scenery.Obj(name, icon), name);
            }
            return icon;
        });
    }

    static GameObject Effect(string name) {
        return Scenery.Prefab(() => {
            var go = new GameObject(name);
            go.AddComponent<ParticleSystem>();
            return go;
        });
    }
}

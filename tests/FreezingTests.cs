using System.Linq;
using UnityEngine;
using Xunit;

public class FreezingTests : EngineTest {

    // Miaomiao carries the moulds in and the camera reaches the crank; the crank is turned until
    // the pointer reaches its target, then the camera goes to the export view.
    static readonly string[] Crank = { "wait 5", "spin 摇杆 3000", "wait 2" };
    static readonly string[] Open = { "drag 冰箱门 开门提示", "wait 1" };
    static readonly string[] Drops = {
        "drag 模具3(Clone) 出口托盘", "drag 模具1(Clone) 出口托盘", "drag 模具2(Clone) 出口托盘", "wait 0.5"
    };
    public static readonly string[] Play = Crank.Concat(Open).Concat(Drops).ToArray();

    // Stands in for the stick step until StickTests.Play exists: three moulds with their data and
    // sticks, left at the conveyor's end as MouldController leaves them, handed over at once.
    public class SticksDone : PFStage {
        public GameObject[] moulds;

        public override string StageName => "SelectStickStage";
        public override object FinalData => moulds;
        public override void SetData(object data) { }
        public override void Skip() { }

        public override void Initiate() {
            var conveyor = Scenery.Obj("传送带终点", MainScene.World, new Vector3(-50, 0.8f, 0), new Vector3(0, 90, 0));
            moulds = new GameObject[3];
            for (int i = 0; i < 3; i++) {
                var mould = Instantiate(Props.Mould("模具" + (i + 1)), conveyor.transform);
                mould.transform.localPosition = new Vector3(0, 0, 1.5f * i);
                mould.transform.localScale = Vector3.one * 0.8f;
                mould.AddComponent<PopsicleData>().Fruits.Add("猕猴桃");
                Scenery.Box("棒子", mould.transform.Find("body/mould/StickParent").gameObject, Vector3.zero, new Vector3(0.1f, 1, 0.1f));
                moulds[i] = mould;
            }
            NextStage();
        }
    }

    // Packaging's place: records what Freezing hands on.
    public class NextStageProbe : PFStage {
        public object data;

        public override string StageName => "Packaging";
        public override object FinalData => null;
        public override void SetData(object data) => this.data = data;
        public override void Initiate() { }
        public override void Skip() { }
    }

    FreezingStage freezing;
    Freezer freezer;
    FreezerExportPlate plate;
    NextStageProbe next;
    GameObject[] moulds;

    // Freezing as the stick step hands it over. Once StickTests.Play exists, this becomes LoadMain()
    // and playing the stages before through their Play lines.
    void Begin() {
        Engine.LoadScene(Scenes.Main);
        var pfg = PFG.Ins;
        freezing = pfg.stages.OfType<FreezingStage>().First();
        var sticks = Scenery.Obj("SticksDone", pfg.gameObject).AddComponent<SticksDone>();
        next = Scenery.Obj("Next", pfg.gameObject).AddComponent<NextStageProbe>();
        pfg.stages = new PFStage[] { sticks, freezing, next };
        Engine.RunUntil(() => pfg.CurrentStage == freezing);
        freezer = freezing.freezer;
        plate = freezing.dragDrop.targetPlate;
        moulds = freezing.molds;
    }

    static void Run(string[] lines) {
        foreach (var line in lines) {
            Player.Run(line);
        }
    }

    static void AssertAt(Transform expected, GameObject go) {
        Assert.True((expected.position - go.transform.position).magnitude < 1e-3f, go.name + " at " + go.transform.position);
    }

    [Fact]
    public void CrankOpenAndPlateEveryPopsicle() {
        Begin();
        Run(Crank);
        Assert.True(freezer.FreezeCompleted);
        Assert.Equal(freezer.targetRotation, freezer.pointer.eulerAngles.z, 3);
        // Reached 1, then fades by 0.02 a second.
        Assert.InRange(freezer.Progress, 0.9f, 1);

        Run(Open);
        Assert.True(freezer.IsOpen);
        Assert.All(moulds, m => Assert.NotNull(m.transform.Find("冰棒冷气")));

        var order = new[] { moulds[2], moulds[0], moulds[1] };
        for (int i = 0; i < 3; i++) {
            Player.Run(Drops[i]);
            Assert.Equal(i + 1, plate.PopIndex);
            Assert.Same(plate.transform, order[i].transform.parent);
            AssertAt(plate.transform.GetChild(i), order[i]);
        }
        Run(Drops.Skip(3).ToArray());
        Assert.Same(next, PFG.Ins.CurrentStage);
        Assert.Equal(order, next.data);
        AssertNoExceptions();
    }

    [Fact]
    public void DropOffThePlateSendsThePopsicleBackUntouchableUntilHome() {
        Begin();
        Run(Crank);
        Run(Open);
        var mould = moulds[0];
        var home = mould.transform.position;
        Engine.Drag(mould, new Vector2(1000, 650));
        Assert.True((mould.transform.position - home).magnitude > 1);

        // Pressed again on its way home and moved onto the plate: it is not picked up.
        Engine.Run(0.35f);
        Engine.Press(mould);
        Assert.True(Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out var hit) && hit.collider.gameObject == mould);
        Engine.SetMouse(Engine.ScreenPointOf(plate.gameObject));
        Engine.Step();
        Engine.Release();
        Assert.Equal(0, plate.PopIndex);
        Engine.Run(0.3f);
        Assert.True((mould.transform.position - home).magnitude < 1e-3f);

        Engine.DragTo(mould, plate.gameObject);
        Assert.Equal(1, plate.PopIndex);
        AssertNoExceptions();
    }

    [Fact]
    public void WithoutCrankingThePointerFallsBack() {
        Begin();
        Run(new[] { "wait 5", "spin 摇杆 1000" });
        float raised = freezer.Progress, angle = freezer.pointer.eulerAngles.z;
        Assert.True(raised > 0.3f);
        Engine.Run(4);
        Assert.InRange(freezer.Progress, 0.01f, raised - 0.02f);
        Assert.True(freezer.pointer.eulerAngles.z < angle - 1.5f);
        Assert.True(freezer.tempDropFx.activeSelf);
        Assert.False(freezer.freezeFx.gameObject.activeSelf);
        Assert.False(freezer.FreezeCompleted);
    }

    [Fact]
    public void SkipFreezesAndPlatesEveryPopsicle() {
        Begin();
        Engine.Run(1);
        PFG.Ins.Skip();
        Assert.Same(next, PFG.Ins.CurrentStage);
        Assert.Equal(moulds, next.data);
        Assert.False(freezing.tour.enabled);
        // The procedure is over: nothing puts the moulds into the freezer afterwards.
        Engine.Run(5);
        for (int i = 0; i < 3; i++) {
            Assert.Same(plate.transform, moulds[i].transform.parent);
            AssertAt(plate.transform.GetChild(i), moulds[i]);
            var body = moulds[i].transform.GetChild(0).GetComponent<Renderer>().material;
            Assert.Equal(0.9f, body.color.a, 3);
            Assert.Equal(1, body.GetFloat("_FrostTransparency"));
            Assert.NotNull(moulds[i].transform.Find("冰棒冷气"));
        }
        AssertNoExceptions();
    }
}

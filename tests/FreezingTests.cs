/*
 * Drives the freezing stage with scripted input lines and checks the freezer, its export plate and
 * the moulds handed on to packaging. A test either plays the main scene from its start through
 * every earlier stage's Play lines, or starts freezing at once through HandedOver with the three
 * moulds that Sticked builds. Begin copies the stage's freezer, export plate and moulds into
 * fields that the tests read afterwards, so it runs before any assertion. Play joins Crank, Open
 * and Drops in the order the full playthrough performs them.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class FreezingTests : EngineTest {

    // Miaomiao carries the moulds in and the camera reaches the crank; the crank is turned until
    // the pointer reaches its target, then the camera goes to the export view.
    static readonly string[] Crank = { "wait 5", "spin 摇杆 3000", "wait 2" };
    /// <summary>
    /// Dragging the door onto its hint opens the freezer; after the one-second wait the tests
    /// expect IsOpen to be true.
    /// </summary>
    static readonly string[] Open = { "drag 冰箱门 开门提示", "wait 1" };
    /// <summary>
    /// The drags place mould 3, then mould 1, then mould 2 on the tray, so the plate fills in that
    /// order and packaging receives moulds[2], moulds[0], moulds[1]; the last half-second wait
    /// belongs to no drop.
    /// </summary>
    static readonly string[] Drops = {
        "drag 模具3(Clone) 出口托盘", "drag 模具1(Clone) 出口托盘", "drag 模具2(Clone) 出口托盘", "wait 0.5"
    };
    public static readonly string[] Play = Crank.Concat(Open).Concat(Drops).ToArray();

    // Three moulds with their data and sticks, left at the conveyor's end as MouldController
    // leaves them: what the stick step hands over.
    static GameObject[] Sticked() {
        // The conveyor end sits at (-50, 0.8, 0) and is turned 90° about y; the moulds are its
        // children, so their local offsets follow that turn.
        var conveyor = Scenery.Obj("传送带终点", MainScene.World, new Vector3(-50, 0.8f, 0), new Vector3(0, 90, 0));
        var moulds = new GameObject[3];
        for (int i = 0; i < 3; i++) {
            var mould = Object.Instantiate(Props.Mould("模具" + (i + 1)), conveyor.transform);
            // Local z offsets of 0, 1.5 and 3 keep the three moulds apart along the conveyor.
            mould.transform.localPosition = new Vector3(0, 0, 1.5f * i);
            mould.transform.localScale = Vector3.one * 0.8f;
            mould.AddComponent<PopsicleData>().Fruits.Add("猕猴桃");
            // Transform.Find returns null when the path is absent, so reading .gameObject would
            // throw if the mould prefab lacks body/mould/StickParent.
            Scenery.Box("棒子", mould.transform.Find("body/mould/StickParent").gameObject, Vector3.zero, new Vector3(0.1f, 1, 0.1f));
            moulds[i] = mould;
        }
        return moulds;
    }

    FreezingStage freezing;
    Freezer freezer;
    FreezerExportPlate plate;
    GameObject[] moulds;

    /// <summary>
    /// Caches what later assertions use: the freezer, the drag-drop target plate and the stage's
    /// own molds array.
    /// </summary>
    void Begin(FreezingStage stage) {
        freezing = stage;
        freezer = freezing.freezer;
        plate = freezing.dragDrop.targetPlate;
        moulds = freezing.molds;
    }

    // Freezing as the stick step hands it over.
    void Begin() => Begin(HandedOver<FreezingStage>(Sticked));

    /// <summary>
    /// Compares world positions with a 1e-3 tolerance and puts the name and actual position in the
    /// failure message.
    /// </summary>
    static void AssertAt(Transform expected, GameObject go) {
        Assert.True((expected.position - go.transform.position).magnitude < 1e-3f, go.name + " at " + go.transform.position);
    }

    [Fact]
    public void CrankOpenAndPlateEveryPopsicle() {
        // The cast throws InvalidCastException if the four stages' lines do not end with freezing
        // as the current stage.
        Begin((FreezingStage)PlayThrough(MixingTests.Play, CutFruitTests.Play, MouldTests.Play, StickTests.Play).CurrentStage);
        Perform(Crank);
        Assert.True(freezer.FreezeCompleted);
        Assert.Equal(freezer.targetRotation, freezer.pointer.eulerAngles.z, 3);
        // Reached 1, then fades by 0.02 a second.
        Assert.InRange(freezer.Progress, 0.9f, 1);

        Perform(Open);
        Assert.True(freezer.IsOpen);
        Assert.All(moulds, m => Assert.NotNull(m.transform.Find("冰棒冷气")));

        var order = new[] { moulds[2], moulds[0], moulds[1] };
        for (int i = 0; i < 3; i++) {
            // Runs one drop at a time so that PopIndex, the new parent and the slot can be checked
            // after each drop.
            Player.Run(Drops[i]);
            Assert.Equal(i + 1, plate.PopIndex);
            Assert.Same(plate.transform, order[i].transform.parent);
            // The i-th popsicle placed lands on the plate's i-th child, whatever mould it is.
            AssertAt(plate.transform.GetChild(i), order[i]);
        }
        Perform(Drops.Skip(3).ToArray());
        Assert.Equal(order, Stage<PackagingStage>().molds);
        AssertNoExceptions();
    }

    [Fact]
    public void DropOffThePlateSendsThePopsicleBackUntouchableUntilHome() {
        Begin();
        Perform(Crank);
        Perform(Open);
        var mould = moulds[0];
        var home = mould.transform.position;
        // The screen point (1000, 650) lies away from the plate; the mould must then have moved
        // more than one unit from home.
        Engine.Drag(mould, new Vector2(1000, 650));
        Assert.True((mould.transform.position - home).magnitude > 1);

        // Pressed again on its way home and moved onto the plate: it is not picked up.
        Engine.Run(0.35f);
        // Pressed 0.35 s after release, and the raycast confirms the pointer is over the mould, so
        // the refusal that follows is not a missed press.
        Engine.Press(mould);
        Assert.True(Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out var hit) && hit.collider.gameObject == mould);
        Engine.SetMouse(Engine.ScreenPointOf(plate.gameObject));
        Engine.Step();
        Engine.Release();
        Assert.Equal(0, plate.PopIndex);
        // At 0.65 s after the first release the mould is back within 1e-3 of home, and only then
        // can a drag reach the plate.
        Engine.Run(0.3f);
        Assert.True((mould.transform.position - home).magnitude < 1e-3f);

        Engine.DragTo(mould, plate.gameObject);
        Assert.Equal(1, plate.PopIndex);
        AssertNoExceptions();
    }

    [Fact]
    public void WithoutCrankingThePointerFallsBack() {
        Begin();
        // A spin of 1000 is a third of the 3000 that completes the crank, so the pointer stops
        // partway up.
        Perform(new[] { "wait 5", "spin 摇杆 1000" });
        float raised = freezer.Progress, angle = freezer.pointer.eulerAngles.z;
        Assert.True(raised > 0.3f);
        Engine.Run(4);
        // Over four seconds the progress drops by at least 0.02 but stays above 0.01.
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
        Assert.Equal(moulds, Stage<PackagingStage>().molds);
        // Skip must also turn off the camera tour, not only place the moulds.
        Assert.False(freezing.tour.enabled);
        for (int i = 0; i < 3; i++) {
            Assert.Same(plate.transform, moulds[i].transform.parent);
            AssertAt(plate.transform.GetChild(i), moulds[i]);
            var body = moulds[i].transform.GetChild(0).GetComponent<Renderer>().material;
            // Each frozen body is 0.9 opaque with full frost, checked to three decimals.
            Assert.Equal(0.9f, body.color.a, 3);
            Assert.Equal(1, body.GetFloat("_FrostTransparency"));
            Assert.NotNull(moulds[i].transform.Find("冰棒冷气"));
        }
        // The procedure is over: nothing puts the moulds into the freezer afterwards.
        Engine.Run(5);
        // Five more seconds pass, and still no mould has the freezer as its parent.
        Assert.All(moulds, m => Assert.NotSame(freezer.transform, m.transform.parent));
        AssertNoExceptions();
    }
}

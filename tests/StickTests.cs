using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The stick step, from the fruit OK: the moulds on the conveyor, a stick dragged onto each, a
/// swipe moving on to the next, the last swipe sending them off to Freezing.
/// </summary>
public class StickTests : EngineTest {

    static string[] Stick(string stick) => new[] { $"drag {stick}图标(Clone) 选棒子", "wait 0.5", "drag 传送带 滑动终点", "wait 1" };

    /// <summary>
    /// The camera reaches the conveyor and the stick belt shows; three sticks, three swipes; the
    /// moulds ride off and Freezing starts.
    /// </summary>
    public static readonly string[] Play = new[] { "wait 4" }
        .Concat(Stick("木棒")).Concat(Stick("彩棒")).Concat(Stick("糖棒")).Append("wait 3").ToArray();

    static MouldController Moulds => SelectMouldController.Instance.IMouldController;

    static Transform StickOf(GameObject mould) => mould.GetComponent<Mould>().StickParent.GetChild(0);

    [Fact]
    public void EachMouldGetsItsStickAndTheLastSwipeHandsTheMouldsToFreezing() {
        var pfg = CutFruitTests.FromStart();
        Perform(CutFruitTests.Play);
        Perform(MouldTests.Play);
        Assert.IsType<CutFruitStage>(pfg.CurrentStage);

        Perform(Play.Take(1).ToArray());
        var stage = Assert.IsType<SelectStickStage>(pfg.CurrentStage);
        var moulds = Moulds.mouldList.ToArray();
        Assert.Equal(moulds, stage.FinalData);
        Assert.Same(moulds[0], Moulds.operationMouldGo);

        string[] sticks = { "木棒", "彩棒", "糖棒" };
        for (int i = 0; i < 3; i++) {
            Perform(Play.Skip(1 + 4 * i).Take(2).ToArray());
            Assert.Equal(sticks[i] + "(Clone)", StickOf(moulds[i]).name);
            Assert.Equal(i + 1, SelectStickController.m_StickCount);
            Perform(Play.Skip(3 + 4 * i).Take(2).ToArray());
        }
        Assert.True(CutFruitController.Instance.UiController.StickOkbtn.activeSelf);
        Perform(Play.Last());
        var freezing = Assert.IsType<FreezingStage>(pfg.CurrentStage);
        Assert.Equal(moulds, freezing.molds);

        // The stick OK leads to the same hand-over, which has been made already.
        Perform("tap 插好棒子", "wait 4");
        Assert.Same(freezing, pfg.CurrentStage);
        Assert.Single(Engine.Log, "[Log] stage: freezing");
        AssertNoExceptions();
    }

    [Fact]
    public void SkipPutsTheSticksOnAndMovesOnOnce() {
        CutFruitTests.Begin();
        Perform(CutFruitTests.Play);
        Perform(MouldTests.Play);
        Perform(Play.Take(3).ToArray());
        var moulds = Moulds.mouldList.ToArray();

        PFG.Ins.Skip();
        var freezing = Assert.IsType<FreezingStage>(PFG.Ins.CurrentStage);
        Assert.Equal(new[] { "木棒(Clone)", "木棒(Clone)", "木棒(Clone)" }, moulds.Select(m => StickOf(m).name));
        Assert.Equal(moulds, freezing.molds);
        Assert.False(PFG.Ins.ui.belt.IsShown);
        Assert.False(CutFruitController.Instance.UiController.StickOkbtn.activeSelf);

        Engine.Run(5);
        Assert.Same(freezing, PFG.Ins.CurrentStage);
        Assert.Single(Engine.Log, "[Log] stage: freezing");
        AssertNoExceptions();
    }
}

/*
 * Plays the mould step after the cut-fruit stage and checks the moulds, syringes and fruit pieces
 * it leaves behind. Choose, Pour and Fruit are the three script parts. The main test plays them in
 * slices and asserts between slices, and Play joins them with the fruit OK for later stages.
 * Moulds and Filled read live state from the SelectMouldController singleton and each Mould's ice
 * layers. Further tests cover a mould drop refused while the turntable turns, the failure path
 * when one syringe pours into two moulds, and which mould stands at a fruit slot after a fourth
 * mould.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The mould step, from the mould belt the cut OK opens: three moulds onto the turntable, the
/// syringes pour into them in turn, the fruit pieces go in, OK.
/// </summary>
public class MouldTests : EngineTest {

    /// <summary>
    /// Three moulds dropped onto the mould collider a second apart, then the select-mould OK.
    /// </summary>
    static readonly string[] Choose = {
        "drag 模具1图标(Clone) mouldCollider", "wait 1", "drag 模具2图标(Clone) mouldCollider", "wait 1",
        "drag 模具3图标(Clone) mouldCollider", "wait 1", "tap 选好模具", "wait 1"
    };

    // Each syringe held in the pour trigger until it has emptied and the turntable has turned.
    static readonly string[] Pour = {
        "drag 针筒1 注入口 3", "wait 2", "drag 针筒2 注入口 3", "wait 2", "drag 针筒3 注入口 3", "wait 3"
    };

    // The kiwi's three pieces, one into each mould.
    static readonly string[] Fruit = {
        "drag 盘子1/位1/猕猴桃 果肉位1", "drag 盘子1/位2/猕猴桃 果肉位2", "drag 盘子1/位3/猕猴桃 果肉位3", "wait 1"
    };

    /// <summary>
    /// The whole step, up to the fruit OK that sends the camera to the stick station.
    /// </summary>
    public static readonly string[] Play = Choose.Concat(Pour).Concat(Fruit).Concat(new[] { "tap 放好果肉", "wait 1" }).ToArray();

    /// <summary>
    /// Read on every use, so each access sees the current controller.
    /// </summary>
    static MouldController Moulds => SelectMouldController.Instance.IMouldController;

    /// <summary>
    /// Sums the y scale of the mould's ice layers; a full mould sums to 1, which the tests check
    /// within 0.01.
    /// </summary>
    static float Filled(GameObject mould) => mould.GetComponent<Mould>().IceGream.Sum(layer => layer.transform.localScale.y);

    [Fact]
    public void MouldsArePlacedPouredAndGivenTheirFruit() {
        var pfg = CutFruitTests.FromStart();
        // The juice colours are read from the FlavorData the current stage holds, before the
        // cut-fruit script runs.
        var juice = ((FlavorData[])pfg.CurrentStage.FinalData).Select(f => f.color).ToArray();
        Perform(CutFruitTests.Play);

        // The first four steps place two moulds, and the OK button stays hidden; the next two
        // place the third, and the button shows.
        Perform(Choose.Take(4).ToArray());
        Assert.False(CutFruitController.Instance.UiController.MouldOkBtn.activeSelf);
        Perform(Choose.Skip(4).Take(2).ToArray());
        Assert.True(CutFruitController.Instance.UiController.MouldOkBtn.activeSelf);
        Assert.Equal(3, Moulds.mouldList.Count);
        // Every placed mould is parented to the up-down machine.
        Assert.All(Moulds.mouldList, m => Assert.Same(SelectMouldController.Instance.MouldUpDownMachine.transform, m.transform.parent));
        Perform(Choose.Skip(6).ToArray());
        // After OK the first mould is the one being worked on.
        Assert.Same(Moulds.mouldList[0], Moulds.operationMouldGo);

        var syringes = SyringesManager.Instance;
        for (int i = 0; i < 3; i++) {
            // Pour i is steps 2i and 2i+1; for example, i = 1 plays "drag 针筒2 注入口 3" and "wait 2".
            Perform(Pour.Skip(2 * i).Take(2).ToArray());
            var mould = Moulds.mouldList[i];
            // After pour i the turntable has turned i + 1 times, mould i is full, its bottom layer
            // carries juice i, and syringe i's 汁液 blend shape is at weight 0.
            Assert.Equal(i + 1, syringes.SyringesTurntableCount);
            Assert.InRange(Filled(mould), 0.99f, 1.01f);
            Assert.Equal(juice[i], mould.GetComponent<Mould>().IceGream[0].GetComponentInChildren<Renderer>().material.color);
            Assert.Equal(0, syringes.GetBlendShapeWeight(i, "汁液", 0));
        }
        Assert.Equal(MouldOperatorType.AddFruit, SelectMouldController.Instance.mouldOperatorType);
        Assert.False(SelectMouldController.Instance.IsMouldTurntabling);

        Perform(Fruit);
        foreach (var mould in Moulds.mouldList.Select(m => m.GetComponent<Mould>())) {
            var piece = mould.FruitParent.transform.GetChild(0);
            Assert.Equal("猕猴桃", piece.name);
            // Each piece lands on its mould's first fruit position, within 1e-4.
            Assert.True((mould.FruitPos[0].position - piece.position).magnitude < 1e-4f);
            var data = mould.GetComponent<PopsicleData>();
            Assert.Equal(1, data.SourceCount);
            Assert.Equal(new[] { "猕猴桃" }, data.Fruits);
        }
        // The static add-fruit counter is back to 0 once all three pieces are in.
        Assert.Equal(0, SelectMouldController.m_mouldAddFruitCount);
        Assert.True(CutFruitController.Instance.UiController.FruitToMouldOkbtn.activeSelf);

        Perform("tap 放好果肉", "wait 1");
        Assert.Equal(MouldOperatorType.AddStick, SelectMouldController.Instance.mouldOperatorType);
        AssertNoExceptions();
    }

    [Fact]
    public void AMouldDroppedWhileTheTurntableTurnsIsRefused() {
        CutFruitTests.Begin();
        Perform(CutFruitTests.Play);
        Perform("drag 模具1图标(Clone) mouldCollider", "drag 模具2图标(Clone) mouldCollider");
        // The second drop comes while the turntable is still turning, so only the first mould
        // counts.
        Assert.Single(Moulds.mouldList);
        Assert.Equal(1, SelectMouldController.m_SelectMouldNumber);

        // Half a second later the same drop is accepted.
        Perform("wait 0.5", "drag 模具2图标(Clone) mouldCollider");
        Assert.Equal(2, Moulds.mouldList.Count);
    }

    [Fact]
    public void TheFailedPathAfterASyringePouredIntoTwoMouldsTopsEveryMouldUp() {
        CutFruitTests.Begin();
        Perform(CutFruitTests.Play);
        Perform(Choose);

        // Syringe 1 pours a little into the first mould and the rest into the second.
        Perform("drag 针筒1 注入口 1", "wait 1", "drag 针筒2 注入口 3", "wait 2", "drag 针筒1 注入口 3", "wait 2", "drag 针筒3 注入口 3", "wait 3");
        // The error log marks the failed path; every mould is still topped up to full, the step
        // moves on to AddFruit, and all cut syringes are hidden.
        Assert.Contains("[Error] 失败了", Engine.Log);
        Assert.All(Moulds.mouldList, m => Assert.InRange(Filled(m), 0.99f, 1.01f));
        Assert.Equal(MouldOperatorType.AddFruit, SelectMouldController.Instance.mouldOperatorType);
        Assert.All(SyringesManager.Instance.cutSyringesList, s => Assert.False(s.gameObject.activeSelf));
        AssertNoExceptions();
    }

    [Fact]
    public void FruitGoesIntoTheMouldStandingAtTheSlotAfterAFourthMould() {
        CutFruitTests.Begin();
        Perform(CutFruitTests.Play);
        // Places three moulds without OK, then a fourth with OK.
        Perform(Choose.Take(6));
        Perform("drag 模具1图标(Clone) mouldCollider", "wait 1", "tap 选好模具", "wait 1");
        Perform(Pour);

        // With four moulds, mould 1 stands over 果肉位2 in x and z.
        var mould = Moulds.mouldList[1];
        var apart = mould.transform.position - Player.Find("果肉位2").transform.position;
        Assert.True(new Vector2(apart.x, apart.z).magnitude < 1e-3f);
        // A piece dropped on slot 2 goes into that mould and no other.
        Perform("drag 盘子1/位1/猕猴桃 果肉位2");
        Assert.Equal(new[] { "猕猴桃" }, mould.GetComponent<PopsicleData>().Fruits);
        Assert.Equal(1, mould.GetComponent<Mould>().FruitParent.transform.childCount);
        AssertNoExceptions();
    }
}

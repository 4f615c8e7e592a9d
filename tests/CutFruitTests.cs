using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The cut-fruit stage from where PFG hands Mixing's juices over: the syringes suck them, the fruit
/// is cut along its guide lines, OK opens the mould step.
/// </summary>
public class CutFruitTests : EngineTest {

    // Each syringe in turn comes to the suck station and is dropped on its bowl; after the third
    // the camera goes to the board and the fruit belt shows.
    static readonly string[] Suck = {
        "wait 2", "drag 针筒1 果汁碗1", "wait 4.5", "drag 针筒2 果汁碗2", "wait 4.5", "drag 针筒3 果汁碗3", "wait 8"
    };

    // A fruit from the belt onto the board, then a swipe down each of its lines once the close-up
    // shows them; the camera goes back to the board when it is done.
    static string[] Cut(string fruit, int lines) =>
        new[] { $"drag {fruit}(Clone) 水果拖出触发器", "wait 1.5" }
            .Concat(Enumerable.Range(1, lines).SelectMany(i => new[] { $"drag {fruit}/线{i}/刀 {fruit}/线{i}/终点", "wait 0.6" }))
            .Append("wait 1").ToArray();

    /// <summary>
    /// The whole stage up to the mould belt: three juices sucked, a kiwi cut, OK.
    /// </summary>
    public static readonly string[] Play = Suck.Concat(Cut("猕猴桃", 3)).Concat(new[] { "tap 切完", "wait 3" }).ToArray();

    static readonly Color[] juices = { new Color(1, 0.3f, 0.4f, 1), new Color(1, 0.75f, 0.2f, 1), new Color(0.4f, 0.3f, 0.9f, 1) };

    /// <summary>
    /// From the start through Mixing (played) to the start of the cut-fruit stage.
    /// </summary>
    internal static PFG FromStart() {
        var pfg = PlayThrough(MixingTests.Play);
        Assert.IsType<CutFruitStage>(pfg.CurrentStage);
        return pfg;
    }

    // The cut-fruit stage as PFG starts it with Mixing's three juices.
    internal static CutFruitStage Begin() {
        return HandedOver<CutFruitStage>(() => juices.Select(c => new FlavorData { color = c, flavorCount = 1 }).ToArray());
    }

    static Transform Fruit => CutFruitController.Instance.GetComponent<UiFruitDrag>().Fruit.transform;

    static GuideLinesController Lines(string fruit) => CutFruitController.Instance.GuideLineGo.transform.Find(fruit).GetComponent<GuideLinesController>();

    [Fact]
    public void SyringesSuckTheJuicesAndAKiwiIsCutThenOkOpensTheMoulds() {
        var pfg = FromStart();
        var juice = ((FlavorData[])pfg.stages.OfType<MixingStage>().Single().FinalData).Select(f => f.color).ToArray();
        var syringes = SyringesManager.Instance;
        Perform(Suck);
        for (int i = 0; i < 3; i++) {
            Assert.Equal(juice[i], syringes.cutSyringesList[i].GetComponent<SyringesInput>().color);
            Assert.Equal(juice[i], syringes.cutSyringesList[i].Find("汁液").GetComponent<SkinnedMeshRenderer>().materials[0].color);
            Assert.Equal(99, syringes.GetBlendShapeWeight(i, "汁液", 1));
        }
        Assert.True(SyringesManager.m_IsChooseMould);
        Assert.True(PFG.Ins.ui.belt.IsShown);

        var kiwi = Lines("猕猴桃");
        var cut = Cut("猕猴桃", 3);
        Perform(cut.Take(2).ToArray());
        for (int i = 1; i <= 3; i++) {
            Assert.True(kiwi.GuideLines[i - 1].activeSelf);
            Perform(cut.Skip(2 * i).Take(2).ToArray());
            Assert.Equal(i, kiwi.CutPosIndex);
            if (i < 3) {
                Assert.Equal(i, CutFruitController.Instance.NewCutFruitParent.Cast<Transform>().Count(t => t.name == "0"));
            }
        }
        // Its pieces are gone, so the next fruit's cuts do not find them.
        Assert.Empty(GameObject.FindGameObjectsWithTag("Fruit"));
        Perform(cut.Last());
        Assert.Equal(1, CutFruitController.m_CutFruitNumber);
        Assert.True(CutFruitController.Instance.UiController.CutFruitOkbtn.activeSelf);
        Assert.Equal(3, PlateController.Instance.Plates[0].GetComponentsInChildren<Collider>().Length);

        Perform("tap 切完", "wait 3");
        Assert.All(SelectMouldController.Instance.UiPrefabs, icon => Player.Find(icon.name + "(Clone)"));
        Assert.True(PFG.Ins.ui.belt.IsShown);
        Assert.Same(pfg.stages.OfType<CutFruitStage>().Single(), pfg.CurrentStage);
        AssertNoExceptions();
    }

    [Fact]
    public void ASwipeTooShortOrUpwardIsRefused() {
        Begin();
        Perform(Suck);
        Perform(Cut("猕猴桃", 0));
        var handle = Player.Find("猕猴桃/线1/刀");
        var from = Engine.ScreenPointOf(handle);

        Engine.Drag(handle, from + new Vector2(0, -100));
        Engine.Drag(handle, from + new Vector2(0, 250));
        Assert.Equal(0, Lines("猕猴桃").CutPosIndex);
        Assert.True(handle.activeInHierarchy);

        Engine.Drag(handle, from + new Vector2(0, -250));
        Assert.Equal(1, Lines("猕猴桃").CutPosIndex);
        Assert.False(handle.activeInHierarchy);
    }

    [Fact]
    public void TheBananaIsPeeledInFourStepsBeforeItIsCut() {
        Begin();
        Perform(Suck);
        Perform(Cut("香蕉", 0));
        var banana = Lines("香蕉");
        var peel = banana.PeelLines;

        // A downward cut is no peel step.
        var handle = Player.Find("香蕉/剥皮1/刀");
        Engine.Drag(handle, Engine.ScreenPointOf(handle) + new Vector2(0, -250));
        Assert.Equal(0, CutFruitController.Instance.bananaIndex);
        for (int i = 1; i <= 4; i++) {
            Assert.True(peel[i - 1].activeSelf);
            Assert.False(banana.GuideLines[0].activeSelf);
            Perform($"drag 香蕉/剥皮{i}/刀 香蕉/剥皮{i}/终点");
            Assert.Equal(i, CutFruitController.Instance.bananaIndex);
            Assert.False(Fruit.GetChild(i - 1).gameObject.activeSelf);
        }
        Assert.True(banana.IsBananaSecond);
        Assert.True(banana.GuideLines[0].activeSelf);

        Perform(Cut("香蕉", 2).Skip(2).ToArray());
        Assert.Equal(1, CutFruitController.m_CutFruitNumber);
    }

    [Fact]
    public void TheChocolateBreaksIntoItsPiecesWithoutASplit() {
        Begin();
        Perform(Suck);
        // The chocolate is further along the belt: its switch moves it on.
        Perform("tap switch", "wait 1.5");
        Perform(Cut("巧克力", 3).Take(6).ToArray());
        var chocolate = Lines("巧克力");
        Assert.Equal(2, chocolate.Chocolate.Count);

        // Its third line breaks to the right.
        Perform("drag 巧克力/线3/刀 巧克力/线3/终点", "wait 1");
        var bar = Fruit;
        Assert.Equal(new[] { bar.GetChild(0).gameObject, bar.GetChild(1).gameObject, bar.GetChild(2).gameObject }, chocolate.Chocolate);
        Assert.Empty(GameObject.FindGameObjectsWithTag("Fruit"));
        Assert.Equal(1, CutFruitController.m_CutFruitNumber);
        AssertNoExceptions();
    }
}

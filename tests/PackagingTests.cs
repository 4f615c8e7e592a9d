/*
 * Checks the packaging stage through PFG, starting either from a full playthrough or from three
 * popsicle moulds built like those Freezing hands over. Moulds builds those moulds with distinct
 * PopsicleData, and Contents turns each mould into a string so that contents can be compared
 * before and after packing. The tests check that packed popsicles keep their contents and cover
 * material when the stage hands them to Selling. They also check that a popsicle dropped off a
 * package returns to its place, that the carousel wraps around, and that Skip packs everything at
 * once.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The packaging stage, started through PFG with the popsicles Freezing hands over: each round
/// the player taps a package on the carousel, drags the first popsicle on the plate onto it and
/// pulls the seal lever.
/// </summary>
public class PackagingTests : EngineTest {

    // Rounds choose packages 1, 2 and 3: each is in view on the carousel when its round starts.
    public static readonly string[] Play = {
        "wait 7",
        "tap 包装选项1(Clone)", "wait 1.5", "drag body/雪糕 包装袋1(Clone)", "wait 4", "drag 拉杆 拉杆下", "wait 4.5",
        "tap 包装选项2(Clone)", "wait 1.5", "drag body/雪糕 包装袋2(Clone)", "wait 4", "drag 拉杆 拉杆下", "wait 4.5",
        "tap 包装选项3(Clone)", "wait 1.5", "drag body/雪糕 包装袋3(Clone)", "wait 4", "drag 拉杆 拉杆下", "wait 4.5"
    };

    /// <summary>
    /// One fruit, none, and two fruits, so every mould's Contents string differs.
    /// </summary>
    static readonly string[][] fruits = { new[] { "猕猴桃" }, new string[0], new[] { "苹果", "香蕉" } };

    // Moulds as Freezing leaves them on its export plate: a stick in StickParent, the frost on,
    // PopsicleData filled, one box collider on the root.
    static GameObject[] Moulds() {
        // Each clone sits at x = i on the plate with SourceCount i + 1, so Contents yields
        // "1:猕猴桃", "2:" and "3:苹果,香蕉".
        var mould = Props.Mould("模具");
        var plate = new GameObject("出冰盘");
        var molds = new GameObject[3];
        for (int i = 0; i < 3; i++) {
            var m = Object.Instantiate(mould, plate.transform);
            m.transform.localPosition = new Vector3(i, 0, 0);
            var data = m.AddComponent<PopsicleData>();
            data.SourceCount = i + 1;
            data.Fruits.AddRange(fruits[i]);
            Scenery.Obj("stick", m.transform.Find("body/mould/StickParent").gameObject);
            m.transform.Find("body/雪糕/冰冻").gameObject.SetActive(true);
            m.AddComponent<BoxCollider>();
            molds[i] = m;
        }
        return molds;
    }

    /// <summary>
    /// Set by StartPackaging or read back after a full playthrough.
    /// </summary>
    PackagingStage stage;

    // Packaging as PFG starts it with the popsicles Freezing hands over.
    void StartPackaging() => stage = HandedOver<PackagingStage>(Moulds);

    // What PFG hands on to Selling.
    static GameObject[] Packages() => (GameObject[])Scenery.Get(Stage<SellingStage>(), "popsicles");

    /// <summary>
    /// SourceCount, a colon, then the fruits joined by commas; two fruits give, for example,
    /// "3:苹果,香蕉".
    /// </summary>
    static string Contents(GameObject go) {
        var data = go.GetComponent<PopsicleData>();
        return data.SourceCount + ":" + string.Join(",", data.Fruits);
    }

    [Fact]
    public void EachRoundPacksOnePopsicleIntoTheChosenPackage() {
        PlayThrough(MixingTests.Play, CutFruitTests.Play, MouldTests.Play, StickTests.Play, FreezingTests.Play);
        stage = Stage<PackagingStage>();
        Assert.Same(stage, PFG.Ins.CurrentStage);
        // Contents are captured before play, because the moulds are packed away during it.
        var contents = stage.molds.Select(Contents).ToArray();
        Perform(Play);
        AssertNoExceptions();
        Assert.IsType<SellingStage>(PFG.Ins.CurrentStage);
        var packages = Packages();
        // Same contents, in the same order, reach Selling.
        Assert.Equal(contents, packages.Select(Contents));
        for (int i = 0; i < packages.Length; i++) {
            var package = packages[i].GetComponent<PopCoverStage2>();
            // Round i chose option i + 1, so the cover at packages[i + 1] supplies the package's
            // material.
            var cover = stage.popSelect.packages[i + 1].GetComponent<PopCoverStage1>();
            Assert.Same(cover.rend.sharedMaterial, package.rend.sharedMaterial);
            Assert.Equal(1, package.popsicle.transform.Find("mould/StickParent").childCount);
        }
    }

    [Fact]
    public void DropOffThePackagePutsThePopsicleBack() {
        StartPackaging();
        Perform("wait 7", "tap 包装选项1(Clone)", "wait 1.5");
        // The mould is the grandparent of body/雪糕.
        var mould = Player.Find("body/雪糕").transform.parent.parent;
        var origin = mould.position;
        // Dropping on the table instead of the package plays the objects/012 sound. Three seconds
        // later the mould is back, its collider is on again, and no product or completion is
        // recorded.
        Player.Run("drag body/雪糕 桌面");
        Assert.True(Player.Find("objects/012").GetComponent<AudioSource>().isPlaying);
        Engine.Run(3);
        Assert.Equal(origin, mould.position);
        Assert.True(mould.GetComponent<Collider>().enabled);
        Assert.Null(stage.popSelect.CompleteProduct);
        Assert.Null(Player.Find("包装袋1(Clone)").GetComponent<PopsicleData>());
        Assert.False(stage.popSelect.Completed);
        AssertNoExceptions();
    }

    [Fact]
    public void CarouselChangePositionsWrapsAround() {
        var selector = LoadMain().stages.OfType<PackagingStage>().Single().selectorUI;
        selector.enabled = true;
        Engine.Step();

        // From option 1, two steps the other way pass option 0 and wrap to the last option,
        // PackageCount - 1, with the lit dot following.
        selector.ChangePositions(-1);
        Assert.Equal("包装选项1(Clone)", Centred(selector));
        Assert.Equal(1, LitDot(selector));
        selector.ChangePositions(1);
        selector.ChangePositions(1);
        Assert.Equal($"包装选项{PackagingScene.PackageCount - 1}(Clone)", Centred(selector));
        Assert.Equal(PackagingScene.PackageCount - 1, LitDot(selector));
    }

    /// <summary>
    /// Requires exactly one fully opaque dot among PackageCount dots and returns its index.
    /// </summary>
    static int LitDot(PackageSelector selector) {
        var dots = selector.indicatorContainer.GetComponentsInChildren<UnityEngine.UI.Image>();
        Assert.Equal(PackagingScene.PackageCount, dots.Length);
        Assert.Single(dots, d => d.color.a == 1);
        return System.Array.FindIndex(dots, d => d.color.a == 1);
    }

    /// <summary>
    /// The centred item is the single child at local position zero.
    /// </summary>
    static string Centred(PackageSelector selector) {
        var items = selector.anchorTrans.Cast<Transform>();
        return items.Single(t => t.localPosition == Vector3.zero).name;
    }

    [Fact]
    public void SkipPacksEveryPopsicleAtOnce() {
        StartPackaging();
        var molds = stage.molds;
        var contents = molds.Select(Contents).ToArray();
        Engine.Run(1);
        PFG.Ins.Skip();
        // One step after Skip is enough for the hand-over to Selling.
        Engine.Step();

        Assert.IsType<SellingStage>(PFG.Ins.CurrentStage);
        Assert.Equal(contents, Packages().Select(Contents));
        // The handed-over moulds are destroyed, which Unity's overloaded == reports as null.
        Assert.All(molds, m => Assert.True(m == null));
        var materials = stage.popSelect.packages.Select(p => p.GetComponent<PopCoverStage1>().rend.sharedMaterial);
        // Each package's material is one of the carousel cover materials.
        Assert.All(Packages(), p => Assert.Contains(p.GetComponent<PopCoverStage2>().rend.sharedMaterial, materials));
        AssertNoExceptions();
    }
}

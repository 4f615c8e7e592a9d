/*
 * Drives the mixing stage through scripted input steps and checks the FlavorData array it exports.
 * Each test first runs the opening until PFG's current stage is a MixingStage. Bowl-level tests
 * then play Import, because the belt only offers flavours once the valves and mixer are done. Bowl
 * builds the script for one bowl from two belt items, and Play chains Import, three bowls and the
 * OK tap. Play is public so that PackagingTests can replay it to reach later stages. Bowl results
 * are checked by comparing each colour with the blender config's GetColor for an index pair, and
 * by checking the flavour count.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The mixing stage, played from where PFG hands over to it after the opening.
/// </summary>
public class MixingTests : EngineTest {

    // Both valves spun until their containers run dry (the host plays the Over states their
    // animations reach), the mixer held for its listed times, then the tray filled and moved on
    // to the blender, whose belt is ready for the first flavour at the end.
    static readonly string[] Import = {
        "wait 3",
        "spin 阀门1 720", "anim 容器1 Over", "anim 管子1 Over",
        "spin 阀门2 720", "anim 容器2 Over", "anim 管子2 Over",
        "wait 1", "hold 搅拌按钮 2", "wait 2.5", "hold 搅拌按钮 3", "wait 13"
    };

    // Two flavours from the belt into the blender, the blender held, the juice exported.
    static string[] Bowl(string first, string second) => new[] {
        $"drag {first}(Clone) 搅拌杯", "wait 4.5", $"drag {second}(Clone) 搅拌杯", "wait 6.5",
        "hold 搅拌机按钮 2", "wait 8"
    };

    /// <summary>
    /// The whole stage: three bowls (two flavours, one flavour twice, the first pair reversed),
    /// then OK.
    /// </summary>
    public static readonly string[] Play = Import
        .Concat(Bowl("草莓", "芒果")).Concat(Bowl("芒果", "芒果")).Concat(Bowl("芒果", "草莓"))
        .Concat(new[] { "tap OK完成", "wait 1" }).ToArray();

    // The opening runs out and PFG hands over to Mixing.
    static MixingStage StartMixing() {
        var pfg = LoadMain();
        // Steps the engine until the hand-over has happened; the cast on the next line relies on
        // this condition having been met.
        Engine.RunUntil(() => pfg.CurrentStage is MixingStage);
        return (MixingStage)pfg.CurrentStage;
    }

    /// <summary>
    /// Checks entry `bowl` of the exported array: its colour must equal the config colour for the
    /// index pair (first, second), and its flavorCount must equal count. These tests treat 草莓 as
    /// index 0 and 芒果 as index 1, and use -1, -1 with count 0 for a bowl left without flavour.
    /// </summary>
    static void AssertBowl(MixingStage stage, int bowl, int first, int second, int count) {
        var data = (FlavorData[])stage.FinalData;
        Assert.Equal(stage.blender.config.GetColor(first, second), data[bowl].color);
        Assert.Equal(count, data[bowl].flavorCount);
    }

    [Fact]
    public void PlayerMixesThreeBowlsIntoFlavorData() {
        var stage = StartMixing();
        Perform(Play);

        Assert.Contains("[Log] 口味选择完毕", Engine.Log);
        Assert.Equal(3, ((FlavorData[])stage.FinalData).Length);
        // Bowl 0 is 草莓 then 芒果, pair (0,1) with two flavours; bowl 1 is 芒果 twice, pair (1,1),
        // which counts as one flavour; bowl 2 is bowl 0 reversed, pair (1,0).
        AssertBowl(stage, 0, 0, 1, 2);
        AssertBowl(stage, 1, 1, 1, 1);
        AssertBowl(stage, 2, 1, 0, 2);
        // The config gives (0,1) and (1,0) different colours, so bowls 0 and 2 are told apart by
        // colour even though both have a count of 2.
        Assert.NotEqual(stage.blender.config.GetColor(0, 1), stage.blender.config.GetColor(1, 0));
        // The stage exports the blender's own array, and CutFruitStage receives that same
        // instance.
        Assert.Same(stage.blender.FinalFlavorData, stage.FinalData);
        Assert.Same(stage.FinalData, Stage<CutFruitStage>().FinalData);
        AssertNoExceptions();
    }

    [Fact]
    public void LockedFlavorIsRefusedAndShakes() {
        var stage = StartMixing();
        Perform(Import);
        // The lock icon sits under the PriceTag of the locked chocolate clone on the belt.
        var lockIcon = Player.Find("巧克力(Clone)").GetComponentInChildren<PriceTag>().buyProp.lockIcon;

        // A press plus one engine step is enough to start the shake, seen as a non-zero z
        // rotation.
        Perform("press 巧克力(Clone)");
        Engine.Step();
        Assert.NotEqual(0f, lockIcon.localEulerAngles.z);
        Perform("release", "wait 1", "drag 巧克力(Clone) 搅拌杯", "wait 3");

        // The refused drop leaves everything unchanged: no product, money still 0, bottle 3
        // hidden, the belt still shown and no id 3 logged.
        Assert.False(PFG.Ins.store.HasProduct("巧克力原汁"));
        Assert.Equal(0, PFG.Ins.store.Money);
        Assert.False(stage.blender.bottles[3].gameObject.activeSelf);
        Assert.True(PFG.Ins.ui.belt.IsShown);
        Assert.DoesNotContain(Engine.Log, l => l.Contains("原汁id:3"));
    }

    [Fact]
    public void AffordableFlavorIsBought() {
        var stage = StartMixing();
        PFG.Ins.store.ChangeMoney(5);
        Perform(Import);

        Perform("drag 蓝莓(Clone) 搅拌杯", "wait 1");

        Assert.True(PFG.Ins.store.HasProduct("蓝莓原汁"));
        // The money goes from 5 to 2, so this flavour costs 3; bottle 2 and the logged id 2 both
        // belong to it.
        Assert.Equal(2, PFG.Ins.store.Money);
        Assert.True(stage.blender.bottles[2].gameObject.activeSelf);
        Assert.Contains(Engine.Log, l => l.Contains("原汁id:2"));
    }

    [Fact]
    public void OkAfterOneBowlFillsTheRestWithNoFlavour() {
        var stage = StartMixing();
        Perform(Import);
        Perform(Bowl("草莓", "芒果"));

        // An OK after a single bowl ends the choice early.
        Perform("tap OK", "wait 2");

        Assert.Contains("[Log] 口味选择完毕", Engine.Log);
        AssertBowl(stage, 0, 0, 1, 2);
        // Bowls that were never filled are exported as (-1, -1) with no flavours.
        AssertBowl(stage, 1, -1, -1, 0);
        AssertBowl(stage, 2, -1, -1, 0);
        // Every source bowl's fluid still reaches its fluidEndY, to 3 decimals, including the
        // bowls that stayed empty.
        foreach (var bowl in stage.srcCon.fluids) {
            Assert.Equal(bowl.fluidEndY, bowl.fluid.transform.localPosition.y, 3);
        }
        Assert.False(PFG.Ins.ui.belt.IsShown);
    }

    [Fact]
    public void AnOkShownWhileItsHideRunsStaysUpAndAFluidFillsFromWhereItStands() {
        var ui = StartMixing().ui;
        // Shows OK, starts hiding it, then shows it again 0.2 s into the hide; a second later the
        // button must be active, enabled and at full scale.
        ui.ShowOkButton(false);
        Engine.Run(1);
        ui.HideOkButton();
        Engine.Run(0.2f);
        ui.ShowOkButton(false);
        Engine.Run(1);
        Assert.True(ui.okBtn.activeSelf);
        Assert.True(ui.okBtn.GetComponent<UnityEngine.UI.Button>().enabled);
        Assert.Equal(Vector3.one, ui.okBtn.transform.localScale);

        // A standalone SourceBowl whose fluid starts at y 0.05 and must end at y 0.3.
        var bowl = Scenery.Root("bowl").AddComponent<SourceBowl>();
        bowl.fluid = Scenery.Obj("fluid", bowl.gameObject, new Vector3(0.1f, 0.05f, 0.2f));
        Props.Renderer(bowl.fluid, "juice");
        bowl.fluidEndY = 0.3f;
        Scenery.ActivateRoots();
        bowl.StartCoroutine(bowl.Fill(1, 0.5f));
        Engine.Step();
        // After one step the fluid is part-way between its start and its fluidEndY.
        Assert.InRange(bowl.fluid.transform.localPosition.y, 0.05f, 0.3f);
        Engine.Run(1);
        // Only y moves; x 0.1 and z 0.2 are kept.
        Assert.Equal(new Vector3(0.1f, 0.3f, 0.2f), bowl.fluid.transform.localPosition);
    }

    [Fact]
    public void AFingerPassingThroughAValvesCentreDoesNotTurnIt() {
        StartMixing();
        Player.Run("wait 3");
        var valve = Player.Find("阀门1");
        Vector2 centre = Engine.ScreenPointOf(valve);
        // A unit direction 60° from straight up, about (0.866, 0.5).
        var exit = new Vector2(Mathf.Sin(Mathf.PI / 3), Mathf.Cos(Mathf.PI / 3));
        // The finger presses 120 units above the centre, passes within 3 units of it along the
        // exit direction, and leaves 120 units out. Seen from the centre the angle jumps from 0°
        // to 60°, and the detector must not count that jump as a turn.
        Engine.SetMouse(centre + new Vector2(0, 120));
        Engine.Step();
        Engine.SetMouseButton(0, true);
        Engine.Step();
        Engine.SetMouse(centre + exit * 3);
        Engine.Step();
        Engine.SetMouse(centre + exit * 120);
        Engine.Step();
        Assert.Equal(0, valve.GetComponent<SpinGestureDetection>().Rotation, 3);
    }

    [Fact]
    public void SkipGivesEveryBowlAConfiguredFlavour() {
        var stage = StartMixing();

        // Skip right at the hand-over, then give the stage 10 s to finish.
        PFG.Ins.Skip();
        Engine.Run(10);

        var data = (FlavorData[])stage.FinalData;
        Assert.Equal(3, data.Length);
        for (int i = 0; i < 3; i++) {
            // Collects the flavour counts of every index pair (0–3 each) whose config colour
            // matches the bowl: 2 for distinct indices, 1 for a repeated one. For example, a
            // colour matching only GetColor(2,2) allows a count of 1 only.
            var pairs = from a in Enumerable.Range(0, 4) from b in Enumerable.Range(0, 4)
                        where stage.blender.config.GetColor(a, b).Equals(data[i].color) select a != b ? 2 : 1;
            Assert.Contains(data[i].flavorCount, pairs);
            // Each source bowl shows its exported colour and is filled to its end level.
            Assert.Equal(data[i].color, stage.srcCon.fluids[i].fluid.GetComponent<Renderer>().material.GetColor("_Color"));
            Assert.Equal(stage.srcCon.fluids[i].fluidEndY, stage.srcCon.fluids[i].fluid.transform.localPosition.y, 3);
        }
        Assert.True(stage.blender.OperationCompleted);
        Assert.Same(data, Stage<CutFruitStage>().FinalData);
        // Skipping at the hand-over means the import sequence never starts.
        Assert.DoesNotContain("[Log] 原汁导入开始", Engine.Log);
        AssertNoExceptions();
    }
}

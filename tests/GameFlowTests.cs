/*
 * Checks how PFG walks its stage list and how a PFStage's procedure machine picks the next
 * procedure. ProbeStage appends to calls each call PFG or its own procedures make, and registers
 * three rules: First goes to Second, and Second goes to Third when it ends with Success and, as
 * the tests show, to Fallback when it ends with Failure. AfterOpening loads the main scene and
 * keeps only its first stage, the opening, followed by the probe, so one Skip on PFG moves
 * straight into the probe. GoTo and StopStateMachine are checked to leave the running procedure
 * without applying any rule.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class GameFlowTests : EngineTest {

    // A stage that records what PFG does to it and runs a small procedure machine.
    public class ProbeStage : PFStage {
        /// <summary>
        /// Every entry is appended in the order it happens; tests compare whole lists or prefixes.
        /// </summary>
        public readonly List<string> calls = new List<string>();
        /// <summary>
        /// When true, Second ends with Failure instead of Success.
        /// </summary>
        public bool fail;
        /// <summary>
        /// Public so a test can confirm Second yielded Running exactly three times.
        /// </summary>
        public int loops;

        public override string StageName => "Probe";
        public override object FinalData => "probe data";
        public override void SetData(object data) => calls.Add("SetData " + data);
        public override void Skip() => calls.Add("Skip");

        /// <summary>
        /// The rules exist from construction on, before PFG ever calls Initiate.
        /// </summary>
        public ProbeStage() {
            AddTransitionRule(First, Second);
            AddTransitionRule(Second, Third, eStates: FsmProcState.Success);
            AddTransitionRule(Second, Fallback);
        }

        public override void Initiate() {
            calls.Add("Initiate");
            // DefaultProcedure is set before StartStateMachine, so the machine begins with First
            // each time Initiate runs.
            DefaultProcedure = First;
            StartStateMachine();
        }

        public void Jump() => GoTo(Third);
        public void Stop() => StopStateMachine();

        IEnumerator First() {
            calls.Add("First");
            // First lasts one second before its end lets the rule move on to Second.
            yield return new WaitForSeconds(1);
        }

        IEnumerator Second() {
            calls.Add("Second");
            for (loops = 0; loops < 3; loops++) {
                // Yielding Running keeps Second as the current procedure for another step.
                yield return FsmProcState.Running;
            }
            // The end state picks the rule; the "never" entry after it is absent from every
            // expected list, so the machine does not resume a procedure once it has yielded its
            // end state.
            yield return fail ? FsmProcState.Failure : FsmProcState.Success;
            calls.Add("never");
        }

        IEnumerator Third() {
            calls.Add("Third");
            // Third never ends, so it stays the last entry in calls.
            while (true) {
                yield return null;
            }
        }

        IEnumerator Fallback() {
            calls.Add("Fallback");
            yield break;
        }
    }

    ProbeStage AfterOpening() {
        Engine.LoadScene(Scenes.Main);
        var probe = Scenery.Obj("Probe", PFG.Ins.gameObject).AddComponent<ProbeStage>();
        // The list is cut to the opening and the probe, so the probe is the only stage after the
        // opening.
        PFG.Ins.stages = new[] { PFG.Ins.stages[0], probe };
        Engine.RunUntil(() => PFG.Ins.CurrentStage != null);
        return probe;
    }

    [Fact]
    public void OpeningEndsAfterSevenSecondsAndHandsItsDataOn() {
        var probe = AfterOpening();
        Assert.Equal("Opening", PFG.Ins.CurrentStage.StageName);
        // At 6.8 s the opening is still current, and 0.4 s later, at 7.2 s, the probe has taken
        // over.
        Engine.Run(6.8f);
        Assert.Equal("Opening", PFG.Ins.CurrentStage.StageName);
        Engine.Run(0.4f);
        Assert.Same(probe, PFG.Ins.CurrentStage);
        Assert.Equal(new[] { "SetData ", "Initiate", "First" }, probe.calls);
        AssertNoExceptions();
    }

    [Fact]
    public void ProceduresFollowTheirRulesByEndState() {
        var probe = AfterOpening();
        PFG.Ins.Skip();
        // 1.5 s covers First's one second and Second's three Running steps.
        Engine.Run(1.5f);
        Assert.Equal(new[] { "SetData ", "Initiate", "First", "Second", "Third" }, probe.calls.GetRange(0, 5));
        Assert.Equal(3, probe.loops);

        probe.calls.Clear();
        probe.fail = true;
        // Calling Initiate again restarts at First with the rules intact.
        probe.Initiate();
        Engine.Run(1.5f);
        Assert.Equal(new[] { "Initiate", "First", "Second", "Fallback" }, probe.calls);
    }

    [Fact]
    public void GoToAndStopLeaveTheRunningProcedureWithoutItsRules() {
        var probe = AfterOpening();
        PFG.Ins.Skip();
        // Jump is called while First runs, and Third follows without Second ever starting.
        probe.Jump();
        Engine.Run(0.5f);
        Assert.Equal(new[] { "SetData ", "Initiate", "First", "Third" }, probe.calls);

        probe.calls.Clear();
        probe.Initiate();
        // Stopped during First: after 1.5 s nothing follows it.
        probe.Stop();
        Engine.Run(1.5f);
        Assert.Equal(new[] { "Initiate", "First" }, probe.calls);
    }

    [Fact]
    public void SkipEndsTheOpeningAtOnceAndOnlyOnce() {
        var probe = AfterOpening();
        PFG.Ins.Skip();
        Assert.Same(probe, PFG.Ins.CurrentStage);
        Engine.Run(8);
        // Eight seconds exceed the opening's seven, and Initiate was still called once, so its
        // timer does not hand over a second time.
        Assert.Single(probe.calls.FindAll(c => c == "Initiate"));
    }

    [Fact]
    public void SkippingEveryStageMakesTheMouldsForTheSticksAndEndsBackAtTheOpening() {
        var pfg = LoadMain();
        pfg.Skip();
        pfg.Skip();
        // Two skips reach the cut-fruit stage; its juice colours are read before it is skipped so
        // the moulds can be compared with them.
        var juice = ((FlavorData[])Assert.IsType<CutFruitStage>(pfg.CurrentStage).FinalData).Select(f => f.color).ToArray();
        pfg.Skip();
        Assert.IsType<SelectStickStage>(pfg.CurrentStage);
        // One frame runs on the stick stage before it is skipped.
        Engine.Step();
        pfg.Skip();
        var moulds = Assert.IsType<FreezingStage>(pfg.CurrentStage).molds.Select(m => m.GetComponent<Mould>()).ToArray();
        Assert.Equal(3, moulds.Length);
        for (int i = 0; i < 3; i++) {
            Assert.Equal(1, moulds[i].StickParent.childCount);
            // Mould i's first IceGream renderer carries juice colour i, with one stick and one
            // source per mould.
            Assert.Equal(juice[i], moulds[i].IceGream[0].GetComponentInChildren<Renderer>().material.color);
            Assert.Equal(1, moulds[i].GetComponent<PopsicleData>().SourceCount);
        }

        Engine.Run(1);
        pfg.Skip();
        Engine.Run(1);
        pfg.Skip();
        Assert.IsType<SellingStage>(pfg.CurrentStage);
        Engine.Run(1);
        pfg.Skip();
        // Waits up to 5 s for a new PFG instance with a current stage, which shows the main scene
        // started over.
        Assert.True(Engine.RunUntil(() => PFG.Ins != pfg && PFG.Ins.CurrentStage != null, 5));
        Assert.IsType<OpeningStage>(PFG.Ins.CurrentStage);
        AssertNoExceptions();
    }
}

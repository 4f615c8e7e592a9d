using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class GameFlowTests : EngineTest {

    // A stage that records what PFG does to it and runs a small procedure machine.
    public class ProbeStage : PFStage {
        public readonly List<string> calls = new List<string>();
        public bool fail;
        public int loops;

        public override string StageName => "Probe";
        public override object FinalData => "probe data";
        public override void SetData(object data) => calls.Add("SetData " + data);
        public override void Skip() => calls.Add("Skip");

        public ProbeStage() {
            AddTransitionRule(First, Second);
            AddTransitionRule(Second, Third, eStates: FsmProcState.Success);
            AddTransitionRule(Second, Fallback);
        }

        public override void Initiate() {
            calls.Add("Initiate");
            DefaultProcedure = First;
            StartStateMachine();
        }

        public void Jump() => GoTo(Third);
        public void Stop() => StopStateMachine();

        IEnumerator First() {
            calls.Add("First");
            yield return new WaitForSeconds(1);
        }

        IEnumerator Second() {
            calls.Add("Second");
            for (loops = 0; loops < 3; loops++) {
                yield return FsmProcState.Running;
            }
            yield return fail ? FsmProcState.Failure : FsmProcState.Success;
            calls.Add("never");
        }

        IEnumerator Third() {
            calls.Add("Third");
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
        PFG.Ins.stages = new[] { PFG.Ins.stages[0], probe };
        Engine.RunUntil(() => PFG.Ins.CurrentStage != null);
        return probe;
    }

    [Fact]
    public void OpeningEndsAfterSevenSecondsAndHandsItsDataOn() {
        var probe = AfterOpening();
        Assert.Equal("Opening", PFG.Ins.CurrentStage.StageName);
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
        Engine.Run(1.5f);
        Assert.Equal(new[] { "SetData ", "Initiate", "First", "Second", "Third" }, probe.calls.GetRange(0, 5));
        Assert.Equal(3, probe.loops);

        probe.calls.Clear();
        probe.fail = true;
        probe.Initiate();
        Engine.Run(1.5f);
        Assert.Equal(new[] { "Initiate", "First", "Second", "Fallback" }, probe.calls);
    }

    [Fact]
    public void GoToAndStopLeaveTheRunningProcedureWithoutItsRules() {
        var probe = AfterOpening();
        PFG.Ins.Skip();
        probe.Jump();
        Engine.Run(0.5f);
        Assert.Equal(new[] { "SetData ", "Initiate", "First", "Third" }, probe.calls);

        probe.calls.Clear();
        probe.Initiate();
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
        Assert.Single(probe.calls.FindAll(c => c == "Initiate"));
    }
}

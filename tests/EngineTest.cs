using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Every test starts from a fresh engine with the game's scenes registered.
/// </summary>
public abstract class EngineTest {

    protected EngineTest() {
        Engine.Reset();
        Engine.EchoLog = false;
        Scenes.Register();
    }

    /// <summary>
    /// Loads the main scene and runs until PFG has started its first stage.
    /// </summary>
    protected static PFG LoadMain() {
        Engine.LoadScene(Scenes.Main);
        Engine.RunUntil(() => PFG.Ins.CurrentStage != null);
        return PFG.Ins;
    }

    /// <summary>
    /// Plays input lines as a player would (see Player).
    /// </summary>
    protected static void Perform(IEnumerable<string> lines) {
        foreach (var line in lines) {
            Player.Run(line);
        }
    }

    protected static void Perform(params string[] lines) => Perform((IEnumerable<string>)lines);

    /// <summary>
    /// Plays the main scene from its start: the opening runs out, then each stage's lines.
    /// </summary>
    protected static PFG PlayThrough(params string[][] stages) {
        var pfg = LoadMain();
        Engine.RunUntil(() => pfg.CurrentStage is MixingStage);
        foreach (var lines in stages) {
            Perform(lines);
        }
        return pfg;
    }

    /// <summary>
    /// Stands before the stage under test and hands on, at once, data made as the stage before
    /// it would make it.
    /// </summary>
    public class HandOver : PFStage {
        public Func<object> made;
        public override string StageName => "hand-over";
        public override object FinalData => made();
        public override void SetData(object data) { }
        public override void Initiate() => NextStage();
        public override void Skip() { }
    }

    /// <summary>
    /// Starts stage T as PFG hands it over, with the stages after it in place.
    /// </summary>
    protected static T HandedOver<T>(Func<object> made) where T : PFStage {
        Engine.LoadScene(Scenes.Main);
        var pfg = PFG.Ins;
        var stage = pfg.stages.OfType<T>().Single();
        var before = Scenery.Obj("hand-over", pfg.gameObject).AddComponent<HandOver>();
        before.made = made;
        pfg.stages = pfg.stages.SkipWhile(s => s != stage).Prepend(before).ToArray();
        Engine.RunUntil(() => pfg.CurrentStage == stage);
        return stage;
    }

    protected static T Stage<T>() where T : PFStage => PFG.Ins.stages.OfType<T>().Single();

    protected static void AssertNoExceptions() {
        Assert.DoesNotContain(Engine.Log, l => l.StartsWith("[Exception]"));
    }
}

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

    protected static void AssertNoExceptions() {
        Assert.DoesNotContain(Engine.Log, l => l.StartsWith("[Exception]"));
    }
}

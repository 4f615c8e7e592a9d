using System;
using System.Collections.Generic;
using System.Linq;
using DraveTia;
using MonitorComponents;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using uTools;
using Xunit;

public class HelperTests : EngineTest {

    // A straight Bézier path from (0, y) to (10, y), baked by its Waypoints at Start.
    static Waypoints Path(string name, float y) {
        var go = Scenery.Root(name);
        var curve = go.AddComponent<BezierCurve>();
        curve.points = new[] { new Vector3(0, y, 0), new Vector3(10, y, 0) };
        var waypoints = go.AddComponent<Waypoints>();
        waypoints.curve = curve;
        waypoints.resolution = 10;
        return waypoints;
    }

    [Fact]
    public void StreamParticlesFollowTheBlendedPathAndReturnToThePool() {
        var sim = Scenery.Root("Stream").AddComponent<StreamSim>();
        sim.waypointsLittle = Path("little", 0);
        sim.waypointsMuch = Path("much", 2);
        sim.prefab = Scenery.Prefab(() => {
            var go = new GameObject("drop");
            go.AddComponent<StreamSimCurve>();
            return go;
        });
        sim.moveSpeed = 10;
        sim.emitRate = 10;
        sim.size = sim.minSize = 1;
        sim.streamIntensity = 0.5f;
        sim.started = true;
        Scenery.ActivateRoots();

        // Halfway between the two paths: y = 1, from x = 0 to the last baked point x = 9.
        float furthest = 0;
        int spawns = 0;
        var live = new HashSet<GameObject>();
        for (int frame = 0; frame < 90; frame++) {
            Engine.Step();
            foreach (Transform drop in sim.transform) {
                if (!drop.gameObject.activeSelf) {
                    live.Remove(drop.gameObject);
                    continue;
                }
                if (live.Add(drop.gameObject)) spawns++;
                Assert.Equal(1, drop.position.y, 4);
                Assert.InRange(drop.position.x, 0, 9.4f);
                furthest = Math.Max(furthest, drop.position.x);
            }
        }
        Assert.True(furthest > 8.5f);
        // Spent drops are disabled and emitted again instead of new copies.
        Assert.True(spawns > sim.transform.childCount + 5);
        AssertNoExceptions();
    }

    [Fact]
    public void DragObjectMovesItsRectTransformByTheDragDelta() {
        var canvas = Scenery.Root("Canvas");
        canvas.AddComponent<RectTransform>();
        canvas.AddComponent<Canvas>();
        canvas.AddComponent<EventSystem>();
        var handle = MainScene.Ui("handle", canvas, new Vector2(400, 300), new Vector2(100, 100));
        handle.AddComponent<Image>();
        handle.AddComponent<uDragObject>();
        Scenery.ActivateRoots();

        Engine.Drag(handle, new Vector2(500, 350));
        Engine.Step();
        Assert.Equal(new Vector3(500, 350, 0), handle.transform.localPosition);
    }

    [Fact]
    public void TypeInspectorsNameValueTypesByKeyword() {
        Assert.Equal("int", TypeInspectors.GetReadableName(typeof(int)));
        Assert.Equal("String", TypeInspectors.GetReadableName(typeof(string)));
        Assert.Equal("decimal", TypeInspectors.GetReadableName("System.Decimal"));
        Assert.Throws<ArgumentNullException>(() => TypeInspectors.GetReadableName("NoSuchType"));
    }

    [Fact]
    public void PlaySoundScriptPicksRandomKeysAndTogglesItsOwnSource() {
        var master = Scenery.Root("SoundMaster").AddComponent<SoundMaster>();
        master.objectSoundContainer = new Transform[0];
        master.sounds = new[] {
            new SoundData { key = "a", audio = Scenery.Clip("a") },
            new SoundData { key = "b", audio = Scenery.Clip("b") }
        };
        var random = Scenery.Root("random");
        var source = random.AddComponent<AudioSource>();
        var script = random.AddComponent<PlaySoundScript>();
        var self = Scenery.Root("self").AddComponent<PlaySoundScript>();
        self.audioSource = Scenery.SoundObject(self.gameObject, "own");
        Scenery.ActivateRoots();
        Engine.Step();

        var played = new HashSet<string>();
        for (int i = 0; i < 20; i++) {
            script.PlaySoundRandom("a,,b");
            Assert.True(source.isPlaying);
            played.Add(source.clip.name);
        }
        Assert.Equal(new[] { "a", "b" }, played.OrderBy(k => k));

        // Any mode but InstanceIgnore toggles; InstanceIgnore only starts an idle source.
        var own = self.audioSource;
        self.PlaySelf(AudioPlayMode.InstanceRestart);
        Assert.True(own.isPlaying);
        self.PlaySelf(AudioPlayMode.Multiple);
        Assert.False(own.isPlaying);
        self.PlaySelf(AudioPlayMode.InstanceIgnore, 0.5f);
        Engine.Run(0.7f);
        self.PlaySelf(AudioPlayMode.InstanceIgnore);
        Assert.True(own.isPlaying);
        Assert.InRange(own.time, 0.15f, 0.25f);
        AssertNoExceptions();
    }

    [Fact]
    public void ShuffleKeepsTheItems() {
        var items = Enumerable.Range(0, 20).ToArray();
        PFUtil.Shuffle(items);
        Assert.NotEqual(Enumerable.Range(0, 20), items);
        Assert.Equal(Enumerable.Range(0, 20), items.OrderBy(i => i));
    }
}

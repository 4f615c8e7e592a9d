/*
 * Tests standalone helper components one at a time, outside the game's stages. Each test builds
 * only the objects a component reads with Scenery, calls Scenery.ActivateRoots so their start-up
 * runs, then steps Engine by frames or by set times and checks positions, meshes, audio state or
 * log lines. No test loads the main scene. Most expected numbers follow from the geometry the test
 * sets up, and the comments trace them.
 */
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
        // Intensity 0.5 blends the path at y = 0 and the path at y = 2 halfway, which is why every
        // drop must sit at y = 1.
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
        // spawns counts every activation, including a pooled drop enabled again, while childCount
        // counts only the copies made.
        int spawns = 0;
        var live = new HashSet<GameObject>();
        for (int frame = 0; frame < 90; frame++) {
            Engine.Step();
            foreach (Transform drop in sim.transform) {
                // A disabled drop leaves live, so its next activation counts as a new spawn.
                if (!drop.gameObject.activeSelf) {
                    live.Remove(drop.gameObject);
                    continue;
                }
                if (live.Add(drop.gameObject)) spawns++;
                Assert.Equal(1, drop.position.y, 4);
                // 9.4 leaves room past the last baked point at x = 9.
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
        // The EventSystem on the canvas delivers the drag events that uDragObject handles.
        canvas.AddComponent<EventSystem>();
        var handle = MainScene.Ui("handle", canvas, new Vector2(400, 300), new Vector2(100, 100));
        handle.AddComponent<Image>();
        handle.AddComponent<uDragObject>();
        Scenery.ActivateRoots();

        // Dragging from (400, 300) to (500, 350) adds the delta (100, 50) to the handle's local
        // position.
        Engine.Drag(handle, new Vector2(500, 350));
        Engine.Step();
        Assert.Equal(new Vector3(500, 350, 0), handle.transform.localPosition);

        // With a target of its own, the target moves and the handle stays.
        var bar = MainScene.Ui("bar", canvas, new Vector2(400, 600), new Vector2(100, 100));
        var grip = MainScene.Ui("grip", canvas, new Vector2(700, 300), new Vector2(100, 100));
        grip.AddComponent<Image>();
        grip.AddComponent<uDragObject>().target = bar.GetComponent<RectTransform>();
        Engine.Drag(grip, new Vector2(800, 350));
        Engine.Step();
        // The same delta (100, 50) moves the bar from (400, 600) to (500, 650), while the grip
        // keeps (700, 300).
        Assert.Equal(new Vector3(500, 650, 0), bar.transform.localPosition);
        Assert.Equal(new Vector3(700, 300, 0), grip.transform.localPosition);
    }

    [Fact]
    public void TypeInspectorsNameValueTypesByKeyword() {
        // Value types get their C# keyword, string comes back as String, a full type name also
        // resolves, and an unknown name throws ArgumentNullException.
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
        // self plays from the source made here, while script uses the AudioSource on its own
        // object.
        self.audioSource = Scenery.SoundObject(self.gameObject, "own");
        Scenery.ActivateRoots();
        // One frame lets the components' start-up code run before any call.
        Engine.Step();

        var played = new HashSet<string>();
        for (int i = 0; i < 20; i++) {
            // The key list has an empty entry between a and b; across 20 calls only a and b are
            // ever played, and both must appear.
            script.PlaySoundRandom("a,,b");
            Assert.True(source.isPlaying);
            played.Add(source.clip.name);
        }
        Assert.Equal(new[] { "a", "b" }, played.OrderBy(k => k));

        // Any mode but InstanceIgnore toggles; InstanceIgnore only starts an idle source.
        var own = self.audioSource;
        // InstanceRestart starts the idle source, and Multiple then stops it because the source
        // was already playing.
        self.PlaySelf(AudioPlayMode.InstanceRestart);
        Assert.True(own.isPlaying);
        self.PlaySelf(AudioPlayMode.Multiple);
        Assert.False(own.isPlaying);
        // After 0.7 s the clip has played between 0.15 and 0.25 s, and a second InstanceIgnore
        // call leaves it playing.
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
        // Shuffled in place: twenty items almost surely leave their order, and sorting them gives
        // back 0 to 19.
        PFUtil.Shuffle(items);
        Assert.NotEqual(Enumerable.Range(0, 20), items);
        Assert.Equal(Enumerable.Range(0, 20), items.OrderBy(i => i));
    }

    /// <summary>
    /// Passes when the two points are within 0.001 of each other, which is three decimals.
    /// </summary>
    static void Near(Vector3 expected, Vector3 actual) => Assert.Equal(0, Vector3.Distance(expected, actual), 3);

    [Fact]
    public void MixingMachineWavesSplashWhereThePointerHitsTheWaterUnlessPaused() {
        // The camera at z = -10 looks along +z at a 10 × 10 box whose front face is at z = -0.1.
        var cam = Scenery.Cam("cam", Scenery.Root("Camera"), new Vector3(0, 0, -10), Vector3.zero);
        var water = Scenery.Box("water", Scenery.Root("Machine"), Vector3.zero, new Vector3(10, 10, 0.2f));
        water.tag = "DynamicWater";
        var waves = water.AddComponent<MixingMachineWaves>();
        waves.rayCastingCam = cam;
        waves.mouseRadius = 0.5f;
        waves.mouseForce = 2;
        waves.forcePos = new Vector3(0, 1, 0);
        waves.forceBiasMinMax = new Vector2(-0.5f, 0.5f);
        Scenery.ActivateRoots();
        var splashes = water.GetComponent<DynamicWater>().splashes;

        // A press splashes at the hit point; holding splashes every frame, but not while paused.
        var point = new Vector3(2, 1, -0.1f);
        // The point (2, 1, -0.1) lies on that front face, so the ray from its screen point hits
        // the water there.
        Engine.SetMouse(cam.WorldToScreenPoint(point));
        Engine.SetMouseButton(0, true);
        Engine.Step();
        // The first held frame gives one splash at the hit point, with radius and force taken from
        // mouseRadius 0.5 and mouseForce 2.
        var (pos, radius, force) = Assert.Single(splashes);
        Near(point, pos);
        Assert.Equal((0.5f, 2f), (radius, force));
        Engine.Run(0.1f);
        Assert.Equal(4, splashes.Count);
        // With timeScale at 0, a new press adds no splash, so the count stays at 4.
        Time.timeScale = 0;
        Engine.Run(0.1f);
        Engine.Release();
        Engine.SetMouseButton(0, true);
        Engine.Step();
        Assert.Equal(4, splashes.Count);
        // Time scale is restored so later frames and tests run normally.
        Time.timeScale = 1;
        Engine.Release();

        // The trigger makes small splashes below the machine, shifted sideways at random.
        splashes.Clear();
        waves.trigger = true;
        Engine.Run(2);
        Assert.True(splashes.Count > 5);
        // Every trigger splash sits at y = -1 with x and z inside forceBiasMinMax's ±0.5 and has
        // radius 0.1.
        Assert.All(splashes, s => Assert.True(s.pos.y == -1 && Math.Abs(s.pos.x) <= 0.5f && Math.Abs(s.pos.z) <= 0.5f && s.radius == 0.1f));
        AssertNoExceptions();
    }

    [Fact]
    public void SpiningDiskItemsFollowTheirAnchorsAndFaceThePivot() {
        var root = Scenery.Root("Disk");
        var uiCam = Scenery.Cam("ui", root, new Vector3(0, 0, -10), Vector3.zero);
        uiCam.orthographic = true;
        var disk = root.AddComponent<SpiningDisk>();
        disk.canvas = root.AddComponent<Canvas>();
        disk.canvas.worldCamera = uiCam;
        // At depth 5 the 90° camera sees what the orthographic one of size 5 sees.
        disk.ui3DCamera = Scenery.Cam("3d", root, Vector3.zero, Vector3.zero, 90);
        var wheel = MainScene.Ui("wheel", root, Vector2.zero, new Vector2(1, 1));
        disk.objAnchors = new[] {
            (RectTransform)MainScene.Ui("a0", wheel, new Vector2(0, -3), new Vector2(1, 1)).transform,
            (RectTransform)MainScene.Ui("a1", wheel, new Vector2(3, 0), new Vector2(1, 1)).transform
        };
        // There is one prefab for two anchors, so only a0 gets an item.
        disk.prefabs = new[] { Scenery.Prefab(() => Scenery.Obj("item", null, new Vector3(0, 0, 5))) };
        disk.itemContainer = Scenery.Obj("items", root).transform;
        disk.pivot = Scenery.Obj("pivot", root).transform;
        Scenery.ActivateRoots();
        Engine.Step();

        // One item per prefab; the anchor without one stays empty.
        var item = Assert.Single(disk.itemContainer.Cast<Transform>());
        // The item takes a0's x and y at depth 5; facing the pivot at the origin from below gives
        // z rotation 270.
        Near(new Vector3(0, -3, 5), item.position);
        Assert.Equal(270, item.eulerAngles.z, 2);
        // Turning the wheel 90° about z carries (0, -3) to (3, 0), so the item follows and turns
        // to 180.
        wheel.transform.localEulerAngles = new Vector3(0, 0, 90);
        Engine.Step();
        Near(new Vector3(3, 0, 5), item.position);
        Assert.Equal(180, item.eulerAngles.z, 2);
        AssertNoExceptions();
    }

    [Fact]
    public void EdgeSnappingMovesObjectsToTheMainCamerasScreenEdges() {
        // A square screen makes the horizontal and vertical fields of view both 90°.
        Engine.SetScreen(800, 800);
        // Facing -z from z = 10 with a 90° view: the edges at depth d are d to each side, +x on the left.
        Scenery.Cam("Main Camera", Scenery.Root("Camera"), new Vector3(0, 0, 10), new Vector3(0, 180, 0), 90)
            .gameObject.tag = "MainCamera";
        Transform Snapped(WorldSpaceEdgeSnapping.Side side, float z) {
            var go = Scenery.Root(side.ToString());
            go.transform.position = new Vector3(1, 2, z);
            go.AddComponent<WorldSpaceEdgeSnapping>().snapTo = side;
            return go.transform;
        }
        // At z = 0 the depth is 10, so top and bottom go to y = ±10; at z = -5 the depth is 15, so
        // left goes to x = 15, and right at depth 10 goes to x = -10.
        var top = Snapped(WorldSpaceEdgeSnapping.Side.Top, 0);
        var bottom = Snapped(WorldSpaceEdgeSnapping.Side.Bottom, 0);
        var left = Snapped(WorldSpaceEdgeSnapping.Side.Left, -5);
        var right = Snapped(WorldSpaceEdgeSnapping.Side.Right, 0);
        Scenery.ActivateRoots();
        Engine.Step();

        Near(new Vector3(1, 10, 0), top.position);
        Near(new Vector3(1, -10, 0), bottom.position);
        Near(new Vector3(15, 2, -5), left.position);
        Near(new Vector3(-10, 2, 0), right.position);

        // Facing +z from z = -10: +x on the right.
        Camera.main.transform.position = new Vector3(0, 0, -10);
        Camera.main.transform.rotation = Quaternion.identity;
        var ahead = Snapped(WorldSpaceEdgeSnapping.Side.Right, 0);
        Scenery.ActivateRoots();
        Engine.Step();
        Near(new Vector3(10, 2, 0), ahead.position);
    }

    [Fact]
    public void TestMeshGenBuildsAnUpFacingQuadOfTheSize() {
        var go = Scenery.Root("quad");
        var filter = go.AddComponent<MeshFilter>();
        go.AddComponent<TestMeshGen>().size = 2;
        Scenery.ActivateRoots();
        Engine.Step();

        var mesh = filter.sharedMesh;
        // The bounds are centred at the origin, 2 across in x and z and flat in y.
        Assert.Equal(new Bounds(Vector3.zero, new Vector3(2, 0, 2)), mesh.bounds);
        var v = mesh.vertices;
        var t = mesh.triangles;
        for (int i = 0; i < t.Length; i += 3) {
            // Each triangle's cross product is (0, 4, 0): its normal points up and it covers half
            // of the 2 × 2 quad.
            Assert.Equal(new Vector3(0, 4, 0), Vector3.Cross(v[t[i + 1]] - v[t[i]], v[t[i + 2]] - v[t[i]]));
        }
        for (int i = 0; i < v.Length; i++) {
            // UVs map x and z from [-1, 1] onto [0, 1].
            Assert.Equal(new Vector2(v[i].x / 2 + 0.5f, v[i].z / 2 + 0.5f), mesh.uv[i]);
        }
    }

    [Fact]
    public void SoundContainerTestKeysLoopAndStopTwoSoundsOneKeyAFrame() {
        var root = Scenery.Root("Sounds");
        var sc = root.AddComponent<SoundContainer>();
        sc.sounds = new SoundData[0];
        // There are no keyed sounds; the sounds are found as children 004 and 005 under the
        // container root.
        sc.objectSoundContainer = new[] { root.transform };
        var s4 = Scenery.SoundObject(root, "004");
        var s5 = Scenery.SoundObject(root, "005");
        root.AddComponent<SoundContainerTest>().sc = sc;
        Scenery.ActivateRoots();

        // A loops 004 and D loops 005; S then stops only 004, and F stops 005.
        Perform("key A", "key D");
        Assert.True(s4.isPlaying && s4.loop && s5.isPlaying && s5.loop);
        Perform("key S");
        Assert.True(!s4.isPlaying && s5.isPlaying);
        Perform("key F");
        Assert.False(s5.isPlaying);
        // S comes before D in the chain, so D pressed with it is dropped.
        Engine.PressKey(KeyCode.D);
        // Pressed in the same frame as S, D is dropped, so 005 stays stopped.
        Engine.PressKey(KeyCode.S);
        Engine.Step();
        Assert.False(s5.isPlaying);
        AssertNoExceptions();
    }

    [Fact]
    public void ZalveniaTweensRunOnceLoopOrPingPong() {
        var mover = Scenery.Root("mover");
        mover.transform.position = new Vector3(9, 9, 9);
        var move = mover.AddComponent<ZALVENIATweenPosition>();
        // From the quarter-second table, after the half-second delay x runs 1, 2, 3, 4, that is
        // from 0 to 4 in one second, not from the current 9.
        move.toValue = new Vector3(4, 0, 0);
        move.startDelay = 0.5f;
        var spinner = Scenery.Root("spinner");
        spinner.transform.localEulerAngles = new Vector3(0, 0, 40);
        var spin = spinner.AddComponent<ZALVENIATweenRotation>();
        // The spin starts from the current 40 and reaches 80 after one second, then loops back to
        // 40.
        spin.useCurrentValueAsStartingValue = true;
        spin.toValue = new Vector3(0, 0, 80);
        spin.loop = ZALVENIATweenBase.LoopMode.Loop;
        var pulse = Scenery.Root("pulse").AddComponent<ZALVENIATweenScale>();
        pulse.fromValue = Vector3.one;
        pulse.toValue = 3 * Vector3.one;
        // PingPong takes the pulse from 1 up to 3 and back to 1 over two seconds, in steps of 0.5
        // per quarter second.
        pulse.loop = ZALVENIATweenBase.LoopMode.PingPong;
        Scenery.ActivateRoots();

        // Every quarter second: the mover's x (9 while delayed), the spin's z and the pulse's scale.
        float[][] expected = {
            new[] { 9, 50, 1.5f }, new[] { 9, 60, 2f }, new[] { 1, 70, 2.5f }, new[] { 2, 40, 3f },
            new[] { 3, 50, 2.5f }, new[] { 4, 60, 2f }, new[] { 4, 70, 1.5f }, new[] { 4, 40, 1f }
        };
        foreach (var e in expected) {
            Engine.Step(0.25f);
            Assert.Equal(e[0], mover.transform.position.x, 3);
            Assert.Equal(e[1], spinner.transform.localEulerAngles.z, 3);
            Assert.Equal(e[2], pulse.transform.localScale.y, 3);
        }
        // Once done, the position tween lets go of its object.
        mover.transform.position = new Vector3(7, 0, 0);
        Engine.Step(0.25f);
        Assert.Equal(7, mover.transform.position.x);
    }

    [Fact]
    public void UnityObjectUtilSetsWorldOrLocalPositionAndPrintsThreeDecimals() {
        var parent = Scenery.Root("parent");
        parent.transform.position = new Vector3(10, 0, 0);
        var child = Scenery.Obj("child", parent).transform;
        // Without the flag the vector is a world position: world x 1 under a parent at x 10 gives
        // local x -9.
        child.SetPosition(new Vector3(1, 2, 3));
        Assert.Equal(new Vector3(-9, 2, 3), child.localPosition);
        // With true the vector is local, so world x becomes 10 + 1 = 11.
        child.SetPosition(new Vector3(1, 2, 3), true);
        Assert.Equal(new Vector3(11, 2, 3), child.position);
        // Each component is rounded to three decimals, and a Vector2 prints only x and y.
        Assert.Equal("(x=1.000, y=2.500, z=-0.123)", new Vector3(1, 2.5f, -0.1234f).ToPreciseString());
        Assert.Equal("(x=0.000, y=12.346)", new Vector2(0, 12.3456f).ToPreciseString());
    }

    [Fact]
    public void ChildFinderFindsDirectChildrenOnlyAndLogsMissingNames() {
        var root = Scenery.Root("Cameras");
        var finder = root.AddComponent<TransformChildFinder>();
        var cam = Scenery.Cam("开场", root, Vector3.zero, Vector3.zero);
        var group = Scenery.Obj("group", root);
        // deep is a grandchild of the finder's object, which is why the lookup by its name fails.
        Scenery.Obj("deep", group);
        Scenery.ActivateRoots();

        Assert.Same(cam, finder.GetComp<Camera>("开场"));
        Assert.Same(group, finder.GetObject("group"));
        Assert.Null(finder.GetObject("deep"));
        Assert.Null(finder.GetComp<Camera>("missing"));
        // Each failed lookup logs one error line, in call order.
        Assert.Equal(new[] { "[Error] No object fount by name: deep", "[Error] No object fount by name: missing" },
            Engine.Log.Where(l => l.StartsWith("[Error]")));
    }
}

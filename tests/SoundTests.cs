/*
 * Checks SoundMaster against a scene built by hand: object sounds under a container, keyed clips
 * played as pooled child instances, and a default source. Instances counts pooled children by key
 * name, so the tests can observe instances appearing and ending. The tests cover playing and
 * stopping by key, duplicate keys, the three play modes, explicit delays and unknown keys.
 */
using System.Linq;
using DraveTia;
using UnityEngine;
using Xunit;

public class SoundTests : EngineTest {

    SoundMaster master;
    GameObject objects;

    // A sound master as a scene holds it: keyed object sounds under a container, keyed clips in
    // `sounds`, and a default source.
    SoundMaster Build(params SoundData[] sounds) {
        // Two object sounds, 01001 and 018, sit under the container; Build steps once so that
        // start-up runs.
        var root = Scenery.Root("SoundMaster");
        master = root.AddComponent<SoundMaster>();
        objects = Scenery.Obj("objects", root);
        Scenery.SoundObject(objects, "01001", 1);
        Scenery.SoundObject(objects, "018", 1);
        master.sounds = sounds;
        master.objectSoundContainer = new[] { objects.transform };
        master.defaultAudioSource = root.AddComponent<AudioSource>();
        Scenery.ActivateRoots();
        Engine.Step();
        return master;
    }

    static SoundData Sound(string key, float seconds, AudioPlayMode mode = AudioPlayMode.Multiple, float delay = 0) {
        return new SoundData { key = key, audio = Scenery.Clip(key, seconds), mode = mode, delay = delay };
    }

    /// <summary>
    /// Pooled instances are children of the master named after their key.
    /// </summary>
    int Instances(string key) {
        int n = 0;
        foreach (Transform t in master.transform) {
            if (t.name == key) n++;
        }
        return n;
    }

    AudioSource ObjectSource(string key) => objects.transform.Find(key).GetComponent<AudioSource>();

    [Fact]
    public void PlaysAndStopsObjectAndPooledSoundsByKey() {
        Build(Sound("012", 0.5f));

        SoundMaster.Ins.PlayObjectSound("01001");
        SoundMaster.Ins.PlaySound("012");
        Assert.True(ObjectSource("01001").isPlaying);
        Assert.Equal(1, Instances("012"));

        // The 0.5 s clip's instance is gone by 0.8 s.
        Engine.Run(0.8f);
        Assert.Equal(0, Instances("012"));

        SoundMaster.Ins.PlaySound("012");
        // StopSound removes the instance at once, without waiting for the clip to end.
        SoundMaster.Ins.StopSound("012");
        SoundMaster.Ins.StopObjectSound("01001");
        Assert.Equal(0, Instances("012"));
        Assert.False(ObjectSource("01001").isPlaying);
        AssertNoExceptions();
    }

    [Fact]
    public void DuplicateKeysThrowAtStart() {
        // 018 already exists as an object sound, so start-up raises an InvalidOperationException
        // naming it.
        Build(Sound("018", 1));
        Assert.Contains(Engine.Log, l => l.StartsWith("[Exception] InvalidOperationException") && l.Contains("018"));
    }

    [Fact]
    public void PlayModesDecideBetweenNewRestartedAndIgnoredInstances() {
        Build(Sound("m", 1), Sound("r", 1, AudioPlayMode.InstanceRestart), Sound("i", 1, AudioPlayMode.InstanceIgnore));
        foreach (var key in new[] { "m", "r", "i" }) {
            SoundMaster.Ins.PlaySound(key);
        }
        Engine.Run(0.5f);
        foreach (var key in new[] { "m", "r", "i" }) {
            SoundMaster.Ins.PlaySound(key);
        }
        // Multiple adds a second instance; InstanceRestart and InstanceIgnore both keep one.
        Assert.Equal(2, Instances("m"));
        Assert.Equal(1, Instances("r"));
        Assert.Equal(1, Instances("i"));
        Engine.Run(0.7f);
        // The restarted instance still plays; the ignored one ended with its first clip.
        Assert.Equal(1, Instances("r"));
        Assert.Equal(0, Instances("i"));
    }

    [Fact]
    public void IgnoreModeLeavesTheSameClipPlayingOnTheTargetSource() {
        Build(Sound("i", 1, AudioPlayMode.InstanceIgnore));
        var source = master.defaultAudioSource;
        SoundMaster.Ins.PlaySoundTo("i");
        Engine.Run(0.5f);
        SoundMaster.Ins.PlaySoundTo("i");
        // Ignore mode leaves the running clip alone, so its time is past 0.4 s.
        Assert.True(source.time > 0.4f);

        SoundMaster.Ins.PlayObjectSoundTo("01001");
        // Playing an object sound to the source swaps in that clip and starts it from the
        // beginning.
        Assert.Equal(ObjectSource("01001").clip, source.clip);
        Assert.True(source.time < 0.1f);
    }

    [Fact]
    public void AnExplicitDelayOverridesTheSoundsOwn() {
        Build(Sound("d", 0.5f, AudioPlayMode.Multiple, 0.5f));
        SoundMaster.Ins.PlaySound("d");
        // The 0 delay plays at once and ends at 0.5 s; the first call waits its own 0.5 s and ends
        // at 1.0 s. So one instance is left at 0.7 s and none at 1.2 s.
        SoundMaster.Ins.PlaySound("d", false, 0);
        Engine.Run(0.7f);
        Assert.Equal(1, Instances("d"));
        Engine.Run(0.5f);
        Assert.Equal(0, Instances("d"));
    }

    [Fact]
    public void UnknownKeysOnlyLog() {
        Build(Sound("012", 1));
        SoundMaster.Ins.PlaySound("nope");
        SoundMaster.Ins.PlayObjectSoundTo("nope");
        Assert.Equal(0, Instances("nope"));
        // Each unknown key logs one not-found line and creates nothing.
        Assert.Equal(2, Engine.Log.Count(l => l == "[Log] audio with key: nope not found."));
        AssertNoExceptions();
    }
}

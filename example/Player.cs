using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Turns lines of text into what a player's finger and the engine's animations would do:
///   tap NAME | press NAME | release | drag NAME TARGET [SECONDS] | hold NAME SECONDS | spin NAME DEGREES
///   key KEYCODE | anim NAME STATE | event NAME FUNCTION [ARG] | focus on|off | wait SECONDS | # comment
/// NAME is an active object's name or the end of its path (a/b/c).
/// </summary>
public static class Player {

    public static void Run(string line) {
        string[] w = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0 || w[0].StartsWith("#")) {
            return;
        }
        switch (w[0]) {
            case "tap": Engine.Tap(Find(w[1])); break;
            case "press": Engine.Press(Find(w[1])); break;
            case "release": Engine.Release(); break;
            case "drag": Engine.DragTo(Find(w[1]), Find(w[2]), 10, w.Length > 3 ? Number(w[3]) : 0); break;
            case "hold":
                Engine.Press(Find(w[1]));
                Engine.Run(Number(w[2]));
                Engine.Release();
                break;
            case "spin": Spin(Find(w[1]), Number(w[2])); break;
            case "key":
                Engine.PressKey(Enum.Parse<KeyCode>(w[1]));
                Engine.Step();
                Engine.Step();
                break;
            case "anim": Find(w[1]).GetComponent<Animator>().HostSetState(w[2]); break;
            case "event": Find(w[1]).GetComponent<Animator>().HostAnimationEvent(w[2], w.Length > 3 ? w[3] : null); break;
            case "focus": Engine.SetFocus(w[1] == "on"); break;
            case "wait": Engine.Run(Number(w[1])); break;
            default: throw new ArgumentException("unknown command: " + line);
        }
    }

    /// <summary>
    /// Runs frames until nothing has been logged for a few seconds of game time.
    /// </summary>
    public static void RunUntilIdle(float quietSeconds = 10, float maxSeconds = 600) {
        int count = Engine.Log.Count;
        float quiet = 0;
        for (float t = 0; t < maxSeconds && quiet < quietSeconds; t += Time.unscaledDeltaTime) {
            Engine.Step();
            quiet = Engine.Log.Count == count ? quiet + Time.unscaledDeltaTime : 0;
            count = Engine.Log.Count;
        }
    }

    /// <summary>
    /// The first active object, in hierarchy order, whose name or path ends with name.
    /// </summary>
    public static GameObject Find(string name) {
        foreach (var t in UnityEngine.Object.FindObjectsOfType<Transform>()) {
            if (t.name == name || Path(t).EndsWith("/" + name)) {
                return t.gameObject;
            }
        }
        throw new ArgumentException("no active object named " + name);
    }

    static string Path(Transform t) {
        return t.parent == null ? "/" + t.name : Path(t.parent) + "/" + t.name;
    }

    // A finger circling the object's centre, clockwise on screen, ten degrees a frame.
    static void Spin(GameObject go, float degrees) {
        Vector2 centre = Engine.ScreenPointOf(go);
        const float radius = 120;
        Engine.SetMouse(centre + new Vector2(0, radius));
        Engine.Step();
        Engine.SetMouseButton(0, true);
        Engine.Step();
        for (float a = 0; a < degrees; a += 10) {
            float r = (a + 10) * Mathf.Deg2Rad;
            Engine.SetMouse(centre + new Vector2(Mathf.Sin(r), Mathf.Cos(r)) * radius);
            Engine.Step();
        }
        Engine.SetMouseButton(0, false);
        Engine.Step();
    }

    static float Number(string s) {
        return float.Parse(s, CultureInfo.InvariantCulture);
    }
}

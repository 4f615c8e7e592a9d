/*
 * Tweens a camera's position, rotation and field of view toward those of a target camera, either
 * as a returned tween or as a coroutine step. Every move shares one static tween list, so starting
 * a new move kills the previous one.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public static class CameraUtil {

    static List<Tween> tweens = new List<Tween>();

    public static IEnumerator MoveCameraYield (this Camera cam, Camera target, float duration, bool useEulerAngles = false) {
        yield return MoveCameraTween(cam, target, duration, useEulerAngles).WaitForCompletion();
    }
    public static Tween MoveCameraTween (this Camera cam, Camera target, float duration, bool useEulerAngles = false) {
        // Tweens from any earlier call, on any camera, are killed before the list is refilled, so
        // two moves never run at once.
        foreach (var i in tweens) {
            if(i != null)
                i.Kill();
        }
        tweens.Clear();
        tweens.Add(cam.transform.DOMove(target.transform.position, duration));
        if(useEulerAngles)
            tweens.Add(cam.transform.DORotate(target.transform.rotation.eulerAngles, duration));
        else
            tweens.Add(cam.transform.DORotateQuaternion(target.transform.rotation, duration));
        // Only the field-of-view tween is returned. All three tweens share one duration, so
        // waiting on it covers the whole move.
        var tween = cam.DOFieldOfView(target.fieldOfView, duration);
        tweens.Add(tween);
        return tween;
    }
}

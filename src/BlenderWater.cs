/*
 * Drives a liquid's material color and height; Start caches the initial color that WaterRefill
 * restores, so Start must have run before any other call.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class BlenderWater : MonoBehaviour {
    private Renderer rend;
    private Color initColor;
    void Start() {
        rend = GetComponent<Renderer>();
        initColor = rend.material.GetColor("_Color");
    }

    public IEnumerator WaterChangeColor(Color col) {
        var time = 1.5f;
        // Alpha is fixed at 0.8 while the color lerps from the current one over 1.5 seconds.
        col.a = 0.8f;
        var cc = rend.material.GetColor("_Color");
        var t = 0f;
        var tween = DOTween.To(() => t, (val) => {
            t = val;
        }, 1, time).OnUpdate(() => {
            rend.material.SetColor("_Color", Color.Lerp(cc, col, t));
        });
        yield return tween.WaitForCompletion();
    }
    
    /// <summary>
    /// 直接变
    /// </summary>
    public void InstantChangeWaterColor(Color col) {
        // Keeps the current alpha and changes only the hue, at once.
        col.a = rend.material.GetColor("_Color").a;
        rend.material.SetColor("_Color", col);
    }

    public IEnumerator WaterDrain() {
        // Flattens to zero height at half width over one second, then deactivates the object;
        // WaterRefill reactivates it and scales back to 1.
        yield return transform.DOScale(new Vector3(0.5f, 0, 0.5f), 1f).OnComplete(() => {
            gameObject.SetActive(false);
        }).WaitForCompletion();
    }
    
    public IEnumerator WaterRefill() {
        rend.material.SetColor("_Color", initColor);
        gameObject.SetActive(true);
        yield return transform.DOScale(1f, 1f).WaitForCompletion();
    }
}

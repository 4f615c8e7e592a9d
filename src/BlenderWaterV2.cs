/*
 * Drives the mixing liquid: a skinned mesh whose material color, blend shapes and scale are
 * tweened, plus a particle renderer tinted alongside it. Start caches the initial color and scale
 * that WaterRefill restores. StartWave and StopWave toggle a wave, during which Update animates
 * blend shape 1 while shape 0 is ramped in or out.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class BlenderWaterV2 : MonoBehaviour {
    /// <summary>
    /// 用于波浪的skinned mesh
    /// </summary>
    public SkinnedMeshRenderer meshRend;

    /// <summary>
    /// 波浪曲线
    /// </summary>
    public AnimationCurve waveCurve;

    public Renderer particleRend;
    
    private Vector3 originScale;
    private Color initColor;
    private bool isWaving;
    private float waveTime;
    
    void Start() {
        initColor = meshRend.material.GetColor("_Color");
        originScale = transform.localScale;
    }

    public IEnumerator WaterChangeColor(Color col) {
        var time = 1.5f;
        // Alpha is fixed at 0.6; the particles take the target color at once while the mesh lerps
        // to it over 1.5 seconds.
        col.a = 0.6f;
        var startColor = meshRend.material.GetColor("_Color");
        var t = 0f;
        particleRend.material.SetColor("_TintColor", col);
        var tween = DOTween.To(() => t, (val) => {
            t = val;
        }, 1, time).OnUpdate(() => {
            meshRend.material.SetColor("_Color", Color.Lerp(startColor, col, t));
        });
        
        yield return tween.WaitForCompletion();
    }
    
    /// <summary>
    /// 直接变
    /// </summary>
    public void InstantChangeWaterColor(Color col) {
        // Keeps the mesh's current alpha, so the particles get that alpha too.
        col.a = meshRend.material.GetColor("_Color").a;
        meshRend.material.SetColor("_Color", col);
        particleRend.material.SetColor("_TintColor", col);
    }

    public IEnumerator WaterDrain() {
        yield return transform.DOScale(new Vector3(0.5f, 0, 0.5f), 1f).OnComplete(() => {
            gameObject.SetActive(false);
        }).WaitForCompletion();
    }
    
    public IEnumerator WaterRefill() {
        meshRend.material.SetColor("_Color", initColor);
        gameObject.SetActive(true);
        // Returns to the scale captured in Start rather than to 1.
        yield return transform.DOScale(originScale, 1f).WaitForCompletion();
    }

    public void StartWave() {
        // An int tween, so blend shape 0 rises in whole steps from 0 to 100 over half a second.
        var t = 0;
        DOTween.To(() => t, (val) => {
            t = val;
        }, 100, 0.5f).OnUpdate(() => {
            meshRend.SetBlendShapeWeight(0, t);
        });

        isWaving = true;
        waveTime = 0;
        
        particleRend.gameObject.SetActive(true);
    }

    public void StopWave() {
        var t = 100;
        DOTween.To(() => t, (val) => {
            t = val;
        }, 0, 0.5f).OnUpdate(() => {
            meshRend.SetBlendShapeWeight(0, t);
        });

        isWaving = false;
        // Shape 1 is zeroed at once, while shape 0 eases back to 0.
        meshRend.SetBlendShapeWeight(1, 0);
        
        particleRend.gameObject.SetActive(false);
    }

    void Update() {
        if (isWaving) {
            waveTime += Time.deltaTime;

            // Ping-pongs the phase: even seconds run 0 to 1, odd seconds 1 to 0; waveTime 1.25
            // gives 0.75, which goes through the curve and is scaled by 60.
            var intPart = (int) waveTime;
            var floatPart = waveTime - intPart;
            if (intPart % 2 != 0) {
                floatPart = 1 - floatPart;
            }
            floatPart = waveCurve.Evaluate(floatPart);
            
            meshRend.SetBlendShapeWeight(1, floatPart * 60);
        }
    }
}

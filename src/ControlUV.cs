using System;
using DG.Tweening;
using UnityEngine;

public enum UVAnimaType
{
    In,
    Out
}

/// <summary>
/// The full-screen wipe between views: In slides the cover over the screen by its texture offset,
/// Out slides it away; onComplete runs when the slide ends.
/// </summary>
public class ControlUV : Singleton<ControlUV>
{

    public Renderer cover;
    public float duration = 0.8f;

    public void StartAnima(UVAnimaType type, Action onComplete = null)
    {
        cover.gameObject.SetActive(true);
        float offset = type == UVAnimaType.In ? 1 : 0;
        DOTween.To(() => offset, v =>
        {
            offset = v;
            cover.material.SetTextureOffset("_MainTex", new Vector2(v, 0));
        }, offset - 1, duration).OnComplete(() =>
        {
            if (type == UVAnimaType.Out)
            {
                cover.gameObject.SetActive(false);
            }
            if (onComplete != null)
            {
                onComplete();
            }
        });
    }
}

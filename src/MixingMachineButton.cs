/*
 * Animates a push button between two marker transforms and re-raises pointer presses as
 * PointerDown and PointerUp events. Tweens move a private position, and LateUpdate copies it to
 * the transform each frame.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
// ReSharper disable InconsistentNaming

/// <summary>
/// 搅拌机按钮
/// </summary>
public class MixingMachineButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    public Transform inTrans;
    public Transform outTrans;
    public Collider col;

    private Tween tween;
    private Vector3 localPosition;

    public event EventHandler PointerDown;
    public event EventHandler PointerUp;

	private void Start ()
	{
	    localPosition = outTrans.localPosition;
	}

    private void LateUpdate()
    {
        // Overwrites the transform every frame, so any other movement of this object is undone.
        transform.localPosition = localPosition;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        // Killing a playing tween also drops a return queued by OnPointerUp, because a killed
        // tween does not run its OnComplete.
        if (tween != null && tween.IsPlaying())
        {
            tween.Kill();
        }

        tween = DOTween.To(() => localPosition, val => localPosition = val, inTrans.localPosition, 0.2f);
        if (PointerDown != null)
        {
            PointerDown(this, new EventArgs());
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        // If the press-in is still moving, the return waits for it to finish, so a quick tap still
        // reaches inTrans.
        if (tween != null && tween.IsPlaying())
        {
            tween.OnComplete(() => { tween = DOTween.To(() => localPosition, val => localPosition = val, outTrans.localPosition, 0.2f); });
        }
        else
        {
            tween = DOTween.To(() => localPosition, val => localPosition = val, outTrans.localPosition, 0.2f);
        }

        if (PointerUp != null)
        {
            PointerUp(this, new EventArgs());
        }
    }
}

/*
 * Animates the fluid inside a bowl. Fill is a coroutine that grows and raises the fluid and can
 * shift its colour; InstantFill and InstantChangeColor set the same values at once. Fill stores
 * its end state, so the next Fill continues from it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SourceBowl : MonoBehaviour
{
	public float initScale;
	public float endScale;
	public float fluidEndY;
	public float fluidInitY;
	public GameObject fluid;
    public SmartGameEffect splashFx;

    private Vector3 initPosition;
	private Renderer rend;
	private Vector3 curPos;
	private float currentFill;

	void Awake()
	{
		initPosition = fluid.transform.localPosition;
		curPos = initPosition;
		rend = fluid.GetComponent<Renderer>();
	}

    public IEnumerator Fill(float amount, float time, Color? color = null)
    {
        amount = Mathf.Clamp01(amount);
        var t = 0f;
        // Height targets are absolute between fluidInitY and fluidEndY, but scale targets start
        // from initScale, which each Fill moves up. With initScale 0.2 and endScale 1, two
        // Fill(0.5) calls give 0.6 and then 0.8.
        var tarY = Mathf.Lerp(fluidInitY, fluidEndY, amount);
        var tarScale = Mathf.Lerp(initScale, endScale, amount);
        // The start colour is read once, so the colour blends from it to the target.
        var c = rend.material.GetColor("_Color");
        if (splashFx != null)
            splashFx.Play();

        // With a time of zero or less the loop never runs, so nothing moves, yet the stored start
        // values below still jump to the target.
        while (t < time)
        {
            t += Time.deltaTime;
            // Clamped so the last frame lands exactly on the target even when t overshoots time.
            var v = Mathf.Clamp01(t / time);
            fluid.transform.localScale = Vector3.one * Mathf.Lerp(initScale, tarScale, v);
            fluid.transform.localPosition = new Vector3(curPos.x, Mathf.Lerp(curPos.y, tarY, v), curPos.z);
            if (color.HasValue)
            {
                rend.material.SetColor("_Color", Color.Lerp(c, color.Value, v));
            }
            yield return null;
        }
        if (splashFx != null)
            splashFx.Hide();
        initScale = tarScale;
		curPos = new Vector3(initPosition.x, tarY, initPosition.z);
	}

	public void InstantChangeColor(Color col)
	{
		rend.material.SetColor("_Color", col);
	}

	public void InstantFill(float amount)
	{
		// Uses the current initScale, which Fill may have changed, and leaves it unchanged; amount
		// is not clamped here.
		fluid.transform.localScale = Vector3.one * ((endScale - initScale) * amount + initScale);
		var y = fluidInitY + amount * (fluidEndY - fluidInitY);
		fluid.transform.localPosition = new Vector3(initPosition.x, y, initPosition.z);
		curPos = new Vector3(initPosition.x, y, initPosition.z);
	}
}

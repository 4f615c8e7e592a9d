/*
 * Runs a press-and-hold mixing step. The pointer handlers are reached directly or through the
 * MixingMachineButton events, and each press starts a run. Update then counts time until the
 * summed per-press durations are reached. Each press takes the next value from the comma-separated
 * eachPressMixingTimes as a minimum run time, and that minimum only starts draining after release.
 * Update also keeps the water height in step with how much fluid the valves have given out.
 * GetReady must run first, because both pressing and timing require the animator it enables.
 */
using System;
using System.Linq;
using DraveTia;
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;
// ReSharper disable InconsistentNaming

/// <summary>
/// 搅拌机
/// </summary>
public class MixingMachine : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    public float buttonPressMinDuration;
    /// <summary>
    /// Comma-separated seconds, one entry per press; their sum is the total mixing time.
    /// </summary>
    public string eachPressMixingTimes;
    public MixingMachineWater water;
    public ValveControl[] valves;
    public GameObject btnFx;
    public GameObject finishFx;
    public GameObject greenBtn;
    public SmartGameEffect exportFx;
    public MixingMachineButton button;
    public AudioSource runAudio;

    public bool Started { get; private set; }

    public bool MixCompleted { get; private set; }

    private Animator anim;
    private Collider col;
    private bool pressed;
    private float minDurationTime;
    /// <summary>
    /// Seconds counted while the button is held or while a press's minimum is still draining;
    /// mixing completes when this reaches targetMixingTime.
    /// </summary>
    private float totalPressedTime;

    private float targetMixingTime;
    private float[] eachPressMixingTimesFloat;
    private int pressTimes;
    // Use this for initialization
    private void Start()
    {
        anim = GetComponent<Animator>();
        col = button.col;
        button.PointerDown += ButtonOnPointerDown;
        button.PointerUp += ButtonOnPointerUp;
        col.enabled = false;
        // Empty entries are dropped, so "3,,2" gives {3, 2} and a target of 5; a non-numeric entry
        // makes float.Parse throw.
        eachPressMixingTimesFloat = eachPressMixingTimes.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(s => float.Parse(s)).ToArray();
        targetMixingTime = eachPressMixingTimesFloat.Sum();
    }
    
    public bool ValveCompleted
    {
        get
        {
            // True only when every valve reports Completed; with no valves the loop is skipped and
            // it returns true.
            foreach (var valve in valves)
            {
                if (!valve.Completed)
                    return false;
            }

            return true;
        }
    }

    /// <summary>
    /// Enables the animator and the button collider so presses are accepted, and turns off the
    /// valves' colliders.
    /// </summary>
    public void GetReady()
    {
        SoundMaster.Ins.PlayObjectSound("006");
        anim.enabled = true;
        anim.SetTrigger("ready");
        col.enabled = true;
        btnFx.SetActive(true);
        foreach (var valveControl in valves)
        {
            valveControl.GetComponent<Collider>().enabled = false;
        }
    }

    public void Export()
    {
        SoundMaster.Ins.PlayObjectSound("009");
        anim.SetTrigger("export");
        exportFx.Play();
    }

    // Update is called once per frame
    private void Update()
    {
        // Average share of fluid drained across the valves: FluidLeft values of 1 and 0.5 give (0
        // + 0.5) / 2 = 0.25. It runs before the early return, so the level tracks the valves
        // before mixing starts.
        var waterLevel = valves.Sum(a => 1.0f - a.FluidLeft) / valves.Length;
        water.SetWaterLevel(waterLevel);

        if (!Started || MixCompleted || !anim.enabled)
        {
            return;
        }
        // Holding stops the minimum from draining, so a press runs for its hold time plus its full
        // entry. With "3,2", a 1 s hold and then 3 s of draining gives 4; the next press adds a 2
        // s minimum, and the target of 5 is reached one counted second into it.
        if (pressed || minDurationTime > 0f)
        {
            totalPressedTime += Time.deltaTime;
        }

        if (!pressed && minDurationTime > 0f)
        {
            minDurationTime -= Time.deltaTime;
            if (minDurationTime <= 0f)
            {
                anim.SetTrigger("stop");
                water.StopSpinning();
                btnFx.SetActive(true);
                runAudio.DOFade(0f, 1f).OnComplete(() => runAudio.Stop());
                greenBtn.SetActive(false);
            }
        }

        // A press is refused while a minimum is still draining, and the total grows in every frame
        // the minimum drains, so this is reached at the latest when the last entry's minimum runs
        // out. That keeps pressTimes within the array. If the minimum also ended this frame, this
        // block runs after it and turns btnFx back off.
        if (totalPressedTime >= targetMixingTime)
        {
            MixCompleted = true;
            Debug.Log("BoilCompleted");
            anim.SetTrigger("stop");
            water.StopSpinning();
            btnFx.SetActive(false);
            greenBtn.SetActive(false);
            SoundMaster.Ins.PlayObjectSound("020");
            runAudio.DOFade(0f, 1f).OnComplete(() => runAudio.Stop());
            finishFx.SetActive(true);
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        // Ignored while the previous press's minimum is still draining, after completion, or
        // before GetReady has enabled the animator.
        if (minDurationTime > 0f || MixCompleted || !anim.enabled)
            return;
        Started = true;
        pressed = true;
        SoundMaster.Ins.PlayObjectSound("007");
        runAudio.volume = 0f;
        runAudio.loop = true;
        runAudio.Play();
        // Kills a fade-out still running, so its end does not stop this run.
        runAudio.DOKill();
        runAudio.DOFade(1f, 1f);
        anim.SetTrigger("start");
        minDurationTime = eachPressMixingTimesFloat[pressTimes];
	    pressTimes++;
		water.Spin();
        btnFx.SetActive(false);
        greenBtn.SetActive(true);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        // Only clears the hold flag; Update stops the run once the minimum has drained.
        pressed = false;
    }

    private void ButtonOnPointerDown(object sender, EventArgs e)
    {
        // OnPointerDown never reads its argument, so null is passed.
        OnPointerDown(null);
    }

    private void ButtonOnPointerUp(object sender, EventArgs e)
    {
        OnPointerUp(null);
    }

    public void DeactivateVavles()
    {
        foreach (var valveControl in valves)
        {
            valveControl.Deactivate();
        }
    }
}

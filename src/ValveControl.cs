/*
 * Turns valve rotation into fluid flow. Once the valve has turned past 5, flow speed rises while
 * it keeps turning and falls when it stops, and that speed drives the container animation, the
 * sounds and FluidLeft. When the container animation reaches its Over state the flow stops. Once
 * the tube animation also reaches Over, the control completes, raises OnComplete and disables the
 * valve.
 */
using UnityEngine;
using System;
using DraveTia;

public class ValveControl : MonoBehaviour {
    const float ANIM_LENGTH = 1.334f;

    public event EventHandler OnComplete;
    public SpinGestureDetection valve;
    public SpiningIndicator tour;

    public float minFlowSpd;
    public float maxFlowSpd;
    public float flowSpdChangeTime;
    public Animator container;
    public Animator tube;
    public AudioSource flowSound;
    public AudioSource spinNoise;

    public string guideSoundId;

    bool completed;
    bool started;

    bool over;

    float curFlowSpd;

    float lastRotation;
    public bool Completed { get { return completed; } }

    public float FluidLeft { get; private set; }

	public ValveControl()
	{
		FluidLeft = 1.0f;
	}
	
	void Start () {
        valve.PointerDown += OnPointerDown;
	}

    void OnPointerDown(object sender, EventArgs e)
    {
        if (completed)
            return;

        SoundMaster.Ins.PlayObjectSoundTo(guideSoundId);
        GNotify.GAME.Send("mix_hide_mixer_tour", this);
    }
	
	// Update is called once per frame
	void Update () {
        if (completed)
            return;

        if (over)
        {
            // Completion waits for the tube animation to reach its Over state after the container
            // has.
            if (tube.GetCurrentAnimatorStateInfo(0).IsName("Over"))
            {
                completed = true;

                if (OnComplete != null)
                    OnComplete(this, new System.EventArgs());

                valve.enabled = false;
                Debug.Log("valve complete");
            }
        }
        else if (!started)
        {
            if (Mathf.Abs(valve.Rotation) > 5)
            {
                started = true;
                container.SetTrigger("start");
                tube.SetBool("flow", true);

                DataCollector.RecordOnlyOnceByAge("xggc017", "添加奶油、蛋奶液 - 首次旋转成功");
            }
        }
        else if (started)
        {
            if (valve.Rotation != lastRotation)
            {
                // Speed changes by (max - min) * flowSpdChangeTime per second; min 0.2, max 1 and
                // change time 2 give 1.6 per second. While turning, speed is clamped to at least
                // minFlowSpd, so the first turning frame jumps there. When idle, it can drop to 0.
                curFlowSpd = Mathf.Clamp(curFlowSpd + (maxFlowSpd - minFlowSpd) * Time.deltaTime * flowSpdChangeTime, minFlowSpd, maxFlowSpd);
            }
            else
            {
                curFlowSpd = Mathf.Clamp(curFlowSpd - (maxFlowSpd - minFlowSpd) * Time.deltaTime * flowSpdChangeTime, 0, maxFlowSpd);
            }

            if (curFlowSpd > 0)
            {
                if (!flowSound.isPlaying)
                {
                    flowSound.Play();
                }

                if (!spinNoise.isPlaying)
                {
                    spinNoise.Play();
                };
            }
            else if (curFlowSpd == 0)
            {
                if (flowSound.isPlaying)
                {
                    flowSound.Stop();
                }

                if (spinNoise.isPlaying)
                {
                    spinNoise.Stop();
                };
            }

            // FluidLeft starts at 1 and never goes below 0.
            FluidLeft -= curFlowSpd * Time.deltaTime * ANIM_LENGTH;
            FluidLeft = Mathf.Max(0, FluidLeft);

            container.SetFloat("speed", curFlowSpd);
            var conInfo = container.GetCurrentAnimatorStateInfo(0);
            if (!over && conInfo.IsName("Over"))
            {
                tube.SetBool("flow", false);
                flowSound.Stop();
                // Turning off looping lets the current noise play out instead of cutting it off.
                spinNoise.loop = false;
                over = true;
            }

            lastRotation = valve.Rotation;
        }
    }

    public void Deactivate()
    {
        container.gameObject.SetActive(false);
        tube.gameObject.SetActive(false);
    }
}

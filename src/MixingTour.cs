/*
 * Shows an idle hint on a random unfinished valve after a random quiet time. Holding the mouse
 * pauses the countdown, and releasing it restarts the countdown. A valve completing zeroes the
 * countdown, and the hide notification turns all hints off and restarts it.
 */
using UnityEngine;
using System.Collections;// ReSharper disable InconsistentNaming

/// <summary>
/// Idle 提示
/// </summary>
public class MixingTour : MonoBehaviour
{
    public ValveControl[] valves;
    public Vector2 tourIdleTimeRange;

    private float idleTimeLeft;


    // Use this for initialization
    private void Start()
    {
        GNotify.GAME.Watch("mix_hide_mixer_tour", HideTour);
        foreach (var valveControl in valves)
        {
            // Zeroing the countdown makes the next counted frame show a hint at once.
            valveControl.OnComplete += (o, e) => idleTimeLeft = 0f;
        }
    }

    private void OnDestroy()
    {
        GNotify.GAME.Unwatch("mix_hide_mixer_tour", HideTour);
    }

    private void HideTour()
    {
        foreach (var valveControl in valves)
        {
            valveControl.tour.gameObject.SetActive(false);
        }
        ResetTime();
    }

    private void OnEnable()
    {
        SpiningIndicator.ResetVoiceCounter();
    }

    // Update is called once per frame
    private void Update()
    {
        if (Input.GetMouseButton(0))
        {
            return;
        }

        if (Input.GetMouseButtonUp(0))
        {
            // Any release starts a fresh random wait.
            ResetTime();
            return;
        }

        if (idleTimeLeft > 0f)
        {
            idleTimeLeft -= Time.deltaTime;
        }
        else
        {
            ResetTime();
            // Random.Range with ints excludes the upper bound. A completed pick moves to the next
            // valve, wrapping from the last to 0; if that one is done too, no hint is shown this
            // time.
            var ind = UnityEngine.Random.Range(0, valves.Length);
	        if (valves[ind].Completed)
	        {
	            ind = (ind + 1)%valves.Length;
	        }

            if (!valves[ind].Completed)
            {
                valves[ind].tour.Spin();
            }
        }
    }

    private void ResetTime()
    {
        idleTimeLeft = UnityEngine.Random.Range(tourIdleTimeRange.x, tourIdleTimeRange.y);
    }

}

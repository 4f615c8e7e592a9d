/*
 * Times the loading scene from Start until this object is destroyed, and starts pop1's animation
 * halfway through its normalized length.
 */
using UnityEngine;

public class LoadingPop : MonoBehaviour
{
    public GameObject pop1;
    public GameObject pop2;

    void Start()
    {
        DataCollector.CollectByAge("xggc062", "场景进入-loading");
        DataCollector.CollectSectionByAge("场景时长-loading");
        pop1.GetComponent<Animator>().Play("hyjm1", 0, .5f);
    }

    private void OnDestroy()
    {
        DataCollector.StopSection("场景时长-loading");
    }
}

/*
 * Logs its ID whenever a collider named "手" stays inside its trigger, unless SelectMouldController
 * reports the machine hand playing. Update runs a one-second timer while isStart is set and then
 * clears the flag.
 */
using UnityEngine;
using DG.Tweening;

public class TriggerCollider : MonoBehaviour
{
    public int ID;

    bool isStart;
    float timer;

    void Update()
    {
        if (Singleton<SelectMouldController>.Instance.IsMachineHandPlaying)
            return;
        if (isStart)
        {
            timer += Time.deltaTime;
            if (timer >= 1)
            {
                timer = 0;
                isStart = false;
            }
        }
    }


    void OnTriggerStay(Collider col)
    {
        if (Singleton<SelectMouldController>.Instance.IsMachineHandPlaying)
            return;
        if (col.name == "手")
        {
            Debug.Log(ID);
            Debug.Log("触发");
        }
    }

    void OnTriggerExit(Collider col)
    {
    }
}

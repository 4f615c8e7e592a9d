using DG.Tweening;
using UnityEngine;

/// <summary>
/// Miaomiao, who carries the moulds and popsicles from stage to stage on her plate.
/// </summary>
public class CharMiaomiao : MonoBehaviour
{

    public GameObject plate;
    public GameObject bowlObj;
    // The end of the conveyor, where she waits for the moulds.
    public Transform stickPos;

    public void SetWalk(bool walking)
    {
        GetComponent<Animator>().SetBool("walk", walking);
    }

    /// <summary>
    /// Shows the plate at once: callers put things on it in the same frame.
    /// </summary>
    public void Pickup()
    {
        CancelInvoke("HidePlate");
        plate.SetActive(true);
        GetComponent<Animator>().SetTrigger("pickup");
    }

    /// <summary>
    /// The plate goes when the put-down clip ends; callers take its contents off in the same frame.
    /// </summary>
    public void Putdown()
    {
        GetComponent<Animator>().SetTrigger("putdown");
        Invoke("HidePlate", 0.5f);
    }

    void HidePlate()
    {
        plate.SetActive(false);
    }

    /// <summary>
    /// Away while the syringes and the cutting go on; she comes back at the end of the conveyor.
    /// </summary>
    public void HideAndSetPosToStick()
    {
        transform.position = stickPos.position;
        transform.rotation = stickPos.rotation;
        gameObject.SetActive(false);
    }

    /// <summary>
    /// The last mould has its stick: she shows and walks along the conveyor for 1.5 s.
    /// </summary>
    public void Move()
    {
        gameObject.SetActive(true);
        SetWalk(true);
        transform.DOMove(transform.position + transform.forward * 1.5f, 1.5f).SetEase(Ease.Linear).OnComplete(() => SetWalk(false));
    }
}

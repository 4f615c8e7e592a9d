using UnityEngine;

/// <summary>
/// Miaomiao, who carries the moulds and popsicles from stage to stage on her plate.
/// </summary>
public class CharMiaomiao : MonoBehaviour {

    public GameObject plate;
    public GameObject bowlObj;

    public void SetWalk(bool walking) {
        GetComponent<Animator>().SetBool("walk", walking);
    }

    /// <summary>
    /// Shows the plate at once: callers put things on it in the same frame.
    /// </summary>
    public void Pickup() {
        CancelInvoke("HidePlate");
        plate.SetActive(true);
        GetComponent<Animator>().SetTrigger("pickup");
    }

    /// <summary>
    /// The plate goes when the put-down clip ends; callers take its contents off in the same frame.
    /// </summary>
    public void Putdown() {
        GetComponent<Animator>().SetTrigger("putdown");
        Invoke("HidePlate", 0.5f);
    }

    void HidePlate() {
        plate.SetActive(false);
    }
}

/*
 * Marks an object built by the belt, with itemId as its source index; Show re-enables it and
 * resets its scale.
 */
using UnityEngine;

public class ConveyorBeltItem : MonoBehaviour
{
    public int itemId;

    public void Show()
    {
        this.gameObject.SetActive(true);
        this.transform.localScale = Vector3.one;
    }

    public void Hide()
    {
        this.gameObject.SetActive(false);
    }
}

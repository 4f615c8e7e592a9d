/*
 * Holds up to one object per anchor. AddItem parents the object to the plate in the first empty
 * slot and copies that anchor's local position, rotation and scale. RemoveItem frees the object's
 * slot and unparents it.
 */
using UnityEngine;

public class PackagePlate : MonoBehaviour
{
    public Transform[] anchors;

    private GameObject[] items;

    void Awake()
    {
        // Slots are sized only once here, so the anchors array must be filled in before Awake
        // runs.
        items = new GameObject[anchors.Length];
    }

    public void AddItem(GameObject obj)
    {
        int i;
        for (i = 0; i < anchors.Length; i++)
        {
            if (items[i] == null)
            {
                obj.transform.SetParent(transform);
                obj.transform.localPosition = anchors[i].localPosition;
                obj.transform.localRotation = anchors[i].localRotation;
                obj.transform.localScale = anchors[i].localScale;

                items[i] = obj;
                break;
            }
        }

        // The loop ran to the end without finding a free slot, so the object is left where it was.
        if (i == anchors.Length)
        {
            Debug.LogError("PackagePlate only support " + anchors.Length + " items.");
        }
    }

    public void RemoveItem(GameObject obj)
    {
        for (int i = 0; i < items.Length; i++)
        {
            if (items[i] == obj)
            {
                items[i] = null;
                obj.transform.SetParent(null);
                break;
            }
        }
    }
}

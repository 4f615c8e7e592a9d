// Stand-in for Shatter Toolkit's ShatterTool: a split replaces the object by two whole copies, no mesh is cut.
using UnityEngine;

public class ShatterTool : MonoBehaviour
{
    [SerializeField] bool sendPostSplitMessage;

    public bool SendPostSplitMessage { get => sendPostSplitMessage; set => sendPostSplitMessage = value; }

    // Received through SendMessage("Split", planes). The pieces are "0" (the slice that slides
    // away) and "1" (the rest, cut next); the planes would only tell the sides apart.
    public void Split(Plane[] planes)
    {
        var pieces = new GameObject[2];
        for (int i = 0; i < pieces.Length; i++)
        {
            pieces[i] = Instantiate(gameObject);
            pieces[i].name = i.ToString();
            Transform t = pieces[i].transform;
            t.SetParent(transform.parent, false);
            t.localPosition = transform.localPosition;
            t.localRotation = transform.localRotation;
            t.localScale = transform.localScale;
        }
        // Sent once, to the split object's own receivers (SendPostSplitMessage), before it goes.
        if (sendPostSplitMessage)
        {
            SendMessage("PostSplit", pieces, SendMessageOptions.DontRequireReceiver);
        }
        Destroy(gameObject);
    }
}

/*
 * Scrolls the main texture of this renderer's own material sideways by moveSpd texture widths per
 * second.
 */
using UnityEngine;

public class LoadingConveyorBelt : MonoBehaviour
{
    Material mat;

    public float moveSpd = 1;

    void Start()
    {
        mat = GetComponent<Renderer>().material;
    }

    void Update()
    {
        var offset = mat.GetTextureOffset("_MainTex");

        offset.x += Time.deltaTime * moveSpd;

        mat.SetTextureOffset("_MainTex", offset);
    }
}

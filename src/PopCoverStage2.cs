/*
 * Takes over a packed stage-one cover: adopts its material and popsicle group, copies its
 * PopsicleData, and takes its parent, position and rotation before destroying it.
 */
using DG.Tweening;
using UnityEngine;

public class PopCoverStage2 : MonoBehaviour {
    public Renderer rend;
    public GameObject popsicle;

    public void Form(PopCoverStage1 stage1) {
        rend.sharedMaterial = stage1.rend.sharedMaterial;
        popsicle = stage1.popsicle;
        stage1.popsicle = null;
        popsicle.transform.SetParent(transform, false);
        // SetParent with false keeps local values, so world position and rotation are copied
        // explicitly afterwards.
        transform.SetParent(stage1.transform.parent, false);
        transform.position = stage1.transform.position;
        transform.rotation = stage1.transform.rotation;
        PopsicleData newPopData = gameObject.AddComponent<PopsicleData>();
        PopsicleData popData = stage1.GetComponent<PopsicleData>();
        popData.CopyTo(newPopData);
        Destroy(stage1.gameObject);
    }

    public void SetPickable(bool val) {
        GetComponent<Collider>().enabled = val;
    }
}

/*
 * Packs a popsicle into this cover: copies its PopsicleData onto the cover, moves its fruit and
 * second child into a new group under the cover, strips the fruit colliders, and destroys the
 * original popsicle. The new group is kept in popsicle so the next stage can take it over.
 */
using DG.Tweening;
using UnityEngine;

public class PopCoverStage1 : MonoBehaviour {
    Animator anim;
    public Renderer rend;
    public float popsicleScale;
    public GameObject popsicle;

    private void Start() {
        anim = GetComponent<Animator>();
    }

    public void Pack(GameObject pop, Vector3 popPosition) {
        anim.SetTrigger("pack");
        // Removes the cover's box collider once packing starts, so it stops receiving physics or
        // pointer hits.
        Destroy(GetComponent<BoxCollider>());
        InstantPack(pop, popPosition);
    }

    public void InstantPack(GameObject pop, Vector3 popPosition) {
        PopsicleData newPopData = gameObject.AddComponent<PopsicleData>();
        PopsicleData popData = pop.GetComponent<PopsicleData>();
        popData.CopyTo(newPopData);
        pop.transform.SetParent(transform, false);
        pop.transform.localPosition = popPosition;
        pop.transform.localRotation = Quaternion.identity;
        pop.transform.localScale = Vector3.one * popsicleScale;
        GameObject popGroup = new GameObject(pop.name);
        popGroup.transform.SetParent(transform, false);
        popGroup.transform.localPosition = popPosition;
        int fruitCount = pop.transform.GetChild(0).childCount;
        // Counts down from the last child so reparenting a fruit does not shift the indices still
        // to be visited.
        while(fruitCount-- > 0) {
            var fruit = pop.transform.GetChild(0).GetChild(fruitCount);
            fruit.SetParent(popGroup.transform);
            var colliders = fruit.GetComponentsInChildren<Collider>();
            foreach(var col in colliders) {
                Destroy(col);
            }
        }
        pop.transform.GetChild(1).SetParent(popGroup.transform);
        Destroy(pop);
        popsicle = popGroup;
    }
}

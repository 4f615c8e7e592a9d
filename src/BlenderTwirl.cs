/*
 * Spins this object about its local Y axis at half a turn per second.
 */
using DG.Tweening;
using UnityEngine;

public class BlenderTwirl : MonoBehaviour {
    void Update() {
        this.transform.Rotate(new Vector3(0, -180 * Time.deltaTime, 0));
    }
}

/*
 * Bobs the object up and down around its start position; moveSpd sets frequency, moveRange
 * amplitude.
 */
using UnityEngine;

public class SealArrowTour : MonoBehaviour {
    public float moveSpd;
    public float moveRange;

    Vector3 origin;

    private void Start() {
        origin = transform.position;
    }

    private void Update() {
        transform.position = Mathf.Sin(Time.realtimeSinceStartup * moveSpd) * moveRange * Vector3.up + origin;
    }
}

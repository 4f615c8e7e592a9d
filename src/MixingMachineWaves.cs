/*
 * Drives splashes on the DynamicWater attached to the same object. Start launches a never-ending
 * coroutine that adds a random splash whenever trigger is set. Mouse presses and drags on this
 * object's collider cast a ray from rayCastingCam. When that ray hits an object tagged
 * "DynamicWater", a splash is added at the hit point. Mouse splashes are skipped while the game is
 * paused.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(DynamicWater))]
public class MixingMachineWaves : MonoBehaviour
{
    public Camera rayCastingCam;
    public Vector2 forceMinMax;
    public Vector3 forcePos;
    public Vector2 forceBiasMinMax;
    public float mouseRadius;
    public float mouseForce;
    public bool trigger;

    private bool lastTrigger;
    DynamicWater water;


    private void Start()
    {
        water = GetComponent<DynamicWater>();
        StartCoroutine(RandomSplashes());
    }

    private void OnMouseDown()
    {
        if (Time.timeScale == 0)
        {
            return;
        }
        Ray ray = rayCastingCam.ScreenPointToRay(Input.mousePosition);
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit) && hit.collider.gameObject.tag == "DynamicWater")
        {
            Debug.Log(hit.point.ToPreciseString());
            water.CreateSplash(hit.point, mouseRadius, mouseForce);
        }
    }
    private void OnMouseDrag()
    {
        if (Time.timeScale == 0)
        {
            return;
        }
        // Each drag frame repeats the raycast, so dragging paints a trail of splashes.
        OnMouseDown();
    }

    IEnumerator RandomSplashes()
    {
        while(true)
        {
            if (trigger)
            {
                // Jitter is added on x and z only and uses the same range for both. For example, a
                // range of (-0.2, 0.2) scatters splashes inside a 0.4 by 0.4 square.
                var bias = new Vector3(Random.Range(forceBiasMinMax.x, forceBiasMinMax.y), 0, Random.Range(forceBiasMinMax.x, forceBiasMinMax.y));
                water.CreateSplash(this.transform.position - forcePos + bias, .1f, Random.Range(forceMinMax.x, forceMinMax.y));
            }
            // Random.value is in [0, 1], so splashes come every 0 to 0.3 seconds.
            yield return new WaitForSeconds(Random.value * 0.3f);
        }
    }


}

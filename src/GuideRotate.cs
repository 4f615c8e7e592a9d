/*
 * Spins its object about Z at 300 degrees per second for 5 seconds, pauses for 2 seconds, then
 * repeats.
 */
using UnityEngine;

public class GuideRotate : MonoBehaviour
{
    bool rotating;
    float speed = 300;
    float timer = 5;
    float showTimer = 2;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (timer >= 0)
        {
            showTimer = 2;
            timer -= Time.deltaTime;
            transform.Rotate(new Vector3(0, 0, Time.deltaTime * speed));
        }
        else if (showTimer >= 0)
        {
            showTimer -= Time.deltaTime;
        }
        else
        {
            // Restarts the spin; showTimer is refilled on the next spinning frame.
            timer = 5;
        }
    }
}

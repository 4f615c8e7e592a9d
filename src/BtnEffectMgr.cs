using UnityEngine;

/// <summary>
/// Draws the eye to a button: it pulses while enabled.
/// </summary>
public class BtnEffectMgr : MonoBehaviour
{

    public float amount = 0.1f;
    public float speed = 2;

    float time;

    void OnEnable()
    {
        time = 0;
    }

    void Update()
    {
        time += Time.deltaTime;
        transform.localScale = Vector3.one * (1 + amount * Mathf.Abs(Mathf.Sin(time * speed)));
    }
}

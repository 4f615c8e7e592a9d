using UnityEngine;

/// <summary>
/// An effect object: Play shows it and restarts its particles, Hide stops them and hides it.
/// </summary>
public class SmartGameEffect : MonoBehaviour
{

    public void Play()
    {
        gameObject.SetActive(true);
        foreach (var p in GetComponentsInChildren<ParticleSystem>())
        {
            p.Play();
        }
    }

    public void Hide()
    {
        foreach (var p in GetComponentsInChildren<ParticleSystem>())
        {
            p.Stop();
        }
        gameObject.SetActive(false);
    }
}

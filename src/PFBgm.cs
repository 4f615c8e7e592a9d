using UnityEngine;

/// <summary>
/// Background music: plays one of its clips, looping.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class PFBgm : MonoBehaviour
{

    public AudioClip[] clips;

    public void Play(int index)
    {
        AudioSource source = GetComponent<AudioSource>();
        source.clip = clips[index];
        source.loop = true;
        source.Play();
    }
}

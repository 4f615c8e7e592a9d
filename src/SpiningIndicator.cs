/*
 * Shows itself and spins around z at rotateSpd degrees per second for spiningDuration seconds,
 * then hides.
 */
using UnityEngine;
using DraveTia;

public class SpiningIndicator : MonoBehaviour {
    public float rotateSpd;
    public float spiningDuration;
    public string tourVoiceId;
    bool spining;
    float timeLeft;

    static int voiceCounter;

    public static void ResetVoiceCounter()
    {
        voiceCounter = 0;
    }

    void Start()
    {

    }

    public void Spin()
    {
        gameObject.SetActive(true);
        timeLeft = spiningDuration;

        // voiceCounter is shared by every indicator and checked before it increments, so the
        // first, third and fifth Spin across all indicators play the voice.
        if (voiceCounter++ % 2 == 0)
        {
            SoundMaster.Ins.PlayObjectSoundTo(tourVoiceId);
        }
    }

    void Update()
    {
        if (timeLeft >= 0)
        {
            timeLeft -= Time.deltaTime;
            transform.Rotate(new Vector3(0, 0, -Time.deltaTime * rotateSpd));
        }
        else
        {
            gameObject.SetActive(false);
        }
    }
}

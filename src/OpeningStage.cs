/*
 * Opening stage: snaps the main camera to the opening camera's position, rotation and field of
 * view, places and animates the character, plays a sound, then advances with NextStage after seven
 * seconds unless Skip kills that timer first.
 */
using UnityEngine;

using DG.Tweening;
using DraveTia;

public class OpeningStage : PFStage
{
    public Transform miaoTrans;

    private CharMiaomiao miao;

    private Camera openingCam;

    Tween tween = null;

    public override object FinalData
    {
        get
        {
            return null;
        }
    }

    public override string StageName
    {
        get
        {
            return "Opening";
        }
    }

    public override void SetData(object data)
    {

    }

    public override void Initiate()
    {
        miao = PFG.Ins.miaoMiao.GetComponent<CharMiaomiao>();
        openingCam = PFG.Ins.cameraList.GetComp<Camera>("开场");

        Camera.main.transform.position = openingCam.transform.position;
        Camera.main.transform.rotation = openingCam.transform.rotation;
        Camera.main.fieldOfView = openingCam.fieldOfView;

        miao.gameObject.SetActive(true);
        miao.plate.gameObject.SetActive(false);
        miao.transform.position = miaoTrans.position;
        miao.transform.rotation = miaoTrans.rotation;

        // Plays the "opening" state from its start (layer 0, time 0) on every Animator under the
        // character, so all parts stay in step.
        AnimatorBatch.Play(miao.GetComponentsInChildren<Animator>(), "opening", 0, 0);

        SoundMaster.Ins.PlayObjectSoundTo("01001");

        tween = DOVirtual.DelayedCall(7, () => NextStage());
    }

    public override void Skip()
    {
        // Killing the tween without completing it drops the pending callback, so this timer never
        // calls NextStage.
        if(tween!=null && tween.IsPlaying())
        tween.Kill();
    }
}

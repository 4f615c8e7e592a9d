/*
 * On pointer down, the play button stops current audio, plays click sounds, runs a
 * grow-then-settle scale bounce and notifies the welcome manager.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;
public class PlayBtnClick : MonoBehaviour, IPointerDownHandler
{
    public Transform[] camGoPos;
    public void OnPointerDown(PointerEventData eventData)
    {

        Talmenix.Framework.Extension.AudioHelper.Stop();

        DraveTia.SoundMaster.Ins.PlayObjectSound("003点击开始", false);
        DraveTia.SoundMaster.Ins.PlayObjectSoundTo("00004");

        // The other scale component is turned off so it won't fight these tweens.
        GetComponent<ZALVENIATweenScale>().enabled = false;

        // Z scale is 0. The button grows to 3 in 0.3s, then eases back to its resting size.
        transform.DOScale(new Vector3(3, 3, 0), 0.3f).SetEase(Ease.Linear).OnComplete(()=> {

            transform.DOScale(new Vector3(2.626756f, 2.626756f, 0), 0.3f).SetEase(Ease.OutBack);
        });

        // This runs at once, not after the bounce ends.
        welcomMgr.OnPlayBtnClick();
    }

    public WelcomeMrg welcomMgr;
}

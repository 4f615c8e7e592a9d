/*
 * Runs the welcome scene. On start it reports analytics, plays the title sounds and opens the
 * welcome panel. The play button then starts a scripted camera flight and two character
 * animations, which end by loading "主场景". OnPlayBtnClick starts the first camera leg and
 * TweenTargetPos; when the characters arrive, WaitNextTween runs the second leg, and GotoMainScene
 * loads the next scene 4 s later. The Pickup and Change methods switch which palm and ice cream
 * objects are visible.
 */
using Talmenix;
using Talmenix.AD;
using Talmenix.Framework;
using Talmenix.Framework.Extension;
using DraveTia;
using Appodeal = Talmenix.AD.Appodeal;
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class WelcomeMrg : MonoBehaviour
{

    public Transform[] camGoPos;//欢迎界面摄像机动画的替目标点
    public GameObject playBtn;//开始按钮
    public GameObject player;//动画控制器

    /// <summary>
    /// 点击了播放按钮
    /// </summary>
    public bool isClickBtn;
    public Transform uicamGoPos;
    public Camera uicam;
    public GameObject hema;
    public Transform hemaTargetPos;
    public GameObject hemaLArmPalm;
    public GameObject hemaRArmPalm;
    public GameObject iceCreamL;
    public GameObject ciwei;
    public Transform ciweiTargetPos;
    public GameObject ciweiLArmPalm;
    public GameObject ciweiRArmPalm;
    public GameObject iceCreamR;
    Animator hemaAnim;
    Animator ciweiAnim;
    public GameObject huanyingjiemian;//欢迎界面的状况
    public GameObject tipic;//提示小粉色
    public GameObject WelcomeBusCanvas;//内景的UI
    public GameObject ParentCenter;
    public GameObject EventSystemP;

    // Use this for initialization
    void Start()
    {
        DataCollector.CollectSectionByAge("场景时长-欢迎界面");
        //公共统计
        DataCollector.CollectByAge("xggc061", "场景进入-欢迎界面");

        hemaAnim = hema.GetComponent<Animator>();
        ciweiAnim = ciwei.GetComponent<Animator>();
        tipic.SetActive(true);

        SoundMaster.Ins.PlayObjectSound("001标题弹出", false);
        SoundMaster.Ins.PlayObjectSound("002机房运行", false);
        huanyingjiemian.GetComponent<Animator>().SetTrigger("open");
        StartCoroutine(WaitMoment());

        // The native ad shows 1.5 s later only when three things hold: isFirstWelcome is false,
        // the channel equals "A005", and no ad was already shown in the game scene. isFirstWelcome
        // is static, so it keeps its value across scene loads and is set to false by the first
        // play button click.
        if (!isFirstWelcome && BabySystem.GetUmengChanel() == "A005"
            && !Appodeal.ShowADctr.isAlreadyShowADinGameScene)
        {
            Invoke("DelayInvoke", 1.5f);
            isFirstWelcome = false;
        }
    }

    void DelayInvoke()
    {
        Appodeal.ShowADctr.Instance.ShowOlderAgeNative();
    }
    void OnDestroy()
    {
        DataCollector.StopSection("场景时长-欢迎界面");
    }

    // Update is called once per frame
    void Update()
    {
    }


    static bool isFirstWelcome = true;


    IEnumerator WaitMoment ()
    {
        // Even this short wait resumes on a later frame, so the sound plays after Start has
        // finished.
        yield return new WaitForSeconds(0.001f);
        SoundMaster.Ins.PlayObjectSoundTo("00001", null);
    }

    /// <summary>
    /// isClickBtn makes the button single-use, and hiding EventSystemP disables UI input for the
    /// rest of the sequence. Clearing isAlreadyShowADinGameScene lets the ad check in Start pass on
    /// a later visit.
    /// </summary>
    public void OnPlayBtnClick()
    {
        if (isClickBtn)
        {
            return;
        }
        isClickBtn = true;
        EventSystemP.SetActive(false);
        WelcomeBusCanvas.SetActive(false);
        ParentCenter.SetActive(false);
        uicam.transform.DOMove(uicamGoPos.position, 1.5f).SetEase(Ease.Linear);
        // The first leg to camGoPos[0] lasts 2 s. TweenTargetPos starts the characters at 1.5 s,
        // and their 2 s walk ends at 3.5 s, which starts the second 2 s leg.
        Camera.main.transform.DOMove(camGoPos[0].position, 2f).SetEase(Ease.Linear).OnComplete(() =>
         {
             SoundMaster.Ins.PlayObjectSound("DZ01_01妙妙卖雪糕", false);
         });
        Camera.main.transform.DORotate(camGoPos[0].eulerAngles, 2f).SetEase(Ease.Linear);
        StartCoroutine(TweenTargetPos());
        Appodeal.ShowADctr.isAlreadyShowADinGameScene = false;
        isFirstWelcome = false;
    }

    //第二小段摄像机运动
    void WaitNextTween()
    {
        Camera.main.transform.DOMove(camGoPos[1].position, 2f).SetEase(Ease.Linear);
        Camera.main.transform.DORotate(camGoPos[1].eulerAngles, 2f).SetEase(Ease.Linear).OnComplete(() =>
        {
            // The characters turn and start their welcome animations only after the second camera
            // leg reaches camGoPos[1].
            hema.transform.DORotate(new Vector3(0, 0, 0), 0.5f).SetEase(Ease.Linear);
            hemaAnim.SetTrigger("welcom");
            SoundMaster.Ins.PlayObjectSound("DZ02_01河马开场开心", false);

            ciwei.transform.DORotate(new Vector3(0, 360, 0), 0.5f).SetEase(Ease.Linear);
            ciweiAnim.SetTrigger("welcom");
            SoundMaster.Ins.PlayObjectSound("DZ03_01刺猬开场开心", false);
        });
    }

    void PlayPlayerAnim(string st)
    {
        player.transform.GetComponent<Animator>().SetTrigger(st);
    }


    /// <summary>
    /// 河马刺猬的运动
    /// </summary>
    /// <returns></returns>
    IEnumerator TweenTargetPos()
    {
        yield return new WaitForSeconds(1.5f);
        PlayPlayerAnim("start");
        hemaAnim.SetTrigger("walk");
        ciweiAnim.SetTrigger("walk");
        ciwei.transform.DOMove(ciweiTargetPos.position, 2f).SetEase(Ease.Linear);
        // Both moves take 2 s, so only hema's completion is used for the next steps. Scheduling
        // the scene load here lets its 4 s delay overlap the second camera leg.
        hema.transform.DOMove(hemaTargetPos.position, 2f).SetEase(Ease.Linear).OnComplete(() =>
         {
             WaitNextTween();
             ciweiAnim.SetTrigger("pickup");
             hemaAnim.SetTrigger("pickup");
             PlayPlayerAnim("greet");
             GotoMainScene();
         });
    }

    public void HemaPickup()
    {
        hemaRArmPalm.SetActive(true);
        iceCreamL.SetActive(false);
    }

    public void CiweiPickup()
    {
        ciweiRArmPalm.SetActive(true);
        iceCreamR.SetActive(false);
    }

    public void HemaChange()
    {
        hemaRArmPalm.SetActive(false);
        hemaLArmPalm.SetActive(true);
    }

    public void CiweiChange()
    {
        ciweiLArmPalm.SetActive(true);
        ciweiRArmPalm.SetActive(false);
    }

    public void GotoMainScene()
    {
        Invoke("GotoMainSceneDelay", 4f);
    }

    void GotoMainSceneDelay()
    {
        // FindObjectOfType needs a SceneLoader in the scene. timerLock is cleared right after the
        // load is requested.
        SceneLoader loader = FindObjectOfType<SceneLoader>();
        loader.LoadSceneName("主场景");
        
        Appodeal.ShowADctr.timerLock = false;
    }
}

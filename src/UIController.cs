/*
 * Owns the confirm buttons of the cut-fruit, mould, fruit-to-mould and stick steps. Each Show
 * method pops a button in through ShowHideBtn and attaches a click handler with
 * EventTriggerListener. Each handler records analytics, plays a click sound, hides its buttons,
 * removes itself and hands control to the next controller or camera move. Start caches the
 * transition controller that the pick-up and stick handlers need, and hides every button except
 * MouldOkBtn.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using DraveTia;
using UnityEngine;
using UnityEngine.UI;

public class UIController : MonoBehaviour
{
    public GameObject CutFruitOkbtn;

    public GameObject AllCutFruitOkBtn;

    public GameObject FruitToMouldOkbtn;

    public GameObject AllFruitToMouldOkbtn;

    public GameObject StickOkbtn;

    public GameObject MouldOkBtn;


    private TransitionsAnimController transitionsAnim;

    private void Start()
    {
        transitionsAnim = Singleton<CutFruitController>.Instance.GetComponent<TransitionsAnimController>();
        ShowHideBtn(FruitToMouldOkbtn, false);
        ShowHideBtn(StickOkbtn,false);
        ShowHideBtn(CutFruitOkbtn, false);
        ShowHideBtn(AllCutFruitOkBtn, false);
        ShowHideBtn(AllFruitToMouldOkbtn,false);
    }

    /// <summary>
    /// Shared by the single and the all-done fruit-to-mould buttons; whichever one was clicked,
    /// both are hidden and both lose this handler.
    /// </summary>
    void OnPickUpBtnClick(GameObject go)
    {
        Singleton<SelectMouldController>.Instance.mouldOperatorType = MouldOperatorType.AddStick;
        // The count picks which analytics event fires: 1, 2 and 3 map to three separate ids, and
        // any other value records none. The section timer below still stops in every case.
        if (SelectMouldController.m_mouldAddFruitCount==1)
        {
            DataCollector.CollectByAge("xggc034", "成功-添加果肉-完成一个模具打钩");
            Debug.Log("xggc034 成功-添加果肉-完成一个模具打钩");
        }
        else if(SelectMouldController.m_mouldAddFruitCount == 2)
        {
            DataCollector.CollectByAge("xggc035", "成功-添加果肉-完成二个模具打钩");
            Debug.Log("xggc035 成功-添加果肉-完成二个模具打钩");
        }
        else if (SelectMouldController.m_mouldAddFruitCount == 3)
        {
            DataCollector.CollectByAge("xggc036", "成功-添加果肉-强制引导打钩");
            Debug.Log("xggc036 成功-添加果肉-强制引导打钩");
        }
        DataCollector.StopSection("场景时长-添加果肉");
        SoundMaster.Ins.PlayObjectSound("021");
        SoundMaster.Ins.PlayObjectSound("036");
        // The camera move is handed SelectMouldComplete as its callback, so the transition
        // controller takes over after the move.
        transitionsAnim.GetComponent<CamManager>().ToConveyorBeltsCam(transitionsAnim.SelectMouldComplete);
        ShowHideBtn(FruitToMouldOkbtn,false);
        ShowHideBtn(AllFruitToMouldOkbtn, false);
        EventTriggerListener.Get(FruitToMouldOkbtn).onClick -= OnPickUpBtnClick;
        EventTriggerListener.Get(AllFruitToMouldOkbtn).onClick -= OnPickUpBtnClick;
    }

    /// <summary>
    /// 显示按钮缩放动画
    /// </summary>
    public void ShowHideBtn(GameObject go, bool isShow, float scale = 1)
    {
        go.SetActive(isShow);
        // Scale is zeroed on both paths, so a button always comes back from zero and pops in fresh
        // on its next show.
        go.transform.localScale = new Vector3(0, 0, 0);
        if (!isShow) { return; }
        // Tweens to the target scale over 0.5 seconds with OutBack, which overshoots slightly
        // before settling; with scale 1.5 the button ends at 1.5 times its normal size.
        go.transform.DOScale(scale, 0.5f).SetEase(Ease.OutBack);
    }

    /// <summary>
    /// 显示操作完毕按钮
    /// </summary>
    public void ShowPickUpBtnEffect(bool isShowEffect,int num)
    {
        // Removing first keeps repeated calls from stacking handlers on the single button.
        // Removing a handler that is not attached does nothing.
        EventTriggerListener.Get(FruitToMouldOkbtn).onClick -= OnPickUpBtnClick;
        // 9 selects the all-done path. The larger AllFruitToMouldOkbtn is shown at 1.5 scale, the
        // single button is hidden, and the plate slides to x 0.8 over 0.5 seconds and is then
        // deactivated. Any other number shows the single button with its child effects turned off.
        if (num==9)
        {
            ShowHideBtn(AllFruitToMouldOkbtn,true,1.5f);
            ShowHideBtn(FruitToMouldOkbtn, false);
            Singleton<PlateController>.Instance.transform.DOMoveX(0.8f, 0.5f).SetEase(Ease.Linear).OnComplete(() =>
             {
                 Singleton<PlateController>.Instance.gameObject.SetActive(false);
             });
            if (FruitToMouldOkbtn.GetComponent<BtnEffectMgr>() != null)
            {
                FruitToMouldOkbtn.GetComponent<BtnEffectMgr>().enabled = true;             
            }
            for (int i=0;i<FruitToMouldOkbtn.transform.childCount;i++)
            {
                FruitToMouldOkbtn.transform.GetChild(i).gameObject.SetActive(true);
            }
            // Only the all-done button gets the handler on this path; OnPickUpBtnClick removes it
            // again.
            EventTriggerListener.Get(AllFruitToMouldOkbtn).onClick += OnPickUpBtnClick;
        }
        else
        {
            ShowHideBtn(FruitToMouldOkbtn, true);
            for (int i = 0; i < FruitToMouldOkbtn.transform.childCount; i++)
            {
                FruitToMouldOkbtn.transform.GetChild(i).gameObject.SetActive(false);
            }
            EventTriggerListener.Get(FruitToMouldOkbtn).onClick += OnPickUpBtnClick;
        }
    }  
   
    /// <summary>
    /// 显示模具完成按钮
    /// </summary>
    public void ShowMouldBtnEffect()
    {
        Debug.Log("模具选择完毕，显示确认按钮");
        ShowHideBtn(MouldOkBtn,true);
        for (int j = 0; j < MouldOkBtn.transform.childCount; j++)
        {
            MouldOkBtn.transform.GetChild(j).gameObject.SetActive(true);
        }
        // The click handler detaches itself, so each show leaves one listener on the mould button.
        EventTriggerListener.Get(MouldOkBtn).onClick += OnMouldBtnClick;
    }

    /// <summary>
    /// Turns off the drag highlight, stops the mould-selection timer and hides the button with its
    /// children. It then calls BlendOver to unhook and hide the mould belt before ShowSyringes
    /// moves on.
    /// </summary>
    void OnMouldBtnClick(GameObject go)
    {
        Singleton<SelectMouldController>.Instance.GetComponent<UiMouldDrag>().mouldDragEffect.SetActive(false);
        DataCollector.StopSection("场景时长-选择模具");
        SoundMaster.Ins.PlayObjectSound("021");
        for (int j = 0; j < MouldOkBtn.transform.childCount; j++)
        {
            MouldOkBtn.transform.GetChild(j).gameObject.SetActive(false);
        }
        ShowHideBtn(MouldOkBtn, false);

        Singleton<SelectMouldController>.Instance.GetComponent<UiMouldDrag>().BlendOver();
        Singleton<SelectMouldController>.Instance.ShowSyringes();
        EventTriggerListener.Get(MouldOkBtn).onClick -= OnMouldBtnClick;
    }

    /// <summary>
    /// Pairs with OnStickBtnClick, whose coroutine removes this handler after its delay.
    /// </summary>
    public void ShowStickBtnEffect()
    {
        ShowHideBtn(StickOkbtn, true);
        EventTriggerListener.Get(StickOkbtn).onClick += OnStickBtnClick;
    }
    void OnStickBtnClick(GameObject go)
    {
        SoundMaster.Ins.PlayObjectSound("021");
        transitionsAnim.Miaomiao.Move();
        ShowHideBtn(StickOkbtn, false);
        Singleton<SelectStickController>.Instance.ui.Hide();
        StartCoroutine(WaitMoment());
    }
    /// <summary>
    /// Waits 0.3 seconds after the click, then switches to the import camera and starts the UV in
    /// animation with NextGameAction. The stick handler is removed only after this wait.
    /// </summary>
    IEnumerator WaitMoment()
    {
        yield return new WaitForSeconds(0.3f);
        transitionsAnim.GetComponent<CamManager>().ToImportCam(null,0);
        Singleton<ControlUV>.Instance.StartAnima(UVAnimaType.In, Singleton<SelectStickController>.Instance.NextGameAction);
        EventTriggerListener.Get(StickOkbtn).onClick -= OnStickBtnClick;
    }
    /// <summary>
    /// 显示切完水果的完成按钮
    /// </summary>
    public void ShowCutFruitBtnEffect(int num)
    {
        // 3 selects the all-done path, with AllCutFruitOkBtn at 1.5 scale. Other numbers show the
        // single CutFruitOkbtn with its child effects off.
        if (num==3)
        {
            ShowHideBtn(AllCutFruitOkBtn,true,1.5f);
            // Moves the single cut-fruit button onto the fruit-to-mould button's position.
            CutFruitOkbtn.transform.position = FruitToMouldOkbtn.transform.position;
            SoundMaster.Ins.PlayObjectSoundTo("02010");
            if (CutFruitOkbtn.GetComponent<BtnEffectMgr>()!=null)
            {
                CutFruitOkbtn.GetComponent<BtnEffectMgr>().enabled=true;
            }
            for (int i = 0; i < CutFruitOkbtn.transform.childCount; i++)
            {
                CutFruitOkbtn.transform.GetChild(i).gameObject.SetActive(true);
            }
            EventTriggerListener.Get(AllCutFruitOkBtn).onClick += OnCutFruitBtnClick;
        }
        else
        {
            ShowHideBtn(CutFruitOkbtn, true);
            for (int i = 0; i < CutFruitOkbtn.transform.childCount; i++)
            {
                CutFruitOkbtn.transform.GetChild(i).gameObject.SetActive(false);
            }
            EventTriggerListener.Get(CutFruitOkbtn).onClick += OnCutFruitBtnClick;
        }
    }
    
    /// <summary>
    /// Wired to both cut-fruit buttons. m_CutFruitNumber 1, 2 or 3 picks the analytics id, and
    /// other values record none. It then disables the fruit-to-plate collider, hands off to
    /// CutFruitController.WaitAMomment and unhooks itself from both buttons.
    /// </summary>
    private void OnCutFruitBtnClick(GameObject go)
    {
        SoundMaster.Ins.PlayObjectSound( "021");
        if (CutFruitController.m_CutFruitNumber==1)
        {
            DataCollector.CollectByAge("xggc030", "成功-切水果-完成一种水果打钩");
            Debug.Log("xggc030 成功-切水果-完成一种水果打钩");
        }
        else if (CutFruitController.m_CutFruitNumber == 2)
        {
            DataCollector.CollectByAge("xggc031", "成功-切水果-完成二种水果打钩");
            Debug.Log("xggc031 成功-切水果-完成二种水果打钩");
        }
        else if (CutFruitController.m_CutFruitNumber == 3)
        {
            DataCollector.CollectByAge("xggc032", "成功-切水果-强制引导打钩");
            Debug.Log("xggc032 成功-切水果-强制引导打钩");
        }
        DataCollector.StopSection("场景时长-切水果");
        Singleton<CutFruitController>.Instance.FruitToPlatesCollider.SetActive(false);
        Singleton<CutFruitController>.Instance.WaitAMomment();
        ShowHideBtn(CutFruitOkbtn,false);
        ShowHideBtn(AllCutFruitOkBtn, false);
        EventTriggerListener.Get(CutFruitOkbtn).onClick -= OnCutFruitBtnClick;
        EventTriggerListener.Get(AllCutFruitOkBtn).onClick -= OnCutFruitBtnClick;
    }

    public void DestoryCutFruitOkBtnTrigger()
    {
        // Only the single cut-fruit button is hidden and unhooked; AllCutFruitOkBtn keeps any
        // handler it has.
        CutFruitOkbtn.SetActive(false);
        EventTriggerListener.Get(CutFruitOkbtn).onClick -= OnCutFruitBtnClick;
    }
}

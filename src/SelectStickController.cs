/*
 * Runs the step where sticks are picked from the item belt. Start caches the transition
 * controller, the shared belt UI and the NextGame delegate, so Start must have run before ShowUI
 * or SelectStickComplete is called. SelectStickComplete plays the UV out animation, hooks up
 * UiStickDrag, fills and shows the belt with UiPrefabs, and advances the stage. NextGame later
 * turns on the conveyor scrolling that Update performs each frame.
 */
using System;
using DG.Tweening;
using DraveTia;
 using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// 选择棍子
/// </summary>
public class SelectStickController : Singleton<SelectStickController>
{
    /// <summary>
    /// Static, so it outlives this instance; OnDestroy sets it back to zero so a newly loaded scene
    /// starts counting from scratch.
    /// </summary>
    public static int m_StickCount;
    
    public GameObject ConveyorBelts;

    public GameObject collider;

    public GameObject[] UiPrefabs;

    private TransitionsAnimController transitionsAnim;

    public GameObject stickMoveGuide;
    /// <summary>
    /// Assigned once in Start. UIController.WaitMoment passes it to ControlUV.StartAnima with
    /// UVAnimaType.In, so Start must have run before the stick confirm button is clicked.
    /// </summary>
    public Action NextGameAction { get; private set; }

    public PFConveyorBelt ui { get; private set; }

    public bool isInput;

    private void Start()
    {
        transitionsAnim = Singleton<CutFruitController>.Instance.GetComponent<TransitionsAnimController>();
        ui = PFG.Ins.ui.belt;
        NextGameAction = NextGame;
    }
    bool istimer;
    float timer;
    bool startUvMove;
    /// <summary>
    /// Grows by Time.deltaTime each frame while startUvMove is set, so the texture scrolls one UV
    /// unit per second; starting from 0.15, two seconds of scrolling gives about 2.15.
    /// </summary>
    float uvOffsetX = 0.15f;
    private void Update()
    {
        if (startUvMove)
        {
            uvOffsetX += Time.deltaTime;
            ConveyorBelts.GetComponent<MeshRenderer>().material.SetTextureOffset("_MainTex",new Vector2(uvOffsetX,0));
        }
    }
    /// <summary>
    /// 添加棍子ui
    /// </summary>
    public void ShowUI()
    {
        // The three flags are set together so that only the stick flag is true while this belt is
        // up.
        transitionsAnim.IsFruitui = false;
        transitionsAnim.IsMouldui = false;
        transitionsAnim.IsStickui = true;
        ui.SetDataSource(UiPrefabs);
        ui.Show(true);
    }
    public void SetConveyorBeltsMove(bool isStart)
    {
        startUvMove = isStart;
    }
    /// <summary>
    /// 选择棍子完成
    /// </summary>
    public void SelectStickComplete()
    {
        Singleton<ControlUV>.Instance.StartAnima(UVAnimaType.Out);
        GetComponent<UiStickDrag>().Init();
        Debug.Log("显示加棒子ui");
        SoundMaster.Ins.PlayObjectSoundTo("03003");
        ShowUI();
        // NextStage runs after the UI is shown: PFG ends CutFruitStage and starts SelectStickStage,
        // whose Initiate starts the stick timer.
        GetComponent<SelectStickStage>().NextStage();
    }
    /// <summary>
    /// 过场动画结束
    /// </summary>
    public void NextGame()
    {
        Singleton<ControlUV>.Instance.StartAnima(UVAnimaType.Out);
        SoundMaster.Ins.PlayObjectSound("040");
        // Starts the scrolling done in Update; this class only ever passes true here.
        SetConveyorBeltsMove(true);
        Singleton<SelectMouldController>.Instance.IMouldController.MouldTweenEnd();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        ui = null;
        m_StickCount = 0;
    }
}

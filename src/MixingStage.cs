/*
 * Runs the mixing scene as a two-step coroutine state machine. Initiate looks up the scene cameras
 * and makes ImportIngredients the default procedure. ImportIngredients waits for the valves and
 * then the mixer, and moves the result into the source container. The constructor pairs
 * ImportIngredients with ChoosingFlavor as a transition rule. ChoosingFlavor moves the container
 * to the blender and waits for the blender to finish. It then copies the blender's flavour data
 * into FinalData and advances the stage. Skip and MinorSkip provide shortcuts past these steps.
 */
using DraveTia;
using System.Collections;
using UnityEngine;

public sealed class MixingStage : PFStage
{
    /// <summary>
    /// Stays null until ExposeData runs, so FinalData holds nothing before the blender finishes or
    /// Skip is called.
    /// </summary>
    object data;
    public MixingMachine mixer;
    public SourceContainer srcCon;
    public BlenderMachine blender;
    public MixingTour mixingTour;
    public MixingUI ui;

    Camera importCam, exportCam, conMoveCam, flavorCam, blenderCam;

    /// <summary>
    /// Each coroutine sets this on entry, and MinorSkip reads it to tell which step is running.
    /// </summary>
    private string stepName;

    #region constructor

    private MixingStage()
    {
        AddTransitionRule(ImportIngredients, ChoosingFlavor);
    }

    #endregion constructor

    #region property

    public override string StageName => "MixingStage";

    public override object FinalData => data;

    #endregion property

    #region method

    public override void Initiate()
    {
        ui.gameObject.SetActive(true);

        // Cameras are fetched by exact name, so renaming one in the camera list breaks this
        // lookup.
        importCam = PFG.Ins.cameraList.GetComp<Camera>("混合机");
        exportCam = PFG.Ins.cameraList.GetComp<Camera>("托盘机");
        conMoveCam = PFG.Ins.cameraList.GetComp<Camera>("托盘机伸缩_活动");
        flavorCam = PFG.Ins.cameraList.GetComp<Camera>("搅拌机");
        blenderCam = PFG.Ins.cameraList.GetComp<Camera>("搅拌机_放大");

        Debug.Log("mixing stage initiated!");
        DefaultProcedure = ImportIngredients;

        StartStateMachine();
    }

    /// <summary>
    /// Incoming data is ignored, because this stage builds its own result.
    /// </summary>
    public override void SetData(object data)
    {
    }

    /// <summary>
    /// The state machine is stopped first so no step coroutine keeps running while the blender is
    /// forced to finish and its data is captured.
    /// </summary>
    public override void Skip()
    {
        StopStateMachine();
        blender.SkipBlend(true);
        ExposeData();
    }

    

    /// <summary>
    /// Acts only during ImportIngredients. It fills the container at once, jumps to ChoosingFlavor
    /// and turns the tour off.
    /// </summary>
    public void MinorSkip()
    {
        if (stepName == "ImportIngredients")
        {
            srcCon.SkipFill(0.5f);
            GoTo(ChoosingFlavor);
            mixingTour.enabled = false;
        }
    }

    private IEnumerator ImportIngredients()
    {
        DataCollector.CollectByAge("xggc063", "场景进入-添加蛋奶液、奶油及搅拌");
        DataCollector.CollectSectionByAge("场景时长-添加蛋奶液、奶油及搅拌");

        stepName = "ImportIngredients";
        yield return Camera.main.MoveCameraYield(importCam, 2f, false);

        PFG.Ins.miaoMiao.SetActive(false);

        Debug.Log("原汁导入开始");
        // Valve colliders are enabled only for this step, so the player can click them here.
        // DeactivateVavles shuts them off again afterwards.
        foreach (var v in mixer.valves)
        {
            v.GetComponent<Collider>().enabled = true;
        }
        mixingTour.enabled = true;
        // Polled once per frame until every valve is done.
        while(!mixer.ValveCompleted)
        {
            yield return null;
        }
        mixer.DeactivateVavles();
        mixingTour.enabled = false;
        Debug.Log("原汁导入结束");

        DataCollector.RecordOnlyOnceByAge("xggc018", "添加加奶油、蛋奶液-首次成功");

        mixer.GetReady();
        Debug.Log("机器准备启动");
        while(!mixer.MixCompleted)
        {
            yield return null;
        }
        Debug.Log("混合完毕");

        DataCollector.StopSection("场景时长-添加蛋奶液、奶油及搅拌");

        yield return new WaitForSeconds(2f);
        yield return Camera.main.MoveCameraYield(exportCam, 1f, false);
        Debug.Log("正在导出");
        yield return srcCon.Fill(0.5f,0.5f);
        Debug.Log("导出完毕");
        mixer.finishFx.SetActive(false);
    }

    private IEnumerator ChoosingFlavor()
    {
        stepName = "ChoosingFlavor";
        Debug.Log("摇臂开始移动至搅拌机");
        // This move is not awaited. Together with the two waits, it lets the container slide while
        // the camera travels.
        Camera.main.MoveCameraTween(conMoveCam, 1, false);
        yield return new WaitForSeconds(.5f);
        srcCon.MoveToNext();
        yield return new WaitForSeconds(1f);
        yield return Camera.main.MoveCameraYield(flavorCam, 1f, false);
        // The mixer is hidden only after the camera has reached the blender view.
        mixer.gameObject.SetActive(false);


        DataCollector.CollectSectionByAge("场景时长-混合原汁");
        DataCollector.CollectByAge("xggc025", "进入-制作原汁口味");

        Debug.Log("口味选择开始");
        SoundMaster.Ins.PlayObjectSoundTo("01005");
        blender.StartOperation(flavorCam, blenderCam);
        while (!blender.OperationCompleted)
        {
            yield return null;
        }
        Debug.Log("口味选择完毕");
        // Data is exposed before NextStage, so the next stage can read FinalData.
        ExposeData();
        yield return new WaitForSeconds(.5f);

        DataCollector.StopSection("场景时长-混合原汁");

        NextStage();
    }

    private void ExposeData()
    {
        data = blender.FinalFlavorData;
    }

    public override void OnNextStage()
    {
        base.OnNextStage();
        mixingTour.enabled = false;
        ui.gameObject.SetActive(false);
    }


    #endregion method
}

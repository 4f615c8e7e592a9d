/*
 * Pipeline stage for adding sticks. Initiate starts the duration section, logs the entry event and
 * copies the mould controller's mouldList into an array that FinalData exposes. OnNextStage closes
 * the duration section, and Skip hands off to the Cheat helper.
 */
using DG.Tweening;
using UnityEngine;

/// <summary>
/// 获取模具 data收集
/// </summary>
public class SelectStickStage:PFStage
{
    private GameObject[] data;

    public override string StageName { get { return "SelectStickStage"; } }
    /// <summary>
    /// Null until Initiate has run. After that it is a separate array, so later additions to or
    /// removals from mouldList are not reflected here.
    /// </summary>
    public override object FinalData { get { return data; } }

    /// <summary>
    /// The incoming data is ignored; this stage reads its moulds straight from
    /// SelectMouldController in Initiate.
    /// </summary>
    public override void SetData(object data)
    {
        
    }

    public override void Initiate()
    {
        DataCollector.CollectSectionByAge("场景时长-添加雪糕棒");

        DataCollector.CollectByAge("xggc065", "场景进入-添加雪糕棒");

        data = new GameObject[Singleton<SelectMouldController>.Instance.IMouldController.mouldList.Count];

        for (int i = 0; i < Singleton<SelectMouldController>.Instance.IMouldController.mouldList.Count; i++)
        {
            data[i] = Singleton<SelectMouldController>.Instance.IMouldController.mouldList[i];
        }   
    }

    public override void OnNextStage()
    {
        base.OnNextStage();
        DataCollector.StopSection("场景时长-添加雪糕棒");
    }

    public override void Skip()
    {
        Singleton<CutFruitController>.Instance.UiController.GetComponentInChildren<Cheat>().SkipStick();
    }
}

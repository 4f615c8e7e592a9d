using DG.Tweening;
using UnityEngine;

/// <summary>
/// Moves the module from step to step: from the syringes to the cutting board, and from the moulds
/// to the stick station.
/// </summary>
public class TransitionsAnimController : MonoBehaviour
{

    public CharMiaomiao Miaomiao;
    public GameObject TrayGo;
    // Where the moulds stand on the conveyor, the first at the stick.
    public Transform[] ConveyorPos;

    // Which content the belt shows.
    public bool IsFruitui;
    public bool IsMouldui;
    public bool IsStickui;

    /// <summary>
    /// The tray swaps its emptied juice bowls for the fruit plates and the belt brings the fruit.
    /// </summary>
    public void StartCutFruit()
    {
        TrayGo.GetComponent<TrayManager>().SetBowlsEnable();
        GetComponent<UiFruitDrag>().Init();
        PFG.Ins.ui.belt.SetDataSource(GetComponent<CutFruitController>().FruitUiPrefabs);
        PFG.Ins.ui.belt.Show(true);
        IsFruitui = true;
        DataCollector.CollectSectionByAge("场景时长-切水果");
    }

    /// <summary>
    /// The camera has reached the stick station: under the cover the moulds go from the turntable
    /// onto the conveyor, the first at the stick, then the stick step opens.
    /// </summary>
    public void SelectMouldComplete()
    {
        Singleton<ControlUV>.Instance.StartAnima(UVAnimaType.In, () =>
        {
            MouldsToConveyor();
            Singleton<SelectStickController>.Instance.SelectStickComplete();
        });
    }

    /// <summary>
    /// The moulds go from the turntable onto the conveyor, the first at the stick.
    /// </summary>
    public void MouldsToConveyor()
    {
        var moulds = Singleton<SelectMouldController>.Instance.IMouldController;
        for (int i = 0; i < moulds.mouldList.Count; i++)
        {
            Transform mould = moulds.mouldList[i].transform;
            mould.DOKill();
            mould.SetParent(ConveyorPos[i].parent);
            mould.position = ConveyorPos[i].position;
            mould.rotation = ConveyorPos[i].rotation;
        }
        moulds.operationMouldGo = moulds.mouldList[0];
    }
}

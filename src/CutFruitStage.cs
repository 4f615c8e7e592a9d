using System.Collections;
using UnityEngine;

/// <summary>
/// The stage after Mixing: the syringes suck the three juices, the fruit is cut, the moulds are
/// chosen, filled and given their fruit. It ends when SelectStickController moves the game on into
/// SelectStickStage.
/// </summary>
public class CutFruitStage : PFStage
{

    FlavorData[] flavors;

    public override string StageName { get { return "CutFruitStage"; } }
    public override object FinalData { get { return flavors; } }

    public override void SetData(object data)
    {
        flavors = data as FlavorData[];
    }

    /// <summary>
    /// Bowl i of the tray holds the juice of Mixing's source bowl i, and so does the syringe that
    /// sucks it.
    /// </summary>
    public override void Initiate()
    {
        var tray = Singleton<CutFruitController>.Instance.GetComponent<TransitionsAnimController>().TrayGo.GetComponent<TrayManager>();
        var colors = new Color[flavors.Length];
        for (int i = 0; i < flavors.Length; i++)
        {
            colors[i] = flavors[i].color;
            tray.Bowls[i].InstantChangeColor(colors[i]);
            tray.Bowls[i].InstantFill(1);
        }
        Singleton<SyringesManager>.Instance.JuiceColor = colors;
        DefaultProcedure = ToSyringes;
        StartStateMachine();
    }

    IEnumerator ToSyringes()
    {
        yield return Camera.main.MoveCameraYield(PFG.Ins.cameraList.GetComp<Camera>("抽取原汁"), 1);
        Singleton<SyringesManager>.Instance.OperationSyringes();
    }

    /// <summary>
    /// The stage's end state at once, as the stick step expects it: three moulds, each full of one
    /// of the juices, stand on the conveyor with the first at the stick, the syringes and the
    /// fruit belt are gone and the stick belt shows at the stick station. PFG moves on itself.
    /// </summary>
    public override void Skip()
    {
        var moulds = Singleton<SelectMouldController>.Instance.IMouldController;
        var transitions = Singleton<CutFruitController>.Instance.GetComponent<TransitionsAnimController>();
        for (int i = moulds.mouldList.Count; i < flavors.Length; i++)
        {
            moulds.selectMouldID = i;
            moulds.SetInstantiate();
            moulds.operationMouldGo = moulds.curMouldGo;
            moulds.operatorIceGreamIndex = 0;
            moulds.SetOperatorLayer(flavors[i].color);
            Transform layer = moulds.curMouldGo.GetComponent<Mould>().IceGream[0].transform;
            layer.localScale = new Vector3(1, 0.99f, 1);
            layer.GetChild(0).gameObject.SetActive(false);
            layer.GetChild(1).gameObject.SetActive(true);
            moulds.curMouldGo.transform.localScale = Singleton<PosMgr>.Instance.mouldPos[0].localScale;
        }
        transitions.MouldsToConveyor();
        Singleton<SelectMouldController>.Instance.mouldOperatorType = MouldOperatorType.AddStick;
        Singleton<SyringesManager>.Instance.ShowSyringes(false);
        transitions.Miaomiao.HideAndSetPosToStick();
        transitions.GetComponent<UiFruitDrag>().StopDrag();
        Camera.main.MoveCameraTween(PFG.Ins.cameraList.GetComp<Camera>("传送带"), 0);
        var sticks = Singleton<SelectStickController>.Instance;
        sticks.GetComponent<UiStickDrag>().Init();
        sticks.ShowUI();
    }
}

using System.Collections;
using UnityEngine;

/// <summary>
/// The stage after Mixing: the syringes suck the three juices, the fruit is cut, the moulds are
/// chosen, filled and given their fruit. It ends when SelectStickController moves the game on into
/// SelectStickStage.
/// </summary>
public class CutFruitStage : PFStage {

    FlavorData[] flavors;

    public override string StageName { get { return "CutFruitStage"; } }
    public override object FinalData { get { return flavors; } }

    public override void SetData(object data) {
        flavors = data as FlavorData[];
    }

    /// <summary>
    /// Bowl i of the tray holds the juice of Mixing's source bowl i, and so does the syringe that
    /// sucks it.
    /// </summary>
    public override void Initiate() {
        var tray = Singleton<CutFruitController>.Instance.GetComponent<TransitionsAnimController>().TrayGo.GetComponent<TrayManager>();
        var colors = new Color[flavors.Length];
        for (int i = 0; i < flavors.Length; i++) {
            colors[i] = flavors[i].color;
            tray.Bowls[i].InstantChangeColor(colors[i]);
            tray.Bowls[i].InstantFill(1);
        }
        Singleton<SyringesManager>.Instance.JuiceColor = colors;
        DefaultProcedure = ToSyringes;
        StartStateMachine();
    }

    IEnumerator ToSyringes() {
        yield return Camera.main.MoveCameraYield(PFG.Ins.cameraList.GetComp<Camera>("抽取原汁"), 1);
        Singleton<SyringesManager>.Instance.OperationSyringes();
    }

    // As in SellingStage, there is no end state to reach at once.
    public override void Skip() {
    }
}

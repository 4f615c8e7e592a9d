using UnityEngine;

/// <summary>
/// Under the UI: brings the stick step to its end at once, for SelectStickStage.Skip.
/// </summary>
public class Cheat : MonoBehaviour
{

    /// <summary>
    /// Every mould without a stick gets the first stick, the stick controls go, and the moulds
    /// stand at the end of the conveyor. PFG moves on itself, so the ride's hand-over is dropped.
    /// </summary>
    public void SkipStick()
    {
        var moulds = Singleton<SelectMouldController>.Instance.IMouldController;
        foreach (var go in moulds.mouldList)
        {
            var mould = go.GetComponent<Mould>();
            if (mould.StickParent.childCount == 0)
            {
                Instantiate(moulds.stickPrefabs[0], mould.StickParent).transform.position = mould.StickPos.position;
            }
        }
        var sticks = Singleton<SelectStickController>.Instance;
        sticks.GetComponent<UiStickDrag>().BlendOver();
        var ui = GetComponentInParent<UIController>();
        ui.ShowHideBtn(ui.StickOkbtn, false);
        sticks.stickMoveGuide.SetActive(false);
        sticks.isInput = false;
        sticks.SetConveyorBeltsMove(false);
        moulds.MouldTweenEnd(true);
    }
}

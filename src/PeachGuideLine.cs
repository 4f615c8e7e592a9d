/*
 * Reparents every piece from a cut under the controller's cut-fruit parent, slides each piece
 * named "0" along x and then shows the next guide line; the other overrides only call the base.
 */
using DG.Tweening;
using UnityEngine;

public class PeachGuideLine : GuideLinesController
{
    protected override void Start()
    {
        base.Start();
    }
    public override void ShowFruitGuideLines(int index)
    {
        base.ShowFruitGuideLines(index);
    }
    public override void ShowGuideLine(int index)
    {
        base.ShowGuideLine(index);
    }
    public override void SetGuideLineAndGo(GameObject[] gos)
    {
        for (int i = 0; i < gos.Length; i++)
        {
            gos[i].transform.SetParent(cutFruitController.NewCutFruitParent);
            if (gos[i].transform.name == "0")
            {
                gos[i].transform.DOMoveX(MoveDistance, 0.5f).SetEase(Ease.Linear);
                // Each slid piece lands 0.025 further right than the last: starting from -0.9,
                // successive pieces go to -0.9, -0.875, -0.85.
                MoveDistance += 0.025f;
            }
        }
        GuideLineItemIndex++;
        ShowGuideLine(GuideLineItemIndex);
    }
    public override void HideGuideLine()
    {
        base.HideGuideLine();
    }
}

/*
 * Handles onion cuts: after each cut the pieces are moved under the shared cut-fruit parent,
 * pieces named "0" glide along X, and the next guide line is shown. The remaining overrides defer
 * to the base.
 */
using DG.Tweening;
using UnityEngine;

/// <summary>
/// 洋葱引导线
/// </summary>
public class OnionGuideLine : GuideLinesController
{

    // Use this for initialization
    protected override void Start()
    {
        base.Start();
    }

    public override void ShowFruitGuideLines(int index)
    {
        base.ShowFruitGuideLines(index);
    }

    /// <summary>
    /// 显示引导线
    /// </summary>
    public override void ShowGuideLine(int index)
    {
        base.ShowGuideLine(index);
    }

    /// <summary>
    /// 生成新的水果并使其运动
    /// </summary>
    /// <param name="gos"></param>
    public override void SetGuideLineAndGo(GameObject[] gos)
    {
        for (int i = 0; i < gos.Length; i++)
        {
            gos[i].transform.SetParent(cutFruitController.NewCutFruitParent);
            if (gos[i].transform.name == "0")
            {
                gos[i].transform.DOMoveX(MoveDistance, 0.5f).SetEase(Ease.Linear);
                // Uses a fixed 0.02 spacing rather than step, so from MoveDistance 0.1 the next
                // piece targets x = 0.12.
                MoveDistance += 0.02f;
            }
        }
        GuideLineItemIndex++;
        ShowGuideLine(GuideLineItemIndex);
    }

    /// <summary>
    /// 隐藏引导线
    /// </summary>
    public override void HideGuideLine()
    {
        base.HideGuideLine();
    }
}

/*
 * Handles kiwi cuts: after each cut the pieces are moved under the shared cut-fruit parent, pieces
 * named "0" glide along X to an offset that grows by step each time, and the next guide line is
 * shown. The other overrides defer to the base.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class KiWiGuideLine : GuideLinesController
{
    public float moveDistance = 0.029f;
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
                MoveDistance += step;
            }
        }
        // Incremented first, so ShowGuideLine displays the line after the one just cut.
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

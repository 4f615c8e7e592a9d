/*
 * Handles ginger cuts: pieces are moved under the shared cut-fruit parent, pieces named "0" slide
 * along X, and the next guide line is shown. The other overrides just call the base.
 */
using DG.Tweening;
using UnityEngine;

public class GingerGuideLine : GuideLinesController
{
    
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
                // Each such piece tweens to the current MoveDistance, which then grows by step, so
                // successive cuts stack further along X.
                gos[i].transform.DOMoveX(MoveDistance, 0.5f).SetEase(Ease.Linear);
                MoveDistance += step;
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

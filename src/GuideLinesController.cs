using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public enum FruitName
{
    Kiwi,
    Banana,
    Apple,
    Pepper,
    Ginger,
    Onion,
    Carambola,
    Chocolate,
    Watermelon
}

/// <summary>
/// One fruit's guide lines on the cutting board. A swipe along the line shown (GuideLineDrag) cuts
/// the fruit there: the slice named "0" slides aside and the next line shows. The banana is peeled
/// along its peel lines first, the chocolate bar breaks into its pieces without a split, and the
/// watermelon is turned until its skin comes off.
/// </summary>
public class GuideLinesController : MonoBehaviour
{

    public FruitName IFuiFruitName;
    // One per cut; the fruit is done once every one is used.
    public Transform[] CutPos;
    // The lines in cutting order; each holds a GuideLineDrag, whose parent is the line.
    public GameObject[] GuideLines = new GameObject[0];
    // Banana: the four peel lines.
    public GameObject[] PeelLines = new GameObject[0];
    // Watermelon: the hint to turn it.
    public GameObject RotateHint;
    // How much further each slice slides than the one before.
    public float step = 0.03f;

    public float MoveDistance;
    public int GuideLineItemIndex;
    public bool IsBananaSecond;
    public List<GameObject> Chocolate = new List<GameObject>();
    public float bananaDragDistance;
    public bool IsInputUp;
    public int CutPosIndex;
    public bool IsStart;

    protected CutFruitController cutFruitController;

    // Leaves MoveDistance, IsBananaSecond and Chocolate alone: UiFruitDrag sets them as it switches
    // this object on, before Start.
    protected virtual void Start()
    {
        cutFruitController = Singleton<CutFruitController>.Instance;
        HideGuideLine();
    }

    public virtual void ShowFruitGuideLines(int index)
    {
        GuideLineItemIndex = index;
        CutPosIndex = 0;
        IsInputUp = false;
        bananaDragDistance = 0;
        IsStart = true;
        if (IFuiFruitName == FruitName.Banana && !IsBananaSecond)
        {
            Show(PeelLines, cutFruitController.bananaIndex);
        }
        else if (IFuiFruitName == FruitName.Watermelon)
        {
            RotateHint.SetActive(true);
            // Measures the turn from here on, now that the camera is still.
            Fruit.GetComponent<WatermelonDrag>().enabled = true;
        }
        else
        {
            ShowGuideLine(index);
        }
    }

    /// <summary>
    /// Shows line index alone; past the last line none shows.
    /// </summary>
    public virtual void ShowGuideLine(int index)
    {
        Show(PeelLines, -1);
        Show(GuideLines, index);
    }

    public virtual void HideGuideLine()
    {
        Show(PeelLines, -1);
        Show(GuideLines, -1);
        if (RotateHint != null)
        {
            RotateHint.SetActive(false);
        }
    }

    /// <summary>
    /// The watermelon's skin is off and its flesh turned over: its cuts begin.
    /// </summary>
    public void SetWatermelonGuiLine()
    {
        GuideLineItemIndex = 0;
        ShowGuideLine(0);
    }

    /// <summary>
    /// gos are the pieces of a split. Without pieces, a banana peel step or a chocolate break:
    /// by then GuideLineDrag has counted the peel step and hidden its line.
    /// </summary>
    public virtual void SetGuideLineAndGo(GameObject[] gos)
    {
        if (gos != null)
        {
            foreach (var go in gos)
            {
                go.transform.SetParent(cutFruitController.NewCutFruitParent);
                if (go.name == "0")
                {
                    go.transform.DOMoveX(MoveDistance, 0.5f).SetEase(Ease.Linear);
                    MoveDistance += step;
                }
            }
        }
        else if (IFuiFruitName == FruitName.Banana && !IsBananaSecond)
        {
            if (bananaDragDistance < 1) return;
            bananaDragDistance = 0;
            // The banana's first children are its peel strips, in peel order.
            Fruit.transform.GetChild(cutFruitController.bananaIndex - 1).gameObject.SetActive(false);
            if (cutFruitController.bananaIndex < PeelLines.Length)
            {
                Show(PeelLines, cutFruitController.bananaIndex);
                return;
            }
            IsBananaSecond = true;
            GuideLineItemIndex = 0;
            ShowGuideLine(0);
            return;
        }
        else
        {
            // The bar's children are its pieces: line i breaks off piece i. GuideLineDrag checks
            // CutPosIndex as soon as this returns.
            var piece = Fruit.transform.GetChild(GuideLineItemIndex).gameObject;
            Chocolate.Add(piece);
            piece.transform.DOMoveX(MoveDistance, 0.5f).SetEase(Ease.Linear);
            MoveDistance += step;
            CutPosIndex++;
        }
        GuideLineItemIndex++;
        ShowGuideLine(GuideLineItemIndex);
    }

    GameObject Fruit
    {
        get { return cutFruitController.GetComponent<UiFruitDrag>().Fruit; }
    }

    static void Show(GameObject[] lines, int index)
    {
        for (int i = 0; i < lines.Length; i++)
        {
            lines[i].SetActive(i == index);
        }
    }
}

using System.Collections;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// The cutting board: the fruit being cut and what its guide lines use, the end of each fruit and,
/// on the cut OK, the start of the mould step.
/// </summary>
public class CutFruitController : Singleton<CutFruitController>
{

    /// <summary>
    /// Fruits fully cut, 1..3; OnDestroy resets it for the next round.
    /// </summary>
    public static int m_CutFruitNumber;

    public UIController UiController;
    public GameObject FruitToPlatesCollider;
    // Behind the fruit: the surface WatermelonDrag measures the turn on.
    public GameObject BoxCollider;
    // One child per fruit, in belt item order, named as UiFruitDrag names the fruit.
    public GameObject GuideLineGo;
    // The board's drop trigger 水果拖出触发器.
    public GameObject CutFruitCollider;
    public GameObject MouldREfeect;
    public GameObject MouldLEfeect;
    public GameObject[] juicePrefabs;
    public GameObject CuttingEffect;
    public float cuttingEffectTemp;
    public Transform NewCutFruitParent;
    // The fruit belt icons, in item order.
    public GameObject[] FruitUiPrefabs;

    public int bananaIndex;
    public int AppleGuideLineIndex;
    public bool CutIsComplete;

    public GuideLinesController IGuideLinesController { get; set; }

    /// <summary>
    /// Runs after every accepted swipe; only a swipe that used the fruit's last cut point ends it.
    /// The pieces go, so the next fruit's cuts do not find them.
    /// </summary>
    public void CutFruitComplete()
    {
        if (!CutIsComplete) return;
        CutIsComplete = false;
        IGuideLinesController.HideGuideLine();
        IGuideLinesController.gameObject.SetActive(false);
        BoxCollider.SetActive(false);
        foreach (Transform piece in NewCutFruitParent)
        {
            piece.DOKill();
            Destroy(piece.gameObject);
        }
        GetComponent<UiFruitDrag>().Fruit.SetActive(false);
        m_CutFruitNumber++;
        GetComponent<CamManager>().ToCutFruitCam(null);
        UiController.ShowCutFruitBtnEffect(m_CutFruitNumber);
        if (m_CutFruitNumber < 3)
        {
            CutFruitCollider.GetComponent<BoxCollider>().enabled = true;
            PFG.Ins.ui.belt.Show(false);
        }
    }

    public void WaitAMomment()
    {
        StartCoroutine(ToMoulds());
    }

    // The fruit belt lets go of the belt before it shows the moulds.
    IEnumerator ToMoulds()
    {
        GetComponent<UiFruitDrag>().StopDrag();
        Camera.main.MoveCameraTween(PFG.Ins.cameraList.GetComp<Camera>("选择模具"), 1);
        yield return new WaitForSeconds(1);
        var select = Singleton<SelectMouldController>.Instance;
        PFG.Ins.ui.belt.SetDataSource(select.UiPrefabs);
        select.GetComponent<UiMouldDrag>().Init();
        PFG.Ins.ui.belt.Show(true);
        var transitions = GetComponent<TransitionsAnimController>();
        transitions.IsFruitui = false;
        transitions.IsMouldui = true;
        DataCollector.CollectSectionByAge("场景时长-选择模具");
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        m_CutFruitNumber = 0;
    }
}

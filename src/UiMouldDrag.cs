/*
 * Handles dragging moulds from the item belt onto the mould drop area. Init must run first: it
 * takes the belt from PFG, hooks press and release of a belt item to the drag highlight, and hooks
 * drag start and stop to this class. BlendOver removes the same handlers, disables dragging and
 * hides the belt. A drop counts only when a raycast under the mouse hits the collider named
 * mouldCollider and the item's PriceTag allows dragging. ShowMould then places the new mould,
 * counts it and rotates the turntable.
 */
using DG.Tweening;
 using DraveTia;
 using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UiMouldDrag : MonoBehaviour
{
    public GameObject mouldDragEffect;

    SelectMouldController selectMould;


    private Vector3 mouldROrigin;
    private Vector3 mouldLOrigin;

    private int lastInt;
    bool isLeft;
    /// <summary>
    /// isRight turns true after the first accepted drop, which stops ItemDragStart from enabling
    /// MouldREfeect again.
    /// </summary>
    bool isRight;
    /// <summary>
    /// 道具栏
    /// </summary>
    public PFConveyorBelt ui { get; set; }

    public void Init()
    {
        ui = PFG.Ins.ui.belt;
        selectMould = Singleton<SelectMouldController>.Instance;
        // Each Init call adds another copy of these handlers; BlendOver removes one copy of each.
        PFG.Ins.ui.belt.OriginBelt.OnMouldDownAction+=ShowEffect;
        PFG.Ins.ui.belt.OriginBelt.OnMouldUpAction += HideEffect;
        ui.OnDragStart += ItemDragStart;
        ui.OnDragStop += ItemDragValidate;
        
    }

    public void BlendOver()
    {
        PFG.Ins.ui.belt.OriginBelt.OnMouldDownAction-=ShowEffect;
        PFG.Ins.ui.belt.OriginBelt.OnMouldUpAction -= HideEffect;
        ui.CanDrag = false;
        ui.OnDragStart -= ItemDragStart;
        ui.OnDragStop -= ItemDragValidate;
        ui.Hide();
    }

    void ShowEffect(object sender, ConveyorBeltEventArgs e)
    {
        mouldDragEffect.SetActive(true);

    }

    void HideEffect(object sender, ConveyorBeltEventArgs e)
    {
        mouldDragEffect.SetActive(false);
    }

    private void ItemDragStart(object sender, ConveyorBeltEventArgs e)
    {
        SoundMaster.Ins.PlayObjectSound("012");

        if (!isRight)
        {
            Singleton<CutFruitController>.Instance.MouldREfeect.SetActive(true);
        }
        if (!isLeft)
        {
            Singleton<CutFruitController>.Instance.MouldLEfeect.SetActive(true);
        }
    }
    private void ItemDragValidate(object sender, ConveyorBeltDragValidationArgs e)
    {
        mouldDragEffect.SetActive(false);
        // While the turntable is turning, every drop is rejected: the item is shown back on the
        // belt and both effects are cleared.
        if (selectMould.IsMouldTurntabling)
        {
            e.CurrentItem.Show();
            Singleton<CutFruitController>.Instance.MouldLEfeect.SetActive(false);
            Singleton<CutFruitController>.Instance.MouldREfeect.SetActive(false);
            return;
        }
        PriceTag priceTag = e.CurrentItem.GetComponentInChildren<PriceTag>();
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        // RaycastAll returns every collider along the ray, so the drop area still counts when
        // other objects sit in front of it.
        RaycastHit[] hits = Physics.RaycastAll(ray);
        foreach (RaycastHit raycastHit in hits)
        {
            if (raycastHit.collider.name == "mouldCollider")
            {
                
                if (priceTag.buyProp.IsCanDrag)
                {
                    DraveTia.SoundMaster.Ins.PlayObjectSound("032");

                    string[] schoolSectionIDStr = {
                        "xggc049",
                        "xggc050",
                        "xggc051",
                        "xggc052",
                        "xggc053",
                        "xggc054",
                    };

                    // The id array and a label built from the name of the item's first child are
                    // passed together to CollectByAge.
                    DataCollector.CollectByAge(schoolSectionIDStr, e.CurrentItem.transform.GetChild(0).name + "选择-道具使用明细");
                    Debug.Log(e.CurrentItem.transform.GetChild(0).name + "选择-道具使用明细");
                    isRight = true;
                    // The item id becomes the selected mould id before SetInstantiate runs;
                    // ShowMould then works on curMouldGo.
                    selectMould.IMouldController.selectMouldID = e.CurrentItem.itemId;
                    selectMould.IMouldController.SetInstantiate();
                    ShowMould();
                    e.IsValid = true;
                }
            }
        }

        // Reached on every path except the turntable early return, whether or not the drop was
        // accepted, along with clearing both effects.
        e.CurrentItem.Show();
        Singleton<CutFruitController>.Instance.MouldLEfeect.SetActive(false);
        Singleton<CutFruitController>.Instance.MouldREfeect.SetActive(false);
    }

    /// <summary>
    /// 指定模具移动到指定位置
    /// </summary>
    void ShowMould()
    {
        // Every selected mould is placed with the position, scale and rotation of mouldPos[0].
        selectMould.IMouldController.curMouldGo.transform.position = Singleton<PosMgr>.Instance.mouldPos[0].position;
        selectMould.IMouldController.curMouldGo.transform.localScale = Singleton<PosMgr>.Instance.mouldPos[0].localScale;
        selectMould.IMouldController.curMouldGo.transform.eulerAngles = Singleton<PosMgr>.Instance.mouldPos[0].eulerAngles;
        SelectMouldController.m_SelectMouldNumber += 1;

        // The confirm button appears only when the count lands exactly on 3. For example, after
        // two earlier drops the third moves it from 2 to 3 and shows the button, while a fourth
        // makes 4 and does not.
        if (SelectMouldController.m_SelectMouldNumber==3)
        {
            Singleton<CutFruitController>.Instance.UiController.ShowMouldBtnEffect();
        }
        // TrRotate runs as a coroutine on this component, so it stops if this object is disabled
        // or destroyed.
        StartCoroutine(selectMould.MouldUpDownMachine.GetComponent<MouldTurntable>().TrRotate());
    }

   
}

/*
 * Handles dragging sticks from the item belt onto a mould. Init takes the belt from PFG and hooks
 * drag start plus two drag-stop handlers; BlendOver removes the same three and hides the belt.
 * Starting a drag stores the item id as StickIndex and enlarges the mould to 1.5, and stopping
 * shrinks it back to 1. A drop is accepted when the raycast hits the stick drop collider and the
 * PriceTag allows dragging, which then calls ShowStick.
 */
using DG.Tweening;
using DraveTia;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 选棍子
/// </summary>
public class UiStickDrag : MonoBehaviour
{
    private SelectMouldController selectMould;
    private TransitionsAnimController transitionsAnim;



    /// <summary>
    /// 道具栏
    /// </summary>
    public PFConveyorBelt ui { get; private set; }

    public void Init()
    {
        ui = PFG.Ins.ui.belt;
        selectMould = Singleton<SelectMouldController>.Instance;
        transitionsAnim = Singleton<CutFruitController>.Instance.GetComponent<TransitionsAnimController>();
        ui.OnDragStart += ItemDragStart;
        ui.OnDragStop += ItemDragStop;
        ui.OnDragStop += ItemDragValidate;
        
    }

    public void BlendOver()
    {
        ui.CanDrag = false;
        ui.OnDragStart -= ItemDragStart;
        ui.OnDragStop -= ItemDragStop;
        ui.OnDragStop -= ItemDragValidate;
        ui.Hide();
    }

    private void ItemDragStart(object sender, ConveyorBeltEventArgs e)
    {   
        SoundMaster.Ins.PlayObjectSound("037");

        // StickIndex is written at drag start, before validation, so a rejected drop still leaves
        // the last dragged item's id there.
        selectMould.IMouldController.StickIndex = e.CurrentItem.itemId;
        selectMould.IMouldController.SetMouldScale(1.5f);
    }

    private void ItemDragStop(object sender, System.EventArgs e)
    { 
        selectMould.IMouldController.SetMouldScale(1f);
    }

    private void ItemDragValidate(object sender, ConveyorBeltDragValidationArgs e)
    {
        PriceTag priceTag = e.CurrentItem.GetComponentInChildren<PriceTag>();
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        RaycastHit[] hits = Physics.RaycastAll(ray);
        foreach (RaycastHit raycastHit in hits)
        {
            // Matched by collider name; because RaycastAll is used, objects in front of the drop
            // collider don't block it.
            if (raycastHit.collider.name == "选棒子" )
            {
                if (priceTag.buyProp.IsCanDrag)
                {
                    SoundMaster.Ins.PlayObjectSound("038");
                    string[] schoolSectionIDStr = {
                        "xggc055",
                        "xggc056",
                        "xggc057",
                        "xggc058",
                        "xggc059",
                        "xggc060",
                         
                    };
                    // The analytics label uses the name of the item's child at index 1.
                    DataCollector.CollectByAge(schoolSectionIDStr, e.CurrentItem.transform.GetChild(1).name + "-道具使用明细");

                    Debug.Log(e.CurrentItem.transform.GetChild(0).name + "-道具使用明细");
                    selectMould.IMouldController.ShowStick();                  
                    e.IsValid = true;

                }
            }
        }

        // Show is called on the dragged item whether or not the drop was accepted.
        e.CurrentItem.Show();
    }
}

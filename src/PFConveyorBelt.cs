/*
 * Wraps a ConveyorBelt3D whose items may carry price tags. It forwards show, hide, data and
 * removal calls, and turns the belt's drag and mouse events into its own OnDragStart, OnDragStop
 * and OnSelect events. A drag hides the belt item and creates an enlarged clone that follows the
 * mouse through the belt's UI camera. On release, OnDragStop listeners set IsValid, and only a
 * valid drop may buy the item's product before OnSelect is raised. currentItem and draggingObj are
 * shared between drag start and drag stop. While the belt is shown, draggable and idle, Update
 * shakes one of the first three items as a reminder.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class PFConveyorBelt : MonoBehaviour
{
    /// <summary>
    /// These events are public delegate fields that callers may assign or combine; each one is
    /// null-checked before it is raised.
    /// </summary>
    public EventHandler<ConveyorBeltEventArgs> OnDragStart;
    public EventHandler<ConveyorBeltEventArgs> OnSelect;
    public EventHandler<ConveyorBeltDragValidationArgs> OnDragStop;
    public ConveyorBelt3D OriginBelt
    {
        get { return this.belt; }
    }
    public bool CanDrag
    {
        get { return this.belt.CanDrag; }
        set { this.belt.CanDrag = value; }
    }

    public bool IsShown
    {
        get { return this.belt.IsShown; }
    }

    public bool DragStart
    {
        get { return this.belt.DragStart; }
    }
    [SerializeField]
    private ConveyorBelt3D belt;
    private ConveyorBeltItem currentItem = null;
    private GameObject draggingObj = null;
    public void SetDataSource(IList<GameObject> prefabs)
    {
        this.belt.SetDataSource(prefabs, this.RandomSorter);
    }

    /// <summary>
    /// Kills any pending delayed hide, so a quick Hide followed by Show does not hide the money
    /// panel two seconds later.
    /// </summary>
    public void Show(bool scroll = true)
    {
        PFG.Ins.ui.money.Show();
        DraveTia.SoundMaster.Ins.PlayObjectSound("018");
        this.belt.Show(scroll);
        if (this.hideTween != null && this.hideTween.IsPlaying())
        {
            this.hideTween.Kill();
        }
    }

    /// <summary>
    /// reminderTimer is the idle threshold in seconds. reminderTime counts up and is reset to -2,
    /// which adds two seconds after a click or a shake; with reminderTimer at 5, the next shake
    /// comes about 7 seconds later.
    /// </summary>
    public float reminderTimer;
    private float reminderTime;
    public void Hide()
    {
        this.belt.Hide();
        if (this.hideTween != null && this.hideTween.IsPlaying())
        {
            this.hideTween.Kill();
        }
        // The money panel hides two seconds after the belt does; any earlier pending hide is
        // killed first, so only one is ever queued.
        this.hideTween = DOVirtual.DelayedCall(2, () =>
        {
            PFG.Ins.ui.money.Hide();
        });
    }

    private DG.Tweening.Tween currentScaleTween;
    private DG.Tweening.Tween hideTween;

    public void RemoveItem(GameObject item)
    {
        this.belt.RemoveItem(item);
    }

    void Start()
    {
        this.belt.OnDragStart += this.ItemDragStart;
        this.belt.OnDragStop += this.ItemDragStop;
        this.belt.OnMouseDown += this.ItemMouseDown;
        this.belt.OnMouseUp += this.ItemMouseUp;
        this.belt.OnMoveNext += this.OnMoveNext;
    }

    void OnMoveNext(object sender, EventArgs e)
    {
        DraveTia.SoundMaster.Ins.PlayObjectSound("019");
    }

    void Update()
    {
        // The clone follows the mouse every frame of the drag, whether or not the belt is shown.
        if (this.draggingObj != null)
        {
            this.UpdateDraggingObjPosition();
        }

        if (IsShown && CanDrag)
        {
            // During a drag the reminder neither counts nor shakes.
            if (DragStart)
                return;
            else if (Input.GetMouseButtonDown(0))
                reminderTime = -2;
            if (reminderTime >= reminderTimer)
            {
                reminderTime = -2;
                // Picks a start index from 0 to 2 and, if that item is locked, tries the next two
                // with wrap-around; for example, a start of 2 tries 0 and then 1. If none of the
                // three can be dragged, nothing shakes, but the timer has already been reset.
                var randIndex = UnityEngine.Random.Range(0, 3);
                bool found = false;
                if (!IsItemShakable(belt[randIndex]))
                {
                    for (int i = 0; i < 2; i++)
                    {
                        randIndex = (randIndex + 1) % 3;
                        if (IsItemShakable(belt[randIndex]))
                        {
                            found = true;
                            break;
                        }
                    }
                }
                else
                    found = true;
                if (found)
                {
                    var item = belt[randIndex];
                    // Grows the item to 1.2, wobbles it ±10 degrees about z, settles it back to
                    // zero rotation and shrinks it to scale 1, taking 0.95 seconds in total.
                    var seq = DOTween.Sequence();
                    seq.Append(item.transform.DOScale(1.2f, 0.3f).SetEase(Ease.OutSine));
                    seq.Append(item.transform.DORotate(Vector3.forward * -10, 0.1f).SetEase(Ease.Linear));
                    seq.Append(item.transform.DORotate(Vector3.forward * 10, 0.1f).SetEase(Ease.Linear));
                    seq.Append(item.transform.DORotate(Vector3.forward * -10, 0.1f).SetEase(Ease.Linear));
                    seq.Append(item.transform.DORotate(Vector3.forward * 10, 0.1f).SetEase(Ease.Linear));
                    seq.Append(item.transform.DORotate(Vector3.zero, 0.05f));
                    seq.Append(item.transform.DOScale(1, 0.2f).SetEase(Ease.OutSine));
                }
            }
            else
                reminderTime += Time.deltaTime;
        }
    }

    private void ItemDragStart(object sender, ConveyorBeltEventArgs e)
    {
        // Only items with no price tag, or whose buy data allows dragging, get a clone;
        // OnDragStart is raised in either case.
        currentItem = e.CurrentItem;

        PriceTag priceTag = currentItem.GetComponentInChildren<PriceTag>();
        var buyProp = priceTag != null ? priceTag.buyProp : null;
        if (buyProp == null || buyProp.IsCanDrag)
        {
            this.draggingObj = Instantiate(currentItem.gameObject);
            PriceTag priceTag1 = this.draggingObj.GetComponentInChildren<PriceTag>();
            if(priceTag != null)
            {
                Destroy(priceTag1);
            }
            // The original item is hidden and its mouse-down enlargement is reset, so it reappears
            // at normal size.
            currentItem.gameObject.SetActive(false);
            currentItem.transform.localScale = Vector3.one;
            // Moves the clone one unit along z; UpdateDraggingObjPosition keeps that z from then
            // on.
            this.draggingObj.transform.position += Vector3.forward;
            this.draggingObj.transform.localScale = Vector3.one * 1.35f;
            this.UpdateDraggingObjPosition();
        }
        if (OnDragStart != null)
            this.OnDragStart(this, new ConveyorBeltEventArgs(e.CurrentItem));
    }

    private void ItemDragStop(object sender, EventArgs e)
    {
        // IsValid starts false, so with no listener setting it, a drop selects nothing.
        ConveyorBeltDragValidationArgs ea = new ConveyorBeltDragValidationArgs(currentItem);

        // Kills a mouse-down scale tween that is still running, so it cannot grow the item again
        // after the reset.
        if (currentScaleTween != null)
        {
            currentScaleTween.Kill();
        }
        currentItem.transform.localScale = Vector3.one;

        if (OnDragStop != null)
            OnDragStop(this, ea);

        if (ea.IsValid)
        {
            PriceTag priceTag = currentItem.GetComponentInChildren<PriceTag>();
            var buyProp = priceTag != null ? priceTag.buyProp : null;
            // A tagged item whose product is not owned and whose name differs from the literal
            // below is purchased first, and OnSelect fires only if Purchase returns true. Owned
            // products, products with that name and untagged items are selected directly.
            if (buyProp != null)
            {
                if (buyProp.Name != "免费" && !PFG.Ins.store.HasProduct(buyProp.Name))
                {
                    if (PFG.Ins.store.Purchase(buyProp.Name) && OnSelect != null)
                    {
                        OnSelect(this, new ConveyorBeltEventArgs(currentItem));
                    }
                }
                else if (OnSelect != null)
                {
                    OnSelect(this, new ConveyorBeltEventArgs(currentItem));
                }
            }
            else if (OnSelect != null)
            {
                OnSelect(this, new ConveyorBeltEventArgs(currentItem));
            }
        }
        // The clone is destroyed and currentItem is cleared whether or not the drop was valid.
        Destroy(draggingObj);
        currentItem = null;
    }

    private void ItemMouseDown(object sender, ConveyorBeltEventArgs e)
    {
        ConveyorBeltItem item = e.CurrentItem;
        // Draggable items grow to 1.35 while held; for locked items the lock is shaken instead.
        if (IsItemShakable(item.gameObject))
        {
            this.currentScaleTween = item.transform.DOScale(1.35f, 0.25f);
        }
        else
        {
            PriceTag priceTag = item.GetComponentInChildren<PriceTag>();
            var buyProp = priceTag != null ? priceTag.buyProp : null;
            if (buyProp != null)
            {
                buyProp.ShakeLock();
            }
        }
    }

    private void ItemMouseUp(object sender, ConveyorBeltEventArgs e)
    {
        if (this.currentScaleTween != null)
            this.currentScaleTween.Kill();
        // Always tweens back to scale 1, replacing any scale tween that is running.
        this.currentScaleTween = e.CurrentItem.transform.DOScale(1, 0.25f);
    }

    private void UpdateDraggingObjPosition()
    {
        // Converts the mouse position with the belt's UI camera but keeps the clone's own z, so
        // the clone stays on its depth plane.
        Vector3 worldMousePos = this.belt.uiCamera.ScreenToWorldPoint(Input.mousePosition);
        worldMousePos.z = this.draggingObj.transform.position.z;
        this.draggingObj.transform.position = worldMousePos;
    }

    private bool IsItemShakable(GameObject go)
    {
        PriceTag priceTag = go.GetComponentInChildren<PriceTag>();
        var buyProp = priceTag != null ? priceTag.buyProp : null;
        // True when there is no price tag, the tag has no buy data, or the buy data allows
        // dragging.
        if (buyProp != null && buyProp.IsCanDrag || buyProp == null)
            return true;
        return false;
    }

    private void RandomSorter(IList<GameObject> list)
    {
    }
}

/// <summary>
/// OnDragStop handlers set IsValid to accept a drop; it starts false.
/// </summary>
public class ConveyorBeltDragValidationArgs : ConveyorBeltEventArgs
{

    public ConveyorBeltDragValidationArgs(ConveyorBeltItem item)
        : base(item)
    {
        this.IsValid = false;
    }

    public bool IsValid { get; set; }
}

/// <summary>
/// Orders price tags so that null tags and tags without buy data come first (-1000), affordable
/// products next (-1) and unaffordable ones last (1). For example, a null x against an affordable y
/// gives -1000 &lt; -1, so the result is -1. Tags in the same group compare as 0.
/// </summary>
public class BeltSorter : IComparer<PriceTag>
{
    public int Compare(PriceTag x, PriceTag y)
    {
        int xPriority = -1000;
        int yPriority = -1000;
        if (x != null && x.buyProp != null)
        {
            xPriority = PFG.Ins.store.IsAffordable(x.buyProp.Name) ? -1 : 1;
        }
        if (y != null && y.buyProp != null)
        {
            yPriority = PFG.Ins.store.IsAffordable(y.buyProp.Name) ? -1 : 1;
        }
        if (xPriority < yPriority)
            return -1;
        else if (yPriority < xPriority)
            return 1;
        return 0;
    }
}

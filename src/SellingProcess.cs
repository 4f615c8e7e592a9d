/*
 * Lets the player drag one popsicle mould with the mouse and drop it into the target container. A
 * press picks a mould by raycast and holding moves it. Releasing over the target replaces the
 * mould with an eating prefab that carries its data; releasing anywhere else returns the mould to
 * where it was picked up. Pickup and drop are reported through the two events, and the result is
 * exposed as SelectedPop, which OnDisable clears.
 */
using System;
using UnityEngine;
using DraveTia;

public class SellingProcess : MonoBehaviour
{
    /// <summary>
    /// 雪糕模具拿起的事件
    /// </summary>
    public EventHandler OnPopPickup;
    /// <summary>
    /// 雪糕模具放下的事件
    /// </summary>
    public EventHandler OnPopPutBack;

    /// <summary>
    /// 4种雪糕
    /// </summary>
    public GameObject[] popsicles;
    /// <summary>
    /// 最后放进去的容器
    /// </summary>
    public Collider targetCollider;
    /// <summary>
    /// 吃雪糕的预制
    /// </summary>
    public GameObject popForEatPf;

    /// <summary>
    /// The mould being dragged, or null when none, in which case move and release do nothing.
    /// </summary>
    private GameObject currentPop;
    /// <summary>
    /// World z set one unit beyond the mould's start, which UpdatePopPosition uses to fix the drag
    /// depth.
    /// </summary>
    private float popZ;
    private Vector3 popOrigin;

    /// <summary>
    /// 选中的雪糕
    /// </summary>
    public GameObject SelectedPop { get; private set; }

    /// <summary>
    /// 准备雪糕
    /// </summary>
    public void PreparePop()
    {
        foreach (var item in popsicles)
        {
            var c = item.GetComponent<PopCoverStage2>();
            c.SetPickable(true);
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetMouseButton(0))
        {
            if (Input.GetMouseButtonDown(0))
            {
                var ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                RaycastHit hit;
                if (Physics.Raycast(ray, out hit))
                {
                    // Only hits on the collider of a listed mould object count, so hits on its
                    // children or anything else are ignored.
                    if (Array.IndexOf(popsicles, hit.collider.gameObject) >= 0)
                    {
                        currentPop = hit.collider.gameObject;
                        popOrigin = currentPop.transform.position;
                        popZ = currentPop.transform.position.z + 1;
                        currentPop.GetComponent<PopCoverStage2>().SetPickable(false);
                        UpdatePopPosition();
                        SoundMaster.Ins.PlayObjectSound("012");
                        // Raised without a null check, so a handler must already be attached.
                        OnPopPickup(this, new EventArgs());
                    }
                }
            }
            else
            {
                if (currentPop != null)
                {
                    UpdatePopPosition();
                }
            }
        }
        else
        {
            if (Input.GetMouseButtonUp(0))
            {
                if (currentPop == null)
                    return;
                var ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                RaycastHit hit;
                if (Physics.Raycast(ray, out hit) && hit.collider == targetCollider)
                {
                    var eatPop = Instantiate(popForEatPf);
                    var popTrans = eatPop.GetComponent<PopsicleTransform>();
                    popTrans.Transform(currentPop);
                    var popData = eatPop.AddComponent<PopsicleData>();
                    var srcPopData = currentPop.GetComponent<PopsicleData>();
                    srcPopData.CopyTo(popData);
                    // Setting SelectedPop ends SellingStage's wait loop. currentPop is not
                    // cleared, but after Destroy the reference compares equal to null in Unity on
                    // later frames.
                    SelectedPop = eatPop;
                    OnPopPutBack(this, new EventArgs());
                    Destroy(currentPop);
                }
                else
                {
                    // Dropped anywhere else: the mould becomes pickable again and goes back to its
                    // start position before put-back is reported.
                    currentPop.GetComponent<PopCoverStage2>().SetPickable(true);
                    currentPop.transform.position = popOrigin;
                    SoundMaster.Ins.PlayObjectSound("046");
                    currentPop = null;
                    OnPopPutBack(this, new EventArgs());
                }
            }
        }
    }

    private void OnDisable()
    {
        SelectedPop = null;
        // SellingStage turns the drop target back on before each buyer.
        targetCollider.enabled = false;
    }

    /// <summary>
    /// 更新雪糕位置
    /// </summary>
    void UpdatePopPosition()
    {
        var screenPos = Input.mousePosition;
        // 屏幕坐标系，离最近的物体了。
        screenPos.z = Camera.main.transform.position.z - popZ;
        var pos = Camera.main.ScreenToWorldPoint(screenPos);
        currentPop.transform.position = pos;
    }
}

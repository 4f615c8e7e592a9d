/*
 * Drives a 3D conveyor belt of items: it builds one child under anchorParent per source prefab and
 * lays them out at anchorStart + i * stepSize. Each advance slides anchorParent, then rotates the
 * item list so the parent can snap back, while a texture offset tween on conveyorRenderer animates
 * the belt surface. Show and Hide slide the whole panel between x = 0 and x = panelWidth. The
 * CanDrag, CanMoveNext, IsShown and DragStart flags gate pointer input and advances while tweens
 * run, and pointer callbacks report the touched item through events.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using DG.Tweening;
using UnityEngine.EventSystems;

public class ConveyorBelt3D : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IDragHandler, IBeginDragHandler, IEndDragHandler
{
    #region 字段
    //传送带移动速度
    public float moveSpeed = 1.0f;
    //默认一次前进3个模具
    public int steps = 3;
    //UI摄像机组件
    public Camera uiCamera;
    //子物体的父物体 为实现传送带效果，通过移动父物体实现滚动
    public Transform anchorParent;
    //第一个子物体的起始坐标
    public Vector3 anchorStart;
    //子物体的间隔距离 一个子物体的宽度
    public Vector3 stepSize;

    /// <summary>
    /// 传送带移动图片的偏移量 图片绕z轴顺时针旋转90度后偏移坐标对应的图片上的坐标
    /// </summary>
    public Vector2 uvStepSize;
    /// <summary>
    /// 贴有传送带图片的材质
    /// </summary>
    public Renderer conveyorRenderer;
    /// <summary>
    /// 模具预制体
    /// </summary>
    [SerializeField]
    GameObject[] prefabs;

    /// <summary>
    /// 传送带子物体列表
    /// </summary>
    List<GameObject> items;
    /// <summary>
    /// Prefabs the item list is built from; Awake points it at the serialized prefabs, and
    /// SetDataSource replaces it.
    /// </summary>
    IList<GameObject> dataSource;

    /// <summary>
    /// Rest position of anchorParent, captured in Start; every advance and scroll animates away
    /// from it and returns to it.
    /// </summary>
    Vector3 anchorParentOrigin;


    /// <summary>
    /// 面板宽度
    /// </summary>
    public float panelWidth;

    #endregion
    #region 事件

    /// <summary>
    /// 开始拖动
    /// </summary>
    
public event EventHandler<ConveyorBeltEventArgs> OnDragStart;
    
public event EventHandler<ConveyorBeltEventArgs> OnMouseDown;

    
public event EventHandler<ConveyorBeltEventArgs> OnMouseUp;

  
public event EventHandler<ConveyorBeltEventArgs> OnMouldDownAction;

   
public event EventHandler<ConveyorBeltEventArgs> OnMouldUpAction;

    /// <summary>
    /// 停止拖动
    /// </summary>
    
public event EventHandler OnDragStop;

    /// <summary>
    /// 开始滚动
    /// </summary>
    
public event EventHandler OnMoveNext;

    #endregion
    #region 属性
    /// <summary>
    /// 是否可拖动
    /// </summary>
    public bool CanDrag { get; set; }
    /// <summary>
    /// 是否正在展示
    /// </summary>
    public bool IsShown { get; private set; }

    /// <summary>
    /// 是否可以前进
    /// </summary>
    public bool CanMoveNext { get; private set; }

    /// <summary>
    /// 是否正在拖动
    /// </summary>
    public bool DragStart { get; private set; }

    /// <summary>
    /// Indexes by current belt position, not by itemId, so the object at a given index changes
    /// after each MoveNext.
    /// </summary>
    public GameObject this[int i]
    {
        get { return items[i]; }
    }

    #endregion
    #region 设置数据源
    /// <summary>
    /// Swaps the source and rebuilds all items at once; the optional sorter reorders the new list
    /// in place, and positions are applied later by Show or RemoveItem.
    /// </summary>
    public void SetDataSource(IList<GameObject> prefabs, Action<IList<GameObject>> sorter = null)
    {
        dataSource = prefabs;
        InitData(sorter);
    }
    #endregion
    #region 传送带入场动画
    /// <summary>
    /// Positions are laid out before the slide-in, but the state flags are set only when the 0.8 s
    /// tween ends, so input and advances are ignored during it. With scroll true, Scroll takes over
    /// and enables CanMoveNext itself.
    /// </summary>
    public void Show(bool scroll = false)
    {
        UpdateItemPositions();
        transform.DOLocalMoveX(0f, 0.8f).OnComplete(() =>
        {
            IsShown = true;
            CanDrag = true;
            if (scroll)
            {
                Scroll();
            }
            else
            {
                CanMoveNext = true;
            }
        });
    }
    #endregion
    #region 传送带出场
    /// <summary>
    /// Flags are cleared before the tween so input stops at once; an active drag is ended so
    /// OnDragStop listeners still hear about it.
    /// </summary>
    public void Hide()
    {
        CanDrag = false;
        CanMoveNext = false;
        IsShown = false;
        if (DragStart)
        {
            StopDrag();
        }
        transform.DOLocalMoveX(panelWidth, 0.8f);
    }
    #endregion

    #region 移除某个元素
    /// <summary>
    /// 移除元素并刷新位置
    /// </summary>
    /// <param name="item"></param>
    public void RemoveItem(GameObject item)
    {
        // Unknown objects are ignored; the remaining items close the gap because positions are
        // recomputed from list order.
        if (items.Contains(item))
        {
            items.Remove(item);
            Destroy(item);
            UpdateItemPositions();
        }
    }
    #endregion
    #region 移动到下一个模具
    public void MoveNext()
    {
        // CanMoveNext works as a lock: it stays false until the slide finishes, so repeated
        // presses cannot stack tweens.
        if (!CanMoveNext || !IsShown) return;

        // 复位模具位置
        CanMoveNext = false;
        anchorParent.DOLocalMove(anchorParentOrigin - steps * stepSize, 1 / moveSpeed).OnComplete(() =>
        {
            // The slide moved every item steps places forward; moving the first steps items to the
            // end and resetting the parent shows the same picture with a new order. Example with
            // steps 3: A B C D E becomes D E A B C.
            for (int i = 0; i < steps; i++)
            {
                var t = items[0];//这段代码呢是所有模具先往前移动，把最后一个insert到出现区域的时候，再把这段代码放到前面
                items.RemoveAt(0);
                items.Add(t);
            }
            UpdateItemPositions();
            anchorParent.localPosition = anchorParentOrigin;
            CanMoveNext = true;
        });

        // The texture scroll runs in parallel for the same 1 / moveSpeed seconds, interpolating
        // from the current offset to offset + steps * uvStepSize, so the belt surface moves with
        // the items.
        Vector2 offset = conveyorRenderer.material.GetTextureOffset("_MainTex");
        Vector2 targetOffset = offset + this.steps * uvStepSize;

        float tn = 0f;
        if (OnMoveNext != null)
        {
            OnMoveNext(this, new EventArgs());
        }

        DOTween.To(() => tn, val =>
        {
            tn = val;
            conveyorRenderer.material.SetTextureOffset("_MainTex", Vector2.Lerp(offset, targetOffset, val));
        }, 1f, 1f / moveSpeed);
    }
    #endregion
    #region 更新位置 UpdateItemPositions
    /// <summary>
    /// 更新位置
    /// </summary>
    public void UpdateItemPositions()
    {
        for (int i = 0; i < items.Count; i++)
        {
            // Example: with anchorStart (0,0,0) and stepSize (2,0,0), the item at index 3 sits at
            // (6,0,0).
            items[i].transform.localPosition = anchorStart + stepSize * i;
        }
    }
    #endregion
    #region 模具重新滚动展现
    /// <summary>
    /// Runs the parent forward by all but three item widths, then back to rest, locking drag and
    /// advances until both tweens end. Example with 7 items at moveSpeed 1: out by 4 steps in 1.1
    /// s, back in 0.8 s.
    /// </summary>
    void Scroll()
    {
        CanDrag = false;
        CanMoveNext = false;
        anchorParent.DOLocalMove(anchorParentOrigin - (items.Count - 3) * stepSize, ((items.Count - 3) * 0.15f + 0.5f) / moveSpeed).OnComplete(() =>
        {
            anchorParent.DOLocalMove(anchorParentOrigin, ((items.Count - 3) * 0.1f + 0.4f) / moveSpeed).OnComplete(() =>
            {
                CanMoveNext = true;
                CanDrag = true;
            });
        });
    }
    #endregion

    #region Unity回调函数
    void Awake()
    {
        // Defaults the source to the serialized prefabs so Start can build the belt without
        // SetDataSource.
        dataSource = prefabs;
    }

    void Start()
    {
        //记住子物体父物体的初始位置坐标
        anchorParentOrigin = anchorParent.localPosition;
        //传送带一开始 x坐标在屏幕右侧
        transform.localPosition = new Vector3(panelWidth, 0f, 0f);
        // Runs after anchorParentOrigin is stored and the panel is parked off screen at x =
        // panelWidth, where Show slides in from.
        InitData(null);
    }
    #endregion
    #region 初始化子物体列表

    void InitData(Action<IList<GameObject>> sorter)
    {
        items = new List<GameObject>();

        // Children are destroyed from the last index down; Unity's Destroy takes effect at the end
        // of the frame, so the new items sit alongside them until then.
        int idx = anchorParent.childCount;
        while (idx-- > 0)
        {
            Destroy(anchorParent.GetChild(idx).gameObject);
        }

        int total = dataSource.Count();
        for (int i = 0; i < total; i++)
        {
            GameObject obj = Instantiate(dataSource[i]);
            ConveyorBeltItem item = obj.AddComponent<ConveyorBeltItem>();
            // itemId keeps the index in the data source, so it still names the prefab after
            // sorting or rotation.
            item.itemId = i;
            // Passing false keeps the prefab's local transform relative to anchorParent.
            obj.transform.SetParent(anchorParent, false);
            items.Add(obj);
        }

        // The sorter works on the item list in place; layout is left to UpdateItemPositions.
        if (sorter != null) sorter(items);
    }
    #endregion
    #region 停止拖拽
    void StopDrag()
    {
        DragStart = false;
        if (OnDragStop != null)
        {
            OnDragStop(this, new EventArgs());
        }
    }
    #endregion

    #region EventSystems回调函数
    /// <summary>
    /// 拖拽结束
    /// </summary>
    /// <param name="eventData"></param>
    public void OnEndDrag(PointerEventData eventData)
    {
        // Ends only a drag that OnBeginDrag actually started.
        if (!CanDrag || !IsShown || !DragStart) return;
        StopDrag();
    }
    /// <summary>
    /// 开始拖拽
    /// </summary>
    /// <param name="eventData"></param>
    public void OnBeginDrag(PointerEventData eventData)
    {
        if (!CanDrag || !IsShown || DragStart) return;

        // The item is found from the object first pressed, walking up its parents to a
        // ConveyorBeltItem; presses outside items start no drag.
        ConveyorBeltItem item = eventData.rawPointerPress.GetComponentInParent<ConveyorBeltItem>();
        
        if (item == null) return;
        //初始化拖拽物体的缩放值
        item.transform.localScale = Vector3.one;
        //初始化拖拽物体的旋转值
        item.transform.rotation = Quaternion.identity;
        // While DragStart is true, OnPointerDown and further begin-drags are ignored until
        // StopDrag runs.
        DragStart = true;
        if (OnDragStart != null)
        {
            OnDragStart(this, new ConveyorBeltEventArgs(item));
        }
    }

    /// <summary>
    /// 拖拽中
    /// </summary>
    /// <param name="eventData"></param>
    public void OnDrag(PointerEventData eventData)
    {
        
    }

    /// <summary>
    /// 按下
    /// </summary>
    /// <param name="eventData"></param>
    public void OnPointerDown(PointerEventData eventData)
    {
        if (!CanDrag || !IsShown || DragStart) return;

        ConveyorBeltItem item = eventData.pointerCurrentRaycast.gameObject.GetComponentInParent<ConveyorBeltItem>();
        
        if (item != null && OnMouseDown != null)
        {
            OnMouseDown(this, new ConveyorBeltEventArgs(item));
        }
        
        // Unlike OnMouseDown, this event fires even when no item was hit, with a null item in its
        // args.
        if (OnMouldDownAction != null)
        {
            OnMouldDownAction(this, new ConveyorBeltEventArgs(item));
        }
    }

    /// <summary>
    /// 抬起
    /// </summary>
    /// <param name="eventData"></param>
    public void OnPointerUp(PointerEventData eventData)
    {
        // Unlike press and drag, release is not gated by CanDrag or IsShown; it only needs a
        // raycast hit.
        if (eventData.pointerCurrentRaycast.gameObject == null) return;
        ConveyorBeltItem item = eventData.pointerCurrentRaycast.gameObject.GetComponentInParent<ConveyorBeltItem>();

        if (item != null && OnMouseUp != null)
        {
            OnMouseUp(this, new ConveyorBeltEventArgs(item));
        }

        if (OnMouldUpAction != null)
        {
            OnMouldUpAction(this, new ConveyorBeltEventArgs(item));
        }
    }

    #endregion
}

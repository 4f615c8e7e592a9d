using DG.Tweening;
using DraveTia;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// A syringe the player drags. Before the moulds it is dropped on a juice bowl of the tray and
/// sucks it; with the moulds it is dragged into the operation mould and pours while held there.
/// </summary>
public class SyringesInput : MonoBehaviour, IPointerDownHandler, IDragHandler, IPointerUpHandler
{

    public Color color;
    // Juice poured a second, in blend-shape weight: a full syringe holds 99.
    public float pourSpeed = 45;

    Transform origin;
    bool held;
    bool pouring;
    int bowl = -1;
    float depth;
    Vector3 offset;

    static SyringesManager Manager
    {
        get { return Singleton<SyringesManager>.Instance; }
    }

    public void SetOriginPos(Transform t)
    {
        origin = t;
    }

    public void CurrentSyringesReturnOriginPos()
    {
        transform.DOMove(origin.position, 0.3f).SetEase(Ease.Linear);
    }

    /// <summary>
    /// Not while one is lifting away or draining, nor once this one has sucked; with the moulds,
    /// not when empty.
    /// </summary>
    public void OnPointerDown(PointerEventData eventData)
    {
        var manager = Manager;
        if (manager.curSyrinesIsHide || manager.GetStartLoser()) return;
        if (!SyringesManager.m_IsChooseMould && manager.isSuck) return;
        manager.syringesID = manager.cutSyringesList.IndexOf(transform);
        if (SyringesManager.m_IsChooseMould && manager.IsSyrinesEmpty()) return;
        held = true;
        Singleton<SelectMouldController>.Instance.IsGuideTimer = false;
        transform.DOKill();
        depth = Camera.main.WorldToScreenPoint(transform.position).z;
        offset = transform.position - PointerAt(eventData.position);
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (held && !pouring)
        {
            transform.position = PointerAt(eventData.position) + offset;
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (!held) return;
        held = false;
        if (pouring)
        {
            StopPour();
            return;
        }
        int k = SyringesManager.m_IsChooseMould ? -1 : BowlAt(eventData.position);
        if (k < 0)
        {
            CurrentSyringesReturnOriginPos();
            return;
        }
        var manager = Manager;
        manager.isSuck = true;
        bowl = k;
        color = manager.JuiceColor[k];
        manager.ColorIndex = k;
        transform.DOMove(Tray.Bowls[k].transform.position + Vector3.up * 0.2f, 0.2f).SetEase(Ease.Linear);
        manager.SuckJuice(color, k);
    }

    /// <summary>
    /// The tip has reached the mould: the syringe stays there and pours into the mould's layer of
    /// its juice while the finger holds it.
    /// </summary>
    public void SyringesEnter()
    {
        if (!held || pouring) return;
        pouring = true;
        var manager = Manager;
        var select = Singleton<SelectMouldController>.Instance;
        GetComponent<Animator>().SetBool("isMould", true);
        manager.SetBoxCollider(manager.syringesID);
        select.IsSyringesPlaying = true;
        manager.SetIndex(manager.syringesID);
        manager.SetEffectColor();
        manager.StartShowSyringesEffect();
        SoundMaster.Ins.PlayObjectSound("033_1");
        SoundMaster.Ins.PlayObjectSound("033_2");
        select.IMouldController.SetOperatorLayer(color);
        select.IMouldController.operationMouldGo.GetComponent<Mould>().SetIceGreamPauseTimer(true);
    }

    // Below 10 the manager drains the rest on its own.
    void Update()
    {
        if (pouring && !Manager.GetStartLoser())
        {
            Manager.CalculateBlendShapeWeight(Manager.syringesID, -pourSpeed * Time.deltaTime);
        }
    }

    /// <summary>
    /// The syringe has emptied: the stream stops and the mould shows its end splash.
    /// </summary>
    public void SetEffectShow()
    {
        pouring = false;
        held = false;
        Manager.HideSyringesEffect();
        var moulds = Singleton<SelectMouldController>.Instance.IMouldController;
        var mould = moulds.operationMouldGo.GetComponent<Mould>();
        mould.SetIceGreamPauseTimer(false);
        Transform layer = mould.IceGream[Mathf.Min(moulds.operatorIceGreamIndex, mould.IceGream.Length - 1)].transform;
        layer.GetChild(layer.childCount - 1).gameObject.SetActive(true);
    }

    void StopPour()
    {
        pouring = false;
        var manager = Manager;
        Singleton<SelectMouldController>.Instance.IMouldController.operationMouldGo.GetComponent<Mould>().SetIceGreamPauseTimer(false);
        manager.HideSyringesEffect();
        manager.SetSyringesBlendShapeWeight(manager.GetBlendShapeWeight());
    }

    // The tray bowl under the pointer that no syringe has sucked yet, else -1.
    int BowlAt(Vector2 screen)
    {
        foreach (var hit in Physics.RaycastAll(Camera.main.ScreenPointToRay(screen)))
        {
            int k = System.Array.IndexOf(Tray.Bowls, hit.collider.GetComponentInParent<SourceBowl>());
            if (k < 0) continue;
            foreach (var syringe in Manager.cutSyringesList)
            {
                if (syringe.GetComponent<SyringesInput>().bowl == k) return -1;
            }
            return k;
        }
        return -1;
    }

    static TrayManager Tray
    {
        get { return Singleton<CutFruitController>.Instance.GetComponent<TransitionsAnimController>().TrayGo.GetComponent<TrayManager>(); }
    }

    Vector3 PointerAt(Vector2 screen)
    {
        return Camera.main.ScreenToWorldPoint(new Vector3(screen.x, screen.y, depth));
    }
}

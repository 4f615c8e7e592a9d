using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// The moulds: made when chosen, filled in turn at the front of the turntable, given their sticks
/// on the conveyor and carried off to Freezing.
/// </summary>
public class MouldController : MonoBehaviour
{

    public GameObject juiceEffect;
    public GameObject juiceEndEffect;
    // By belt item id.
    public GameObject[] mouldPrefabs;
    public GameObject[] stickPrefabs;
    // One child per mould (by MouldIndex), holding that mould's fruit slots.
    public Transform FruitSlots;
    // Where the last mould goes once it has its stick.
    public Transform mouldOperatorCompletePos;
    // From one conveyor place to the next, and the ride to the hand-over.
    public Vector3 conveyorStep;
    public float conveyorRide = 3;

    public int operatorIceGreamIndex;
    public GameObject operationMouldGo;
    public List<GameObject> mouldList = new List<GameObject>();
    public int selectMouldID;
    public GameObject curMouldGo;
    public int StickIndex;

    bool handedOver;

    /// <summary>
    /// The chosen mould stands on the turntable with empty data. A fourth mould takes the place of
    /// the one at the front.
    /// </summary>
    public void SetInstantiate()
    {
        curMouldGo = Instantiate(mouldPrefabs[selectMouldID], Singleton<SelectMouldController>.Instance.MouldUpDownMachine.transform);
        curMouldGo.AddComponent<PopsicleData>();
        int index = mouldList.Count;
        if (index == FruitSlots.childCount)
        {
            index = SelectMouldController.m_SelectMouldNumber % index;
            Destroy(mouldList[index]);
            mouldList[index] = curMouldGo;
        }
        else
        {
            mouldList.Add(curMouldGo);
        }
        curMouldGo.GetComponent<Mould>().MouldIndex = index;
    }

    public void SetMouldScale(float s = 1f)
    {
        operationMouldGo.transform.localScale = Singleton<PosMgr>.Instance.mouldPos[0].localScale * s;
    }

    /// <summary>
    /// A syringe starts to pour: another juice into a mould already begun goes into a new layer.
    /// The mould's data counts its different juices.
    /// </summary>
    public void SetOperatorLayer(Color color)
    {
        var mould = operationMouldGo.GetComponent<Mould>();
        if (operatorIceGreamIndex >= mould.IceGream.Length) return;
        Transform layer = mould.IceGream[operatorIceGreamIndex].transform;
        if (layer.localScale.y > 0 && !LayerColor(layer).Equals(color) && operatorIceGreamIndex < mould.IceGream.Length - 1)
        {
            layer = mould.IceGream[++operatorIceGreamIndex].transform;
            layer.gameObject.SetActive(true);
        }
        layer.GetChild(0).GetComponent<Renderer>().material.color = color;
        layer.GetChild(1).GetComponent<Renderer>().material.color = color;
        var colors = new List<Color>();
        for (int i = 0; i <= operatorIceGreamIndex; i++)
        {
            Color c = LayerColor(mould.IceGream[i].transform);
            if (!colors.Contains(c))
            {
                colors.Add(c);
            }
        }
        operationMouldGo.GetComponent<PopsicleData>().SourceCount = colors.Count;
    }

    static Color LayerColor(Transform layer)
    {
        return layer.GetChild(0).GetComponent<Renderer>().material.color;
    }

    /// <summary>
    /// A mould is done: the next one in the list comes to the front. Once every mould is done, or
    /// no syringe has juice left, the syringes go and the fruit step begins.
    /// </summary>
    public void GetOperatorMould()
    {
        var select = Singleton<SelectMouldController>.Instance;
        if (select.mouldOperatorType != MouldOperatorType.AddJuice) return;
        var syringes = Singleton<SyringesManager>.Instance;
        syringes.SyringesTurntableCount++;
        operatorIceGreamIndex = 0;
        operationMouldGo = mouldList[(mouldList.IndexOf(operationMouldGo) + 1) % mouldList.Count];
        bool juiceLeft = false;
        for (int i = 0; i < syringes.cutSyringesList.Count; i++)
        {
            juiceLeft |= syringes.GetBlendShapeWeight(i, "汁液", 1) > 10;
        }
        if (juiceLeft && syringes.SyringesTurntableCount < mouldList.Count) return;
        StartCoroutine(syringes.HideSyringes());
        foreach (var mould in mouldList)
        {
            mould.GetComponent<Mould>().SetFruitPos(FruitSlots);
        }
        select.mouldOperatorType = MouldOperatorType.AddFruit;
        DataCollector.CollectSectionByAge("场景时长-添加果肉");
    }

    /// <summary>
    /// The dragged stick goes into the operation mould, in place of any stick before it. Once every
    /// mould has one, the stick OK shows too.
    /// </summary>
    public void ShowStick()
    {
        var mould = operationMouldGo.GetComponent<Mould>();
        while (mould.StickParent.childCount > 0)
        {
            Transform old = mould.StickParent.GetChild(0);
            old.SetParent(null);
            Destroy(old.gameObject);
        }
        var stick = Instantiate(stickPrefabs[StickIndex], mould.StickParent);
        stick.transform.position = mould.StickPos.position;
        stick.transform.rotation = mould.StickPos.rotation;
        SelectStickController.m_StickCount++;
        var sticks = Singleton<SelectStickController>.Instance;
        sticks.isInput = true;
        sticks.stickMoveGuide.SetActive(true);
        if (mouldList.TrueForAll(m => m.GetComponent<Mould>().StickParent.childCount > 0))
        {
            Singleton<CutFruitController>.Instance.UiController.ShowStickBtnEffect();
        }
    }

    /// <summary>
    /// The moulds move on one place; the next one stands at the stick.
    /// </summary>
    public void MouldTweenNext()
    {
        foreach (var mould in mouldList)
        {
            mould.transform.DOMove(mould.transform.position + conveyorStep, 0.5f).SetEase(Ease.Linear);
        }
        operationMouldGo = mouldList[mouldList.IndexOf(operationMouldGo) + 1];
    }

    /// <summary>
    /// The moulds ride the conveyor off and PFG moves on to Freezing with them, once: both the last
    /// swipe and the stick OK lead here. instant (Cheat) puts them at the end of the ride at once
    /// and leaves moving on to its caller.
    /// </summary>
    public void MouldTweenEnd(bool instant = false)
    {
        if (handedOver && !instant) return;
        bool riding = handedOver;
        handedOver = true;
        Tween ride = null;
        foreach (var mould in mouldList)
        {
            Transform t = mould.transform;
            t.DOKill();
            if (riding) continue;
            float x = t.position.x + conveyorRide;
            if (instant)
            {
                t.position = new Vector3(x, t.position.y, t.position.z);
            }
            else
            {
                ride = t.DOMoveX(x, 2).SetEase(Ease.Linear);
            }
        }
        if (ride == null) return;
        ride.OnComplete(() =>
        {
            var sticks = Singleton<SelectStickController>.Instance;
            sticks.SetConveyorBeltsMove(false);
            sticks.GetComponent<UiStickDrag>().BlendOver();
            sticks.GetComponent<SelectStickStage>().NextStage();
        });
    }
}

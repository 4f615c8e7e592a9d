/*
 * Drives a set of child syringe objects through filling, pouring and hiding, and tracks each
 * syringe's juice as two blend-shape weights on its "汁液" skinned mesh. Awake captures the children
 * and their start positions. While startSuck is set, Update raises the fill each frame, and while
 * startLose is set it drains shape 0. Filling walks syringesIndex from 0 up to 2 through
 * ShowNextSyrines, after which HideCutSyringesGo and SyringesMoveToComplete park every syringe at
 * its completion position. While pouring, syringesID picks the active syringe, LoserJuiceSyrines
 * counts each drained one, and LateUpdate starts the mould turntable once both
 * SelectMouldController flags are raised.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using DraveTia;
using UnityEngine;

/// <summary>
/// 针筒管理
/// </summary>
public class SyringesManager : Singleton<SyringesManager>
{
    /// <summary>
    /// Picks which SyringesEffect entry SetEffectColor and ShowSyringesEffect use; it is set only
    /// through SetIndex.
    /// </summary>
    public int Index { get; private set; }
    /// <summary>
    /// Index into cutSyringesList of the syringe being poured; most weight reads and writes on the
    /// pouring path use it rather than syringesIndex.
    /// </summary>
    public int syringesID;
    public bool isSuck;
    public GameObject[] SyringesEffect;
    public Transform[] CompleteSyringesPos;
    [HideInInspector] public List<Transform> cutSyringesList;
    /// <summary>
    /// Index of the syringe being filled; ShowNextSyrines advances it, and 2 is the last slot it
    /// handles.
    /// </summary>
    public int syringesIndex { get; set; }
    public bool curSyrinesIsHide;
    public float curIceGreamAllScale;
    public bool isAddIceGream;
    public Color[] JuiceColor { get; set; }
    public int ColorIndex { get; set; }
    public int LoserCompleteCount;
    public bool isUp;
    public static bool m_IsChooseMould;
    /// <summary>
    /// Read by LoserJuiceSyrines: below 3 after three completed syringes selects the failure
    /// branch.
    /// </summary>
    public int SyringesTurntableCount;
    /// <summary>
    /// While true, Update feeds the fill each frame; it is cleared once the fill is capped at 99.
    /// </summary>
    private bool startSuck;
    /// <summary>
    /// Grows by deltaTime*2 while filling and is passed whole each frame, so the per-frame
    /// increment itself grows: after 0.5 s it is 1, and shape 0 rises by 6 that frame.
    /// </summary>
    private float syringesWeight;
    /// <summary>
    /// World positions of the children captured in Awake, indexed like cutSyringesList;
    /// ShowNextSyrines sends a filled syringe back to its entry.
    /// </summary>
    private Vector3[] originPos;
    float weight;
    Color color;
    bool startLose;
    /// <summary>
    /// Count of drained syringes, incremented in LoserJuiceSyrines when the lift tween ends.
    /// </summary>
    int syringesCompleteCount;

    /// <summary>
    /// Child order defines every syringe index, and the list and originPos are filled in the same
    /// order, so index i names the same child in both.
    /// </summary>
    void Awake()
    {
        cutSyringesList = new List<Transform>();
        for (int i = 0; i < transform.childCount; i++)
            cutSyringesList.Add(transform.GetChild(i));
        originPos = new Vector3[transform.childCount];
        for (int i = 0; i < transform.childCount; i++)
        {
            originPos[i] = transform.GetChild(i).position;
        }
    }

    void Update()
    {
        if (startSuck)
        {
            syringesWeight += Time.deltaTime * 2f;
            CalculateBlendShapeWeight(syringesWeight);
        }

        // Shape 0 drops by 90 per second, about 1.5 per frame at 60 fps, so a full 100 drains in
        // roughly 1.1 s. When it goes below zero, the code clamps it, raises the
        // SelectMouldController flag, returns the animator to idle and runs LoserJuiceSyrines
        // once, because startLose is cleared in the same step.
        if (startLose)
        {
            float origin = GetBlendShapeWeight(syringesID, "汁液", 0);
            origin -= Time.deltaTime * 90;
            if (origin < 0)
            {
                Singleton<SelectMouldController>.Instance.IsSyrinesLoserComplete = true;
                startLose = false;
                origin = 0;
                cutSyringesList[syringesID].GetComponent<Animator>().Play("待机");
                cutSyringesList[syringesID].GetComponent<Animator>().SetTrigger("idle");
                cutSyringesList[syringesID].GetComponent<Animator>().SetBool("isMould", false);
                LoserJuiceSyrines();
            }

            // Runs every draining frame, including the last one, so the final write is the clamped
            // 0.
            cutSyringesList[syringesID].Find("汁液").GetComponent<SkinnedMeshRenderer>().SetBlendShapeWeight(0, origin);
        }
    }

    private void LateUpdate()
    {
        // Both flags must be set; clearing them before starting the turntable makes each pair of
        // completions trigger it once.
        if (Singleton<SelectMouldController>.Instance.IsIceGreamComplete &&
            Singleton<SelectMouldController>.Instance.IsSyrinesLoserComplete)
        {
            Debug.LogError("----------------转盘");
            Singleton<SelectMouldController>.Instance.IsIceGreamComplete = false;
            Singleton<SelectMouldController>.Instance.IsSyrinesLoserComplete = false;
            StartCoroutine(Singleton<SelectMouldController>.Instance.MouldUpDownMachine.GetComponent<MouldTurntable>()
                .TrRotate());
            Singleton<SelectMouldController>.Instance.IMouldController.operationMouldGo.transform.GetComponent<Mould>()
                .effect.SetActive(true);
            Singleton<SelectMouldController>.Instance.IMouldController.SetMouldScale();
            Singleton<SelectMouldController>.Instance.IMouldController.GetOperatorMould();
        }
    }

    public bool GetStartLoser()
    {
        return startLose;
    }

    /// <summary>
    /// Toggles the collider and active state of every syringe; only when showing does it pass the
    /// list to PosMgr.
    /// </summary>
    public void ShowSyringes(bool isShow)
    {
        //开启针筒碰撞
        for (int i = 0; i < cutSyringesList.Count; i++)
        {
            cutSyringesList[i].GetComponent<BoxCollider>().enabled = isShow;
            cutSyringesList[i].gameObject.SetActive(isShow);
        }

        if (isShow)
            Singleton<PosMgr>.Instance.SetTargetPos(cutSyringesList);
    }

    /// <summary>
    /// Waits one second, then lifts every syringe to y 1.5 over 0.5 s. DOKill stops running tweens
    /// first, and the copied index lets each callback deactivate its own syringe.
    /// </summary>
    public IEnumerator HideSyringes()
    {
        yield return new WaitForSeconds(1);
        for (int i = 0; i < cutSyringesList.Count; i++)
        {
            int current = i;
            cutSyringesList[i].transform.DOKill();
            cutSyringesList[i].transform.DOMoveY(1.5f, 0.5f).SetEase(Ease.Linear).OnComplete(() =>
            {
                cutSyringesList[current].gameObject.SetActive(false);
            });
        }
    }

    /// <summary>
    /// Points every syringe's return position at the suck show position, then brings syringesIndex
    /// into view; the guide timer starts only when that move ends.
    /// </summary>
    public void OperationSyringes()
    {
        CutFruitController.Instance.GetComponent<TransitionsAnimController>().Miaomiao.HideAndSetPosToStick();
        foreach (var item in cutSyringesList)
        {
            item.GetComponent<SyringesInput>().SetOriginPos(Singleton<PosMgr>.Instance.suckJuiceSyringesShowPos);
        }

        cutSyringesList[syringesIndex].gameObject.SetActive(true);
        cutSyringesList[syringesIndex]
            .DOMove(Singleton<PosMgr>.Instance.suckJuiceSyringesShowPos.position, 0.5f)
            .SetEase(Ease.Linear)
            .OnComplete(() =>
            {
                DataCollector.CollectSectionByAge("场景时长-抽取原汁");
                DataCollector.CollectByAge("xggc019", "进入-吸取原汁");
                Debug.Log("xggc019 进入-吸取原汁");
                SoundMaster.Ins.PlayObjectSound("024");
                Singleton<SelectMouldController>.Instance.IsGuideTimer = true;
            });
    }

    /// <summary>
    /// Stores the colour for the later tint and SetEffectColor, triggers the suck animation, starts
    /// the timed fill and hides the bowl at index.
    /// </summary>
    public void SuckJuice(Color color, int index)
    {
        SoundMaster.Ins.PlayObjectSound("026");
        this.color = color;
        cutSyringesList[syringesIndex].GetComponent<Animator>().SetTrigger("Suck");
        // With isHide true the 100 is not applied; Update does the filling from a zero increment.
        SetSyringesJuice(100, true);
        StartCoroutine(CutFruitController.Instance.GetComponent<TransitionsAnimController>().TrayGo
            .GetComponent<TrayManager>().HideBowl(index));
    }

    /// <summary>
    /// Tints the filling syringe's juice. isHide starts the timed fill, and otherwise weight is
    /// added at once through CalculateBlndShapeWeight.
    /// </summary>
    public void SetSyringesJuice(float weight, bool isHide = false)
    {
        cutSyringesList[syringesIndex].Find("汁液").GetComponent<SkinnedMeshRenderer>().materials[0].color = color;
        if (isHide)
        {
            startSuck = true;
            syringesWeight = 0;
        }
        else
        {
            CalculateBlndShapeWeight(syringesIndex, weight);
        }
    }

    /// <summary>
    /// Same as the other overload, but the colour comes from JuiceColor[index] and is also stored
    /// on the syringe's SyringesInput.
    /// </summary>
    public void SetSyringesJuice(int i, int index, float weight, bool isHide = false)
    {
        cutSyringesList[i].GetComponent<SyringesInput>().color = JuiceColor[index];
        cutSyringesList[i].Find("汁液").GetComponent<SkinnedMeshRenderer>().materials[0].color = JuiceColor[index];
        if (isHide)
        {
            startSuck = true;
            syringesWeight = 0;
        }
        else
        {
            CalculateBlndShapeWeight(i, weight);
        }
    }

    /// <summary>
    /// Adds weight to both shapes of syringe i and clamps each to 0..99; for example, shape 0 at 95
    /// plus 10 becomes 99 and stops the timed fill. Afterwards CurSyrinesTweenHide checks
    /// syringesID, not i.
    /// </summary>
    public void CalculateBlndShapeWeight(int i, float weight, bool isLose = false)
    {
        float origin = GetBlendShapeWeight(i, "汁液", 0);
        float origin2 = GetBlendShapeWeight(i, "汁液", 1);
        float sum = origin + weight;
        if (sum >= 99)
        {
            sum = 99;
            startSuck = false;
        }

        if (sum <= 0)
        {
            sum = 0;
        }

        if (sum <= 0)
        {
            sum = 0;
        }

        float sum2 = origin2 + weight;
        if (sum2 >= 99)
        {
            sum2 = 99;
        }

        if (sum2 <= 0)
        {
            sum2 = 0;
        }

        cutSyringesList[i].Find("汁液").GetComponent<SkinnedMeshRenderer>().SetBlendShapeWeight(0, sum);
        cutSyringesList[i].Find("汁液").GetComponent<SkinnedMeshRenderer>().SetBlendShapeWeight(1, sum2);

        CurSyrinesTweenHide();
    }

    /// <summary>
    /// Adds weight to shape 1 of syringesID with a floor of 0, then starts the drain if the written
    /// value is 10 or less.
    /// </summary>
    public void CalculateBlendShapeWeight(int i, float weight)
    {
        float origin = GetBlendShapeWeight(syringesID, "汁液", 1);
        float sum = origin + weight;

        if (sum < 0)
            sum = 0;
        if (GetBlendShapeWeight(syringesID, "汁液", 1) >= 0)
        {
            cutSyringesList[syringesID].Find("汁液").GetComponent<SkinnedMeshRenderer>().SetBlendShapeWeight(1, sum);
        }

        if (GetBlendShapeWeight(syringesID, "汁液", 1) <= 10)
        {
            startLose = true;
        }
    }

    /// <summary>
    /// Two-stage fill: shape 0 rises by six times the increment up to 100, then shape 1 rises by
    /// the plain increment. Because the check at 100 re-reads after the write, the frame that tops
    /// shape 0 also starts shape 1; for example, an increment of 2 moves shape 0 by 12 per frame.
    /// </summary>
    public void CalculateBlendShapeWeight(float weight)
    {
        float origin = GetBlendShapeWeight(syringesID, "汁液", 0);
        float origin2 = GetBlendShapeWeight(syringesID, "汁液", 1);
        float sum = origin + weight * 6;
        if (sum > 100)
        {
            sum = 100;
        }

        if (GetBlendShapeWeight(syringesID, "汁液", 0) < 100)
        {
            cutSyringesList[syringesID].Find("汁液").GetComponent<SkinnedMeshRenderer>().SetBlendShapeWeight(0, sum);
        }
        if (GetBlendShapeWeight(syringesID, "汁液", 0) >= 100)
        {
            float sum2 = origin2 + weight;
            // Passing 99 stops the fill, and only the "CutFruitStage" stage brings the next
            // syringe. The early return also skips writing 99 to shape 1.
            if (sum2 > 99)
            {
                startSuck = false;
                sum2 = 99;
                if (PFG.Ins.CurrentStage.StageName != "CutFruitStage") return;

                Debug.Log("显示另一个针筒");
                StartCoroutine(Singleton<SyringesManager>.Instance.ShowNextSyrines());
            }

            cutSyringesList[syringesID].Find("汁液").GetComponent<SkinnedMeshRenderer>().SetBlendShapeWeight(1, sum2);
        }
    }

    public void SetSyringesBlendShapeWeight(float sum)
    {
        cutSyringesList[syringesID].Find("汁液").GetComponent<SkinnedMeshRenderer>().SetBlendShapeWeight(1, sum);
        // The threshold of 10 matches ReturnOriginPos, IsSyrinesEmpty and CurSyrinesTweenHide:
        // at 10 or less the syringe counts as empty and drains, above 10 it goes back to its
        // origin.
        if (GetBlendShapeWeight(syringesID, "汁液", 1) <= 10)
        {
            startLose = true;
        }
        else
        {
            ReturnOriginPos();
        }
    }

    /// <summary>
    /// Sends the syringe back only while more than 10 remains in shape 1.
    /// </summary>
    public void ReturnOriginPos()
    {
        Debug.Log("添加完成返回原点:" + syringesID);
        if (GetBlendShapeWeight(syringesID, "汁液", 1) > 10)
            cutSyringesList[syringesID].GetComponent<SyringesInput>().CurrentSyringesReturnOriginPos();
    }


    public void SetEnableCollider(bool isEnable)
    {
        for (int i = 0; i < cutSyringesList.Count; i++)
        {
            cutSyringesList[i].GetComponent<Collider>().enabled = isEnable;
        }
    }

    /// <summary>
    /// When shape 0 of syringesID is 10 or less, lifts it to y 1.5 and deactivates it.
    /// curSyrinesIsHide stays true while the tween runs.
    /// </summary>
    public void CurSyrinesTweenHide()
    {
        if (GetBlendShapeWeight(syringesID, "汁液", 0) <= 10)
        {
            curSyrinesIsHide = true;
            cutSyringesList[syringesID].DOMoveY(1.5f, 0.5f).SetEase(Ease.Linear).OnComplete((() =>
            {
                Singleton<SelectMouldController>.Instance.IsSyringesPlaying = false;
                cutSyringesList[syringesID].gameObject.SetActive(false);
                curSyrinesIsHide = false;
            }));
        }
    }

    public bool IsSyrinesEmpty()
    {
        if (GetBlendShapeWeight(syringesID, "汁液", 1) <= 10)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Swaps each ice-cream layer of the operated mould from child 0 to child 1, stops both pouring
    /// sounds and lifts the syringe. When the lift ends, it re-enables all colliders and counts the
    /// completion.
    /// </summary>
    public void LoserJuiceSyrines()
    {
        Debug.LogError("当前针筒汁液放完");
        cutSyringesList[syringesID].GetComponent<SyringesInput>().SetEffectShow();
        curSyrinesIsHide = true;
        SoundMaster.Ins.StopObjectSound("033_1");
        SoundMaster.Ins.StopObjectSound("033_2");

        foreach (var item in Singleton<SelectMouldController>.Instance.IMouldController.operationMouldGo
            .GetComponent<Mould>().IceGream)
        {
            item.transform.GetChild(0).gameObject.SetActive(false);
            item.transform.GetChild(1).gameObject.SetActive(true);
        }

        cutSyringesList[syringesID].DOMoveY(1.5f, 0.5f).SetEase(Ease.Linear).OnComplete((() =>
        {
            SetEnableCollider(true);

            syringesCompleteCount++;
            Singleton<SelectMouldController>.Instance.IsSyrinesLoserComplete = false;
            Singleton<SelectMouldController>.Instance.IsSyringesPlaying = false;
            cutSyringesList[syringesID].gameObject.SetActive(false);
            curSyrinesIsHide = false;
            Debug.Log(syringesCompleteCount);
            Debug.Log(SyringesTurntableCount);


            // Failure branch: three or more drained syringes with fewer than three turntable turns
            // rotate the turntable, top each mould up to 0.99 and raise every syringe.
            if (syringesCompleteCount >= 3 && SyringesTurntableCount < 3)
            {
                Debug.LogError("失败了");
                StartCoroutine(Singleton<SelectMouldController>.Instance.MouldUpDownMachine
                    .GetComponent<MouldTurntable>().TrRotate());
                Singleton<SelectMouldController>.Instance.IMouldController.GetOperatorMould();

                foreach (var item in Singleton<SelectMouldController>.Instance.IMouldController.mouldList)
                {
                    float total = 0;
                    foreach (var item2 in item.GetComponent<Mould>().IceGream)
                    {
                        total += item2.transform.localScale.y;
                    }

                    // Each mould that totals under 0.99 gets the gap added to its topmost active
                    // layer. For example, layers of 0.3 and 0.4 with layer 2 active give layer 2 a
                    // scale of 0.99 - 0.7 = 0.29.
                    if (total < 0.99f)
                    {
                        if (item.GetComponent<Mould>().IceGream[2].gameObject.activeSelf)
                        {
                            item.GetComponent<Mould>().IceGream[2].transform.localScale =
                                new Vector3(1,
                                    0.99f - (item.GetComponent<Mould>().IceGream[0].transform.localScale.y +
                                             item.GetComponent<Mould>().IceGream[1].transform.localScale.y), 1);
                        }
                        else if (!item.GetComponent<Mould>().IceGream[2].gameObject.activeSelf &&
                                 item.GetComponent<Mould>().IceGream[1].gameObject.activeSelf)
                        {
                            item.GetComponent<Mould>().IceGream[1].transform.localScale =
                                new Vector3(1, 0.99f - item.GetComponent<Mould>().IceGream[0].transform.localScale.y,
                                    1);
                        }
                        else
                        {
                            item.GetComponent<Mould>().IceGream[0].transform.localScale = new Vector3(1, 0.99f, 1);
                        }
                    }
                }

                foreach (var item in cutSyringesList)
                {
                    item.DOMoveY(1.5f, 0.5f).SetEase(Ease.Linear);
                }
            }
        }));
    }

    /// <summary>
    /// At index 2 it ends the fill phase through HideCutSyringesGo. Otherwise, after 0.7 s it
    /// returns the current syringe to originPos, and inside that callback it increments
    /// syringesIndex, so the following lines address the next syringe.
    /// </summary>
    public IEnumerator ShowNextSyrines()
    {
        if (syringesIndex == 2)
        {
            SoundMaster.Ins.PlayObjectSoundTo("01011");
            SoundMaster.Ins.PlayObjectSound("024");
            HideCutSyringesGo();
            yield break;
        }

        yield return new WaitForSeconds(0.7f);
        SoundMaster.Ins.PlayObjectSound("024");
        cutSyringesList[syringesIndex].DOMove(originPos[syringesIndex], 0.5f).SetEase(Ease.Linear).OnComplete(() =>
        {
            cutSyringesList[syringesIndex].gameObject.SetActive(false);
            syringesIndex++;
            cutSyringesList[syringesIndex].gameObject.SetActive(true);
            cutSyringesList[syringesIndex].DOMove(Singleton<PosMgr>.Instance.suckJuiceSyringesShowPos.position, 0.5f)
                .SetEase(Ease.Linear)
                .OnComplete(() =>
                {
                    SoundMaster.Ins.PlayObjectSound("024");
                    Singleton<SelectMouldController>.Instance.IsGuideTimer = true;
                    isSuck = false;
                });
        });
    }

    /// <summary>
    /// Reads blend shape index from the named child of syringe i.
    /// </summary>
    public float GetBlendShapeWeight(int i, string st, int index = 0)
    {
        return cutSyringesList[i].Find(st).GetComponent<SkinnedMeshRenderer>().GetBlendShapeWeight(index);
    }

    /// <summary>
    /// Shortcut for shape 1 of syringesID's "汁液" child.
    /// </summary>
    public float GetBlendShapeWeight()
    {
        return cutSyringesList[syringesID].Find("汁液").GetComponent<SkinnedMeshRenderer>()
            .GetBlendShapeWeight(1);
    }

    /// <summary>
    /// Ends the timing section and lowers syringe 2 to y 0.858, then switches the camera and moves
    /// the whole manager to 0.9. StartCutFruit runs right after the camera change, without waiting
    /// for the second tween, which enables the cut-fruit collider and the final move.
    /// </summary>
    public void HideCutSyringesGo()
    {
        DataCollector.StopSection("场景时长-抽取原汁");
        cutSyringesList[2].DOMoveY(0.858f, 0.5f).SetEase(Ease.Linear).OnComplete((() =>
        {
            CamManager.Instance.ToCutFruitCam(null);
            cutSyringesList[2].gameObject.SetActive(false);
            transform.DOMoveY(0.9f, 0.5f).SetEase(Ease.Linear).OnComplete((() =>
            {
                CutFruitController.Instance.CutFruitCollider.gameObject.SetActive(true);
                SyringesMoveToComplete();
            }));
            CutFruitController.Instance.GetComponent<TransitionsAnimController>().StartCutFruit();
        }));
    }

    /// <summary>
    /// Pairs syringe i with CompleteSyringesPos[i], so the array needs an entry for every child.
    /// ShowSyringes(false) runs immediately, deactivating the syringes as their 0.2 s tweens begin.
    /// </summary>
    public void SyringesMoveToComplete()
    {
        Debug.Log("针筒移动到成型区位置");
        for (int i = 0; i < cutSyringesList.Count; i++)
        {
            cutSyringesList[i].transform.DOMove(CompleteSyringesPos[i].position, 0.2f).SetEase(Ease.Linear);
            cutSyringesList[i].transform.DORotate(CompleteSyringesPos[i].eulerAngles, 0.2f).SetEase(Ease.Linear);
        }

        ShowSyringes(false);
        m_IsChooseMould = true;
    }

    public void SetIndex(int index)
    {
        Index = index;
    }

    /// <summary>
    /// Uses the colour stored by the last SuckJuice.
    /// </summary>
    public void SetEffectColor()
    {
        SyringesEffect[Index].transform.Find("SubEmitter").GetComponent<ParticleSystem>().startColor = color;
    }


    /// <summary>
    /// Hides every effect, then after 0.5 s shows only the one at Index.
    /// </summary>
    public IEnumerator ShowSyringesEffect()
    {
        for (int i = 0; i < SyringesEffect.Length; i++)
        {
            SyringesEffect[i].SetActive(false);
        }

        yield return new WaitForSeconds(0.5f);
        SyringesEffect[Index].SetActive(true);
    }


    /// <summary>
    /// Started by name so that HideSyringesEffect can stop it by the same name.
    /// </summary>
    public void StartShowSyringesEffect()
    {
        StartCoroutine("ShowSyringesEffect");
    }


    public void HideSyringesEffect()
    {
        StopCoroutine("ShowSyringesEffect");
        for (int i = 0; i < SyringesEffect.Length; i++)
        {
            SyringesEffect[i].SetActive(false);
        }
    }

    /// <summary>
    /// Disables every BoxCollider except id's; id's own collider is left as it was.
    /// </summary>
    public void SetBoxCollider(int id)
    {
        for (int i = 0; i < cutSyringesList.Count; i++)
        {
            if (i != id)
            {
                cutSyringesList[i].GetComponent<BoxCollider>().enabled = false;
            }
        }
    }
    /// <summary>
    /// The flag is static and would outlive the instance, so it is reset here.
    /// </summary>
    protected override void OnDestroy()
    {
        base.OnDestroy();
        m_IsChooseMould = false;
    }
}

/*
 * Runs a mixing step for a row of bowls: the player drags two flavor bottles from a conveyor belt
 * onto the machine, holds the machine to mix, and the mixed color is exported into the current
 * bowl before the next one is selected. StartOperation subscribes the belt handlers and BlendOver
 * removes them; flavorIndex counts flavors per bowl and bowlIndex rises once per Export. Pointer
 * events set a held flag and a per-press minimum run, and Update turns them into mixing time,
 * exporting once it reaches the sum of the per-press times. SkipBlend finishes the remaining bowls
 * at once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using DraveTia;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// 电子设备。控制原汁页面。
/// </summary>
public class BlenderMachine : MonoBehaviour, IPointerDownHandler, IPointerUpHandler {
    /// <summary>
    /// Event ids passed together to DataCollector whenever a flavor is added; the chosen bottle
    /// index travels in the message text.
    /// </summary>
    private static readonly string[] FLAVOR_EVENT_ID_LIST = new string[] {
        "xggc037", "xggc038", "xggc039", "xggc040", "xggc041", "xggc042"
    };
    
    /// <summary>
    /// 原汁容器
    /// </summary>
    public SourceContainer srcCon;
    
    /// <summary>
    /// 电子设备液体材质
    /// </summary>
    public BlenderWaterV2 water;
    /// <summary>
    /// Indexed by the belt item's itemId in AddFlavor; an id outside this array is ignored there.
    /// </summary>
    public FlavorBottle[] bottles;
    /// <summary>
    /// Handed to the belt as its item source in StartOperation.
    /// </summary>
    public GameObject[] bottleIconPrefabs;
    
    /// <summary>
    /// Maps the ordered pair of selected flavor indices to a color; the pair (-1, -1) stands for a
    /// bowl with no flavor.
    /// </summary>
    public FlavorConfig config;
    public SmartGameEffect exportFX;
    public GameObject btnFx, pressFx;
    
    /// <summary>
    /// Its material's _StainCol and _Progress are driven only through StainTween.
    /// </summary>
    public Renderer stainRend;
    /// <summary>
    /// Parent of the drop effects spawned by AddFlavor; all of its children are destroyed shortly
    /// after each accepted mixing press.
    /// </summary>
    public Transform dropFxRoot;

    /// <summary>
    /// 本页操作是否完毕
    /// </summary>
    public bool OperationCompleted { get; private set; } = false;
    
    /// <summary>
    /// 最终口味数据
    /// </summary>
    public FlavorData[] FinalFlavorData { get; private set; }

    public MixingUI mixingUi;

    /// <summary>
    /// Comma-separated per-press minimum run times in seconds, parsed in Start; for example
    /// "1.5,2.5" allows two presses and gives a total target of 4 seconds.
    /// </summary>
    public string eachPressMixingTimes;
    
    /// <summary>
    /// 传送带UI
    /// </summary>
    private PFConveyorBelt beltUi;
    
    /// <summary>
    /// 动画控制器
    /// </summary>
    private Animator anim;

    /// <summary>
    /// 当前口味索引
    /// </summary>
    private int flavorIndex = 0;
    
    /// <summary>
    /// 已经选择的口味
    /// </summary>
    private int[] selectedFlavors;
    
    /// <summary>
    /// 电子设备是否就绪（原汁加满）
    /// </summary>
    private bool blenderReady = false;

    /// <summary>
    /// 已经点击绘制
    /// </summary>
    private bool blenderStarted = false;
    
    /// <summary>
    /// 当前倒原汁顺序
    /// </summary>
    private int bowlIndex = 0;
    
    /// <summary>
    /// 导出特效材质
    /// </summary>
    private Renderer exportFxRend;
    
    /// <summary>
    /// 飞到第一人称的摄像机
    /// </summary>
    private Camera flavorCam;
    
    /// <summary>
    /// 飞到电子设备特写的摄像机
    /// </summary>
    private Camera blendCam;
    
    /// <summary>
    /// 臭氧声音循环
    /// </summary>
    public AudioSource runAudio;

    /// <summary>
    /// 混合时间
    /// </summary>
    private float targetMixingTime;
    
    /// <summary>
    /// 每次按键对应的混合时间
    /// </summary>
    private float[] eachPressMixingTimesFloat;
    
    /// <summary>
    /// 当前混合时间
    /// </summary>
    private float currentMixingTime = 0;

    /// <summary>
    /// 最小混合时间
    /// </summary>
    private float minMixingDuration = 0;

    /// <summary>
    /// 按键计数
    /// </summary>
    private int pressTimes = 0;
    
    /// <summary>
    /// True only from an accepted OnPointerDown until the next OnPointerUp.
    /// </summary>
    private bool pressed = false;
    
    void Start() {
        // One result entry per bowl; both flavor slots start empty as -1.
        FinalFlavorData = new FlavorData[srcCon.fluids.Length];
        selectedFlavors = new[] { -1, -1 };
        
        anim = GetComponent<Animator>();
        beltUi = PFG.Ins.ui.belt;
        exportFxRend = exportFX.transform.GetChild(0).GetComponent<Renderer>();

        // Empty entries are dropped, so "1,,2" yields two values; a non-numeric entry makes
        // float.Parse throw here.
        eachPressMixingTimesFloat = eachPressMixingTimes.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(s => {
            return float.Parse(s);
        }).ToArray();
        
        // Mixing for a bowl ends once the accumulated time reaches the sum of all per-press times.
        targetMixingTime = eachPressMixingTimesFloat.Sum();

        // OnUIClick runs on this notification; OnDestroy removes the same handler.
        GNotify.GAME.Watch("mix_blend_complete", OnUIClick, false);

    }

    private void OnDestroy() {
        GNotify.GAME.Unwatch("mix_blend_complete", OnUIClick);
    }

    /// <summary>
    /// Resets the per-bowl counters and subscribes the belt handlers that BlendOver removes;
    /// calling it twice without BlendOver in between would subscribe each handler twice.
    /// </summary>
    public void StartOperation(Camera flavorCam, Camera blendCam) {
        this.flavorCam = flavorCam;
        this.blendCam = blendCam;
        
        OperationCompleted = false;
        
        var origin = beltUi.OriginBelt;
        origin.OnMouseDown += OnUIMouseDown;
        beltUi.OnDragStart += OnDragStart;
        beltUi.OnDragStop += OnDragValidation;
        beltUi.OnSelect += OnItemSelect;
        beltUi.SetDataSource(bottleIconPrefabs);
        beltUi.Show(true);

        PFG.Ins.ui.money.Show();

        blenderReady = false;
        
        bowlIndex = 0;
        flavorIndex = 0;
        // Starts with the first bowl; Export moves on to each later one.
        StartCoroutine(srcCon.SelectBowl(bowlIndex));
    }

    /// <summary>
    /// 强制引导
    /// </summary>
    public void SkipBlend(bool force) {
        // Forced path fills bowls 0 to 2 with random flavor pairs and ends the step at once.
        if (force) {
            // 直接滤完之后，色调发生变化
            for (var i = 0; i < 3; i++) {
                // Random.Range with int bounds excludes the maximum, so each flavor is 0 to 3; two
                // equal picks count as one flavor.
                var f1 = UnityEngine.Random.Range(0, 4);
                var f2 = UnityEngine.Random.Range(0, 4);
                var col = config.GetColor(f1, f2);
                FinalFlavorData[i] = new FlavorData() {
                    color = col,
                    flavorCount = f1 != f2 ? 2 : 1
                };
                srcCon.fluids[i].InstantChangeColor(col);
            }

            srcCon.SkipFill(1);
            srcCon.GoToFinalPosition();
            BlendOver();
        }
        else {
            // bowlIndex is the number of bowls already exported, which picks the analytics event.
            if (bowlIndex == 1) {
                // 第一次强制引导
                // 成功-制作原汁口味-混合一次打钩
                DataCollector.CollectByAge("xggc026", "成功-制作原汁口味-混合一次打钩");
            }
            else {
                // 第二次强制引导
                // 成功-制作原汁口味-混合二次打钩
                DataCollector.CollectByAge("xggc027", "成功-制作原汁口味-混合二次打钩");
            }
            
            for (var i = 0; i < 3; i++) {
                // Only bowls with no data yet, meaning no mixing press was made for them, get the
                // no-flavor color and an instant fill.
                if (FinalFlavorData[i] == null) {
                    FinalFlavorData[i] = new FlavorData() {
                        color = config.GetColor(-1, -1), // 无口味
                        flavorCount = 0
                    };
                    Debug.Log(FinalFlavorData[i].color);
                    srcCon.fluids[i].InstantFill(1);
                }
            }
            
            // 正常流程
            StartCoroutine(SkipCoroutine());   
        }
    }

    /// <summary>
    /// Ends the operation first, then tweens every bowl from the current one onward to full over
    /// 0.5 seconds.
    /// </summary>
    private IEnumerator SkipCoroutine() {
        BlendOver();
        for (var i = bowlIndex; i < srcCon.fluids.Length; i++) {
            StartCoroutine(srcCon.fluids[i].Fill(1, 0.5f));
        }

        srcCon.FillComplete(0.5f);
        yield return new WaitForSeconds(0.8f);
    }

    /// <summary>
    /// 混合结束
    /// </summary>
    public void BlendOver() {
        // The handlers removed here must be exactly the ones added in StartOperation.
        OperationCompleted = true;
        beltUi.CanDrag = false;
        var origin = beltUi.OriginBelt;
        origin.OnMouseDown -= OnUIMouseDown;
        beltUi.OnDragStart -= OnDragStart;
        beltUi.OnDragStop -= OnDragValidation;
        beltUi.OnSelect -= OnItemSelect;
        
        beltUi.Hide();
        PFG.Ins.ui.money.Hide();
    }
    
    /// <summary>
    /// 添加口味
    /// </summary>
    private IEnumerator AddFlavor(int index) {
        // Drops after the step has finished, or for an unknown bottle index, do nothing.
        if (OperationCompleted) {
            yield break;
        }

        if (index < 0 || index >= bottles.Length) {
            yield break;
        }
        
        mixingUi.HideOkButton();
        // Dragging stays off during the pour so another flavor cannot be added mid-pour.
        beltUi.CanDrag = false;
        
        // Fills slot 0 then slot 1; the belt stays disabled after the second, which keeps
        // flavorIndex within the two slots.
        selectedFlavors[flavorIndex++] = index;
        
        var bottle = bottles[index];

        var dropFx = Instantiate(bottle.dropFxPf);
        dropFx.transform.SetParent(dropFxRoot, false);
        
        // 对口味id做数据统计
        DataCollector.CollectByAge(FLAVOR_EVENT_ID_LIST, $"原汁id:{index}");
        // The drop's particles start 1.5 seconds after it is spawned.
        DOVirtual.DelayedCall(1.5f, dropFx.GetComponent<ParticleSystem>().Play);

        StartCoroutine(bottle.Pour());
        // The stain that follows uses amount flavorIndex / 2: 0.5 after the first flavor targets
        // progress 0.125, and 1 after the second targets 0.03.
        yield return new WaitForSeconds(1.2f);

        // 染色
        StainTween(1, true, flavorIndex / 2f, -1);
        
        yield return new WaitForSeconds(1f);
        
        // 瓶子复位
        yield return bottle.StopPouring();

        // With one flavor in, the belt is offered again; with two, the lid closes and 1.5 s later
        // the camera moves to the close-up and presses become possible.
        if (flavorIndex < 2) {
            beltUi.CanDrag = true;
            beltUi.Show(false);
        }
        else {
            beltUi.CanDrag = false;
            anim.SetBool("open", false);
            DOVirtual.DelayedCall(1.5f, () => {
                CameraUtil.MoveCameraTween(Camera.main, blendCam, 1f, false);
                blenderReady = true;

                btnFx.SetActive(true);
                pressFx.SetActive(false);
            });
        }
    }

    /// <summary>
    /// 清空原汁
    /// </summary>
    private IEnumerator ResetColors() {
        Debug.Log("reset colors");
        
        // Clears both slots so the next bowl starts without flavors, then brings the liquid back.
        flavorIndex = 0;
        selectedFlavors[0] = -1;
        selectedFlavors[1] = -1;
        yield return water.WaterRefill();
    }

    #region 传送带回调
    
    private void OnUIMouseDown(object sender, ConveyorBeltEventArgs e) {
        
    }

    /// <summary>
    /// The lid opens only for an item with no PriceTag or whose PriceTag allows dragging; the shake
    /// trigger plays when a flavor is already in.
    /// </summary>
    private void OnDragStart(object sender, ConveyorBeltEventArgs e) {
        var isCanDrag = true;
        var priceTag = e.CurrentItem.GetComponentInChildren<PriceTag>();
        if (priceTag != null && priceTag.buyProp != null) {
            if (!priceTag.buyProp.IsCanDrag) {
                isCanDrag = false;
            }
        }
        if (isCanDrag) {
            anim.SetBool("open", true);
            if (flavorIndex > 0) {
                anim.SetTrigger("shake");
            }
        }
    }

    private void OnDragValidation(object sender, ConveyorBeltDragValidationArgs e) {
        // ui层：检查是否放在电子设备上
        if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out var hit, 5, 2)) {
            e.IsValid = true;
            
            var priceTag = e.CurrentItem.GetComponentInChildren<PriceTag>();
            if (priceTag != null && priceTag.buyProp != null) {
                if (!priceTag.buyProp.IsCanDrag) {
                    e.IsValid = false;
                }
            }

            if (e.IsValid) {
                // Sound asset id is itemId + 1006 padded to five digits, so itemId 3 gives
                // "01009".
                var assetId = (e.CurrentItem.itemId + 1006).ToString("00000");
                SoundMaster.Ins.PlayObjectSoundTo(assetId);
                SoundMaster.Ins.PlayObjectSound("012");
            }
        }
        else if(flavorIndex == 0) {
            // A miss before any flavor closes the lid again; after the first flavor it stays open.
            anim.SetBool("open", false);
        }

        // The dragged item is shown again whether or not the drop was valid.
        e.CurrentItem.Show();
    }

    private void OnItemSelect(object sender, ConveyorBeltEventArgs e) {
        // The belt stays hidden until AddFlavor shows it again after a first flavor.
        StartCoroutine(AddFlavor(e.CurrentItem.itemId));
        beltUi.Hide();
    }
    #endregion

    #region 按钮点击
    
    public void OnPointerDown(PointerEventData eventData) {
        // A press is accepted only when the blender is ready and the previous press's minimum run
        // has elapsed; each accepted press takes the next per-press time.
        if(minMixingDuration <= 0 && blenderReady) {
            SoundMaster.Ins.PlayObjectSound("007");
            pressed = true;
            minMixingDuration = eachPressMixingTimesFloat[pressTimes];
            pressTimes++;

            blenderStarted = true;
            // 关闭指示光圈
            btnFx.SetActive(false);
            pressFx.SetActive(true);
            
            // Slot order matters: flavors (1, 2) and (2, 1) look up different config entries, and
            // the same flavor twice counts as one.
            var col = config.GetColor(selectedFlavors[0], selectedFlavors[1]);
            FinalFlavorData[bowlIndex] = new FlavorData() {
                color = col,
                flavorCount = selectedFlavors[0] != selectedFlavors[1] ? 2 : 1
            };

            //黏度变化
            anim.SetTrigger("start");
            SetBlendTwirlAlpha1(col, 0, 0.5f, 0f);
            
            // 液体变化
            water.StartWave();
            // Removes the drop effects spawned by AddFlavor.
            DOVirtual.DelayedCall(0.3f, () => {
                for (var i = 0; i < dropFxRoot.childCount; i++) {
                    Destroy(dropFxRoot.GetChild(i).gameObject);
                }
            });
            // Amount 0 moves the stain progress toward 0.3.
            StainTween(0.8f, true, 0).SetDelay(0.4f);
            SetBlendTwirlAlpha1(col, 1, 0.5f, 0.3f).SetDelay(0.8f);
            
            // The run loop fades in from silence on every accepted press.
            runAudio.volume = 0;
            runAudio.loop = true;
            runAudio.Play();
            // Kills a fade-out still running, so its end does not stop this run.
            runAudio.DOKill();
            runAudio.DOFade(1, 1);

            // Only the first press of a bowl tweens the water color, since currentMixingTime
            // returns to 0 only when a bowl finishes.
            if (currentMixingTime == 0) {
                StartCoroutine(water.WaterChangeColor(col));   
            }
        }
    }


    public void OnPointerUp(PointerEventData eventData) {
        // Release only clears the flag; Update then counts down what is left of the minimum run.
        pressed = false;
    }
    
    /// <summary>
    /// 导出原汁
    /// </summary>
    private IEnumerator Export() {
        btnFx.SetActive(false);
        pressFx.SetActive(false);

        // The slots still hold this bowl's flavors here, because ResetColors runs only later in
        // this method.
        var color = config.GetColor(selectedFlavors[0], selectedFlavors[1]);
        
        StartCoroutine(water.WaterDrain());
        
        anim.SetTrigger("export");
        SoundMaster.Ins.PlayObjectSound("009", false, 0.4f);
        yield return new WaitForSeconds(1);
        
        var tmp = color;
        // The export effect is tinted with the mix color at alpha 0.4.
        tmp.a = 0.4f;
        exportFxRend.material.SetColor("_TintColor", tmp);
        exportFX.Play();
        yield return new WaitForSeconds(0.2f);
        
        // Waits until the current bowl has been filled with the mixed color.
        yield return srcCon.FillWithColor(bowlIndex, 1f, 0.5f, color);
        exportFX.Hide();
        
        yield return new WaitForSeconds(1);

        // Past the last bowl the OK button appears at the top right; otherwise the next bowl is
        // selected, the flavors are cleared and the belt returns after 0.5 s.
        bowlIndex++;
        if (bowlIndex >= srcCon.fluids.Length) {
            srcCon.FillComplete(0f);
            yield return new WaitForSeconds(2);
            mixingUi.SetOkBtnToTopRight();
            mixingUi.ShowOkButton(true);
        }
        else {
            yield return srcCon.SelectBowl(bowlIndex);
            StartCoroutine(ResetColors());
            DOVirtual.DelayedCall(0.5f, () => {
                mixingUi.ShowOkButton(false);
                
                beltUi.Show(false);
                beltUi.CanDrag = true;
            });
        }

        // Both branches end by moving the camera back to the flavor view.
        yield return CameraUtil.MoveCameraYield(Camera.main, flavorCam, 1f, false);
    }
    #endregion

    private void Update() {
        if (blenderStarted) {
            // Mixing time grows while the button is held and while a minimum run is still counting
            // down.
            if (pressed || minMixingDuration > 0) {
                currentMixingTime += Time.deltaTime;   
            }
            
            // Countdown and completion are checked only while released, so holding past the target
            // delays export. With times 1.5 and 2.5 (target 4): holding 1 s then releasing brings
            // the time to 2.5 as the first minimum ends; a second press released at once reaches 4
            // with 1 s of its minimum left, and export starts.
            if(!pressed) {
                // 处理最小搅拌时间
                if (minMixingDuration > 0) {
                    minMixingDuration -= Time.deltaTime;
                    if (minMixingDuration <= 0) {
                        anim.SetTrigger("stop");
                        // 液体变化
                        water.StopWave();
                        runAudio.DOFade(0, 1).OnComplete(() => {
                            runAudio.Stop();
                        });

                        // 开启指示光圈
                        btnFx.SetActive(true);
                        pressFx.SetActive(false);
                        
                        SetBlendTwirlAlpha1(null, 0, 0.8f, 1f);

                        // After the first press's minimum run, the water snaps to the mix color.
                        if (pressTimes == 1) {
                            water.InstantChangeWaterColor(config.GetColor(selectedFlavors[0], selectedFlavors[1]));

                        }
                    }
                }
                
                // All press state is reset so the next bowl starts again from a first press, then
                // the bowl is exported.
                if (currentMixingTime >= targetMixingTime) {
                    pressed = false;
                    blenderReady = false;
                    blenderStarted = false;
                    currentMixingTime = 0;
                    minMixingDuration = 0;
                    pressTimes = 0;
                    
                    anim.SetTrigger("stop");
                    // 液体变化
                    water.StopWave();
                    runAudio.DOFade(0, 1).OnComplete(() => {
                        runAudio.Stop();
                    });

                    // 染色
                    StainTween(0.8f, true, 0).SetDelay(0.4f);

                    SetBlendTwirlAlpha1(null, 0, 0.8f, 1f);

                    StartCoroutine(Export());   
                }
            }
        }
    }

    /// <summary>
    /// 设置黏状态
    /// </summary>
    /// <param name="alpha">成品黏度</param>
    /// <param name="sourceAlpha">来源黏度</param>
    private Tween SetBlendTwirlAlpha1(Color? c, float alpha, float sourceAlpha, float duration) {
        return null;
    }
    
    /// <summary>
    /// 染色tween
    /// </summary>
    private Tween StainTween(float time, bool tweenColor, float amount, float initP = -1) {
        // Color comes from the current slots; with none selected it is the (-1, -1) entry.
        var color = config.GetColor(selectedFlavors[0], selectedFlavors[1]);
        if (!tweenColor) {
            stainRend.material.SetColor("_StainCol", color);
        }
        
        var t = 0f;
        var curCol = stainRend.material.GetColor("_StainCol");
            
        // A negative initP starts from the material's current progress.
        var colP = initP;
        if (colP < 0) {
            colP = stainRend.material.GetFloat("_Progress");
        }
            
        // Target progress by amount: 0 or less gives 0.3, up to 0.5 gives 0.125, above 0.5 gives
        // 0.03.
        var tarP = 0.3f;
        if (amount > 0 && amount <= 0.5f) {
            tarP = 0.125f;
        }
        else if (amount > 0.5f) {
            tarP = 0.03f;
        }
        
        // Tweens a 0-to-1 factor over time seconds, lerping color when tweenColor is set and
        // always lerping progress; callers use the returned tween to add delays.
        return DOTween.To(() => t, val => {
            if (tweenColor) {
                stainRend.material.SetColor("_StainCol", Color.Lerp(curCol, color, val));
            }
            stainRend.material.SetFloat("_Progress", Mathf.Lerp(colP, tarP, val));
        }, 1, time);
    }
    
    /// <summary>
    /// With every bowl exported this ends the step; otherwise SkipBlend(false) finishes the
    /// remaining bowls.
    /// </summary>
    private void OnUIClick() {
        var okBtn = mixingUi.okBtn.GetComponent<Button>();
        okBtn.onClick.RemoveListener(OnUIClick);

        if (bowlIndex >= srcCon.fluids.Length) {
            // 强制引导蓝色处打钩
            DataCollector.CollectByAge("xggc028", "成功-制作原汁口味-强制引导打钩");
            BlendOver();
        }
        else {
            SkipBlend(false);
        }
    }
    
    /// <summary>
    /// 调用音频
    /// </summary>
    private void PlaySoundByAnimator(string soundName) {
        SoundMaster.Ins.PlayObjectSound(soundName);
    }
}

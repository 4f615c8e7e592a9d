/*
 * Drives the packaging stage as a state machine of three coroutines. A cut scene carries the
 * frozen molds to the packing table, a loop packs one popsicle per pass, and a fade ends the
 * stage. SetData must supply the molds before Initiate, which sizes finalData from them, looks up
 * the stage cameras and starts the machine at CutScene. Each finished package goes into the next
 * finalData slot through completePops, and packing repeats until no slot is null. Skip instead
 * builds a package instantly for each non-null mold.
 */
using DG.Tweening;
using DraveTia;
using System.Collections;
using UnityEngine;

public class PackagingStage : PFStage {
    //SetData
    public GameObject[] molds;
    //FinalData
    GameObject[] finalData;
    /// <summary>
    /// Exposes the packed results, one package object per filled slot.
    /// </summary>
    public override object FinalData => finalData;

    //Scene
    [PrefToString]
    public PackageSelector selectorUI;
    [PrefToString]
    public PackagePopsicleSelection popSelect;
    [PrefToString]
    public SealMachine sealMachine;
    [PrefToString]
    public Transform miaoImportTrans;
    [PrefToString]
    public Transform miaoImportOverTrans;
    [PrefToString]
    public Transform platePosition;
    public Vector3 packageFlyoutVector;

    //Private
    CharMiaomiao miao;
    Camera importCam;
    Camera choosePackCam;
    Camera packageCam;
    Camera sealCam;
    Camera completeCam;
    int completePops;

    public override string StageName => "Packaging";

    /// <summary>
    /// The cut scene leads into packing, and packing moves on to the finish only when it yields
    /// Success.
    /// </summary>
    public PackagingStage() {
        AddTransitionRule(CutScene, Packaging);

        AddTransitionRule(Packaging, FinishPackaging,
            eStates: FsmProcState.Success);
    }
    public override void Initiate() {
        // One result slot per mold, so the packing loop makes molds.Length passes, or none for an
        // empty array.
        finalData = new GameObject[molds.Length];

        importCam = PFG.Ins.cameraList.GetComp<Camera>("放去封口_活动");
        choosePackCam = PFG.Ins.cameraList.GetComp<Camera>("包装01");
        packageCam = PFG.Ins.cameraList.GetComp<Camera>("包装02");
        sealCam = PFG.Ins.cameraList.GetComp<Camera>("包装03");
        completeCam = PFG.Ins.cameraList.GetComp<Camera>("包装04");

        miao = PFG.Ins.miaoMiao.GetComponent<CharMiaomiao>();

        DefaultProcedure = CutScene;
        StartStateMachine();
    }
    public override void SetData(object data) {
        // Each mold is dereferenced to set its tag, so the array must hold no null entries here.
        molds = (GameObject[])data;
        foreach (GameObject mold in molds) {
            mold.tag = "Popsicle";
        }
    }
    public override void Skip() {
        for (int i = 0; i < molds.Length; i++) {
            if (molds[i] == null) continue;
            //生成包装和完成包装
            //pick
            int pkgid = Random.Range(0, popSelect.packages.Length);
            PopCoverStage1 pop1 = popSelect.packages[pkgid].GetComponent<PopCoverStage1>();
            // A bare object gets its own PopCoverStage1 copying the chosen package's scale and
            // renderer, so packing works on a new component rather than on the selection's
            // package.
            GameObject shell = new GameObject();
            PopCoverStage1 fakePop1 = shell.AddComponent<PopCoverStage1>();
            fakePop1.popsicleScale = pop1.popsicleScale;
            fakePop1.rend = pop1.rend;
            fakePop1.InstantPack(molds[i], popSelect.popPackPosition);
            // After packing, rend is pointed at the renderer found in the package's children, and
            // then the sealed stage is formed from it.
            fakePop1.rend = popSelect.packages[pkgid].GetComponentInChildren<Renderer>();
            GameObject completePackage = Instantiate(sealMachine.stage2Pf);
            PopCoverStage2 pop2 = completePackage.GetComponent<PopCoverStage2>();
            pop2.Form(fakePop1);

            // Writes continue from completePops, after any packages already made during Packaging.
            finalData[completePops++] = completePackage;
        }
        selectorUI.Hide();
        StopStateMachine();
        miao.SetWalk(false);

        StopStateMachine();
    }
    /// <summary>
    /// Reads molds[0], so at least one mold is required. Its parent is captured before
    /// PutMoldToPlate runs and is hidden afterwards.
    /// </summary>
    IEnumerator CutScene() {
        Transform moldParent = molds[0].transform.parent;
        //Setup
        miao.gameObject.SetActive(true);
        miao.transform.position = miaoImportTrans.position;
        miao.transform.rotation = miaoImportTrans.rotation;

        //Cut
        yield return CameraUtil.MoveCameraYield(Camera.main, importCam, 1f);

        SoundMaster.Ins.PlayObjectSound("047");

        //Communite
        miao.Pickup();
        FreezingStage.PutMoldToPlate(molds, platePosition, miao.plate.transform);

        if (moldParent != null) {
            moldParent.gameObject.SetActive(false);
        }

        yield return new WaitForSeconds(0.5f);

        miao.SetWalk(true);
        miao.transform.DORotateQuaternion(miaoImportOverTrans.rotation, 1f);

        yield return new WaitForSeconds(0.8f);
        // WaitForCompletion holds the coroutine until the linear walk ends, so walking stops on
        // arrival.
        yield return miao.transform.DOMove(miaoImportOverTrans.position, 1.5f).SetEase(Ease.Linear).WaitForCompletion();
        miao.SetWalk(false);

        Singleton<ControlUV>.Instance.StartAnima(UVAnimaType.In);

        yield return new WaitForSeconds(1f);

        foreach (var mold in molds) {
            popSelect.plate.AddItem(mold);
        }

        // The camera is placed directly, not tweened, between the In and Out animations.
        Camera.main.transform.position = choosePackCam.transform.position;
        Camera.main.transform.rotation = choosePackCam.transform.rotation;
        Camera.main.fieldOfView = choosePackCam.fieldOfView;

        miao.gameObject.SetActive(false);

        yield return new WaitForSeconds(0.2f);
        Singleton<ControlUV>.Instance.StartAnima(UVAnimaType.Out);

        yield return new WaitForSeconds(0.5f);

        yield return FsmProcState.Success;
    }
    IEnumerator Packaging() {
        // Starts a timed section that OnNextStage stops under the same name.
        DataCollector.CollectSectionByAge("场景时长-雪糕包装");
        DataCollector.CollectByAge("xggc067", "场景进入-雪糕包装");
        int selectCounter = 0;
        // Each pass packs one popsicle. For example, three molds mean three passes, each filling
        // the next finalData slot.
        while (IsAllPackagesNotCompleteYet()) {
            //引导游戏

            CameraUtil.MoveCameraTween(Camera.main, choosePackCam, 1f);

            ConveyorBeltItem selectedItem = null;
            // A fresh handler per pass records the item the selector reports. It is removed after
            // selection so handlers do not pile up across passes.
            var selectionFn = new System.EventHandler<ConveyorBeltEventArgs>(
                (object obj, ConveyorBeltEventArgs evt) => {
                    selectedItem = evt.CurrentItem;
                });

            selectorUI.enabled = true;
            yield return FsmProcState.Running;
            // The prompt sound plays only on the first pass.
            if (selectCounter == 0) {
                SoundMaster.Ins.PlayObjectSoundTo("05001");
            }
            selectorUI.Show();

            selectorUI.OnSelect += selectionFn;
            //等待选择包装
            while (selectedItem == null) {
                yield return null;
            }
            selectorUI.OnSelect -= selectionFn;
            selectorUI.Hide();

            //移到制作区并进入制作区
            CameraUtil.MoveCameraTween(Camera.main, packageCam, 1f);

            yield return new WaitForSeconds(0.5f);

            //开始制作
            popSelect.Show(selectedItem.itemId);
            while (!popSelect.Completed) {
                yield return null;
            }

            PopCoverStage1 stage1Package = popSelect.CompleteProduct;
            popSelect.Hide();

            yield return new WaitForSeconds(0.5f);
            //移到封口机
            sealMachine.Prepare(stage1Package);
            yield return CameraUtil.MoveCameraYield(Camera.main, sealCam, 1f);

            //制作包装
            while (!sealMachine.Completed) {
                yield return null;
            }
            yield return new WaitForSeconds(0.8f);

            //抽出成品箱里
            var completePackage = sealMachine.CompletedPackage;
            // The package slides by packageFlyoutVector over one second and is added to the plate
            // when the move ends, with the coroutine waiting throughout.
            yield return completePackage.transform
                .DOMove(completePackage.transform.position + packageFlyoutVector, 1f)
                .OnComplete(() => {
                    popSelect.plate.AddItem(completePackage);
                })
                .WaitForCompletion();

            // The machine is ended only after its package has been taken out. Then the selector
            // shifts by one position and the package is stored.
            sealMachine.End();

            selectorUI.ChangePositions(1);
            finalData[completePops++] = completePackage;

            selectCounter++;
        }

        yield return FsmProcState.Success;
    }
    IEnumerator FinishPackaging() {
        //淡出
        Singleton<ControlUV>.Instance.StartAnima(UVAnimaType.In);

        //显示完成页面
        yield return new WaitForSeconds(1f);

        NextStage();
    }

    /// <summary>
    /// Counts the non-null slots and returns true while any slot is still empty. An empty array
    /// gives 0 &lt; 0, which is false, so packing ends at once.
    /// </summary>
    bool IsAllPackagesNotCompleteYet() {
        int packageCount = 0;
        for (int i = 0; i < finalData.Length; i++) {
            if (finalData[i] != null) {
                packageCount++;
            }
        }
        return packageCount < finalData.Length;
    }

    /// <summary>
    /// Stops the timed section that Packaging started, using the same name.
    /// </summary>
    public override void OnNextStage() {
        base.OnNextStage();
        DataCollector.StopSection("场景时长-雪糕包装");
    }
}

/*
 * Runs the selling scene as two procedures, ImportCutScene then Sell, linked by the transition
 * rule set in the constructor. Initiate looks up the cameras and Miaomiao, starts the state
 * machine and subscribes to the process's pickup events. Both procedures and SellingProcess read
 * the popsicle array that SetData supplies. The cut scene carries the moulds to the fridge and
 * makes them pickable. Sell then serves one buyer per popsicle plus a final buyer who leaves sad,
 * and returns to the main scene.
 */
using DG.Tweening;
using DraveTia;
using System.Collections;
using UnityEngine;

public class SellingStage : PFStage
{
    /// <summary>
    /// Miao进来的位置
    /// </summary>
    public Transform miaoImportTrans;
    /// <summary>
    /// Miao接近收银台的位置
    /// </summary>
    public Transform miaoImportOverTrans;
    /// <summary>
    /// 放盘子的位置
    /// </summary>
    public Transform platePosition;
    /// <summary>
    /// 假的冰柜
    /// </summary>
    public Transform fridgeContainer;
    /// <summary>
    /// 暂停的牌子
    /// </summary>
    public ClosedSign sign;
    /// <summary>
    /// 角色管理器
    /// </summary>
    public CharManager charMgr;
    /// <summary>
    /// 冰柜
    /// </summary>
    public Fridge fridge;
    /// <summary>
    /// 售卖过程逻辑
    /// </summary>
    public SellingProcess process;
    /// <summary>
    /// 最后雪糕的位置
    /// </summary>
    public Transform finalPopPosition;
    /// <summary>
    /// 收银台
    /// </summary>
    public CashRegister casher;

    #region Cached fields

    private CharMiaomiao miao;
    private GameObject[] popsicles;  // PF_BQL_F_Popsicle_01-03   0-3

    private Camera importCam1;
    private Camera importCam2;
    private Camera sellCam;

    #endregion

    // Override finaldata
    public override object FinalData { get { return null; } }
    public override string StageName { get { return "Selling"; } }

    public SellingStage()
    {
        AddTransitionRule(ImportCutScene, Sell);
    }

    public override void Initiate()
    {
        importCam1 = PFG.Ins.cameraList.GetComp<Camera>("封口_01");
        importCam2 = PFG.Ins.cameraList.GetComp<Camera>("封口_02");
        sellCam = PFG.Ins.cameraList.GetComp<Camera>("收银");
        miao = PFG.Ins.miaoMiao.GetComponent<CharMiaomiao>();
        DefaultProcedure = ImportCutScene;
        StartStateMachine();
        // SellingProcess raises these events without a null check, so they must be attached before
        // the player can pick up a mould.
        process.OnPopPickup += OnPopPickup;
        process.OnPopPutBack += OnPopPutBack;
    }
    public override void SetData(object data)
    {
        popsicles = data as GameObject[];
        // The same array is shared with SellingProcess, which accepts raycast hits only on these
        // objects.
        process.popsicles = popsicles;
    }

    public override void Skip() { }

    /// <summary>
    /// 导入DLC过程
    /// </summary>
    /// <returns></returns>
    IEnumerator ImportCutScene()
    {
        // Change camera to 贴签纸特写
        PFG.Ins.ui.backBtn.SetActive(false);
        // Copies the first import camera's pose and field of view onto the main camera rather than
        // switching cameras.
        Camera.main.transform.position = importCam1.transform.position;
        Camera.main.transform.rotation = importCam1.transform.rotation;
        Camera.main.fieldOfView = importCam1.fieldOfView;
        // Show Miaomiao
        miao.gameObject.SetActive(true);
        miao.transform.position = miaoImportTrans.position;
        miao.transform.rotation = miaoImportTrans.rotation;
        // Show UV
        Singleton<ControlUV>.Instance.StartAnima(UVAnimaType.Out);
        PFG.Ins.bgm.Play(1);
        yield return new WaitForSeconds(0.5f);
        // Miaomiao拿起盘子，雪糕放进盘子，走到冰柜前
        SoundMaster.Ins.PlayObjectSound("052", false, -1f);
        miao.Pickup();
        FreezingStage.PutMoldToPlate(popsicles, platePosition, miao.plate.transform);
        yield return new WaitForSeconds(0.5f);
        miao.SetWalk(true);
        miao.transform.DORotateQuaternion(Quaternion.LookRotation(miaoImportOverTrans.position - miaoImportTrans.position), 0.7f);
        yield return new WaitForSeconds(0.8f);// 下面马上需要摄像机动画，所以要先等0.8
        CameraUtil.MoveCameraTween(Camera.main, importCam2, 3f);

        // 等miaomiao走到冰柜
        miao.transform.DOMove(miaoImportOverTrans.position, 3.5f).SetEase(Ease.Linear).WaitForCompletion();
        // The walk above is not yielded. This rotation's 3 s delay plus 0.7 s makes the coroutine
        // resume at 3.7 s, 0.2 s after the 3.5 s walk ends.
        yield return miao.transform.DORotate(miaoImportOverTrans.rotation.eulerAngles, 0.7f).SetDelay(3f).WaitForCompletion();
        miao.SetWalk(false);
        // Miaomiao开门，放雪糕，走到柜台
        fridge.Open();
        yield return new WaitForSeconds(0.5f);
        FreezingStage.PutMoldToPlate(popsicles, fridgeContainer);
        miao.Putdown();
        yield return new WaitForSeconds(1f);
        fridge.Close();
        // Change camera to 收银台全视角
        SoundMaster.Ins.PlayObjectSoundTo("00004", null);
        CameraUtil.MoveCameraTween(Camera.main, sellCam, 1f);
        yield return new WaitForSeconds(0.8f);
        miao.gameObject.SetActive(false);   // 使用完毕，隐藏
        // Moulds become pickable only here, after the camera has reached the counter view.
        process.PreparePop();
        yield return new WaitForSeconds(0.2f);
    }

    /// <summary>
    /// 售卖雪糕
    /// </summary>
    /// <returns></returns>
    IEnumerator Sell()
    {
        DataCollector.CollectSectionByAge("场景时长-雪糕售卖");

        DataCollector.CollectByAge("xggc068", "场景进入-雪糕售卖");
        // Runs popsicles.Length + 1 times. With 4 popsicles, passes 0 to 3 each sell one popsicle,
        // and pass 4 brings a last buyer who leaves sad before the closed sign drops.
        for (int i = 0; i < popsicles.Length+1; i++)
        {
            if (i == popsicles.Length)  // 拿走了所有冰淇淋
            {
                // 下一个顾客
                charMgr.NextChar();
                while (!charMgr.CurrentBuyer.IsMoveComplete)
                    yield return null;

                SoundMaster.Ins.PlayObjectSoundTo("06001", null);
                charMgr.CurrentBuyer.Sad();
                while (!charMgr.CurrentBuyer.IsDaiji)
                    yield return null;
                charMgr.CurrentBuyer.MoveTo(charMgr.exitTrans, 1.6f, true);
                yield return new WaitForSeconds(1f);
                sign.gameObject.SetActive(true);
                sign.Drop();
            }
            else
            {
                // Needed each round because disabling the process in the previous round ran its
                // OnDisable, which turns this collider off.
                process.targetCollider.enabled = true;
                // 下一个顾客
                charMgr.NextChar();
                while (!charMgr.CurrentBuyer.IsMoveComplete)
                    yield return null;
                fridge.Open();
                // Enabling the process starts mouse handling. SelectedPop was cleared at the last
                // disable, so the loop below waits for a fresh drop.
                process.enabled = true;

                // 买冰激凌过程
                while (process.SelectedPop == null)
                    yield return null;
                fridge.Close();
                var popGo = process.SelectedPop;
                // Passing false keeps the prefab's local pose, so it sits relative to
                // finalPopPosition.
                popGo.transform.SetParent(finalPopPosition, false);
                // Also clears SelectedPop through OnDisable, while popGo keeps the reference.
                process.enabled = false;
                yield return charMgr.CurrentBuyer.EatPopsicle(popGo, charMgr.fruitIconPrefabs);
                casher.WaitForCoins();
                while (!casher.CollectComplete)
                    yield return null;

                yield return new WaitForSeconds(1f);
            }
        }
        yield return new WaitForSeconds(2f);
        DataCollector.StopSection("场景时长-雪糕售卖");
        PFG.Ins.ui.GotoMainScene();
    }

    /// <summary>
    /// Buyer anticipation follows the drag: it turns on when a mould is picked up and off when the
    /// mould is dropped or returned.
    /// </summary>
    void OnPopPickup(object sender, System.EventArgs e)
    {
        charMgr.CurrentBuyer.SetAnticipate(true);
    }

    void OnPopPutBack(object sender, System.EventArgs e)
    {
        charMgr.CurrentBuyer.SetAnticipate(false);
    }
}

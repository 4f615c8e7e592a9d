/*
 * Turns swipes on a guide line into cuts: a hint image loops along the line until touched, the
 * cutting effect follows the pointer, and on release the vector start − end is checked against the
 * current fruit's rules. A match either adds banana progress or splits the fruit at the
 * controller's current cut position, spawns juice and reports completion through the
 * CutFruitController singleton.
 */
using DG.Tweening;
using DraveTia;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class GuideLineDrag : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IDragHandler
{
    public GameObject Image;
    float cutDistance = 0;
    private bool isStartCut = false;
    /// <summary>
    /// While true, Update keeps the hint image animating; pointer down or drag clears it and
    /// pointer up sets it again.
    /// </summary>
    bool isStart = true;
    private Vector3 start = new Vector3();
    private Vector3 end = new Vector3();
    Vector3 swipe;
    CutFruitController cutFruitController;
    GuideLinesController iGuideLineController;
    Vector3 imageoriginPos;
    Vector3 bananaStartPos;
    Vector3 bananaEndPos;
    GameObject cuttingEffect;
    bool isShowCuttingEffect = false;
    float bananadistance;
    /// <summary>
    /// Counts drag events since the last release; a plain cut needs more than one.
    /// </summary>
    int dragCount;

    private void Awake()
    {
        cutFruitController = Singleton<CutFruitController>.Instance;
        iGuideLineController = cutFruitController.IGuideLinesController;
        imageoriginPos = Image.transform.localPosition;
    }

    void Update()
    {
        if (isStart)
        {

            // Banana hints travel to local (0.2, -183), while other fruit only slide down to y =
            // -178; both snap back to the saved position when done.
            if (cutFruitController.IGuideLinesController.IFuiFruitName == FruitName.Banana)
            {
                Image.transform.DOLocalMove(new Vector3(0.2f, -183), 1.5f).SetEase(Ease.Linear).OnComplete(() =>
                {
                    Image.transform.localPosition = imageoriginPos;
                    Image.transform.DOKill();
                });
            }
            else
            {
                Image.transform.DOLocalMoveY(-178f, 1.5f).SetEase(Ease.Linear).OnComplete(() =>
                {
                    Image.transform.localPosition = imageoriginPos;
                    Image.transform.DOKill();
                });
            }
        }
    }
    /// <summary>
    /// 生成香蕉碎片
    /// </summary>
    void BananaCreate()
    {
        SoundMaster.Ins.PlayObjectSound("030");
        // With a 300-pixel swipe, bananadistance at 0 and Screen.width 1080 (integer division
        // gives 360), this adds 300/360 ≈ 0.83 to the controller's progress.
        bananadistance += Vector3.Distance(start, end);
        bananadistance /= Screen.width / 3;
        cutFruitController.IGuideLinesController.bananaDragDistance += bananadistance;
        // Once progress reaches 1 it is clamped, the banana moves to its next stage, and this
        // guide line is hidden with the hint image reset.
        if (cutFruitController.IGuideLinesController.bananaDragDistance >= 1)
        {
            cutFruitController.bananaIndex++;
            Debug.Log(cutFruitController.bananaIndex);
            cutFruitController.IGuideLinesController.bananaDragDistance = 1;
            transform.parent.gameObject.SetActive(false);
            Image.transform.localPosition = imageoriginPos;
        }
        cutFruitController.IGuideLinesController.SetGuideLineAndGo(null);
    }

    /// <summary>
    /// 生成常规水果碎片
    /// </summary>
    void CommonFruitCreate()
    {
        SoundMaster.Ins.PlayObjectSound("029");
        //确定苹果类水果使用哪一条引导线
        if (transform.parent.name == "1")
        {
            cutFruitController.AppleGuideLineIndex = 0;
        }
        else
        {
            cutFruitController.AppleGuideLineIndex = 1;
        }

        // CreateNewFruit only cuts while IsInputUp is true, so it is set first; CreateNewFruit
        // clears it again.
        iGuideLineController.IsInputUp = true;
        CreateNewFruit();

        // Checked after the cut has advanced CutPosIndex, so CutFruitComplete sees the last cut
        // flagged.
        if (iGuideLineController.CutPosIndex >= iGuideLineController.CutPos.Length)
        {
            cutFruitController.CutIsComplete = true;
        }

        cutFruitController.CutFruitComplete();
        Image.transform.localPosition = imageoriginPos;
        iGuideLineController.IsStart = true;
        transform.parent.gameObject.SetActive(false);
    }

    private void CreateJuice()
    {
        // Picks a random juice prefab and places it at the current cut position, parented to it;
        // CutPosIndex must still be in range, which CreateNewFruit checks first.
        int index = UnityEngine.Random.Range(0, cutFruitController.juicePrefabs.Length);
        GameObject juice = Instantiate(cutFruitController.juicePrefabs[index]);
        juice.transform.SetParent(iGuideLineController.CutPos[iGuideLineController.CutPosIndex]);
        juice.transform.position = iGuideLineController.CutPos[iGuideLineController.CutPosIndex].position;

    }

    /// <summary>
    /// 1.生成砍开的下部分
    /// 2.不能创建的就设置引导线并使其自己运动
    /// </summary>
    void CreateNewFruit()
    {
        // Chocolate is not split here; the controller just advances its guide line.
        if (iGuideLineController.IFuiFruitName == FruitName.Chocolate)
        {
            iGuideLineController.SetGuideLineAndGo(null);
        }
        else
        {
            if (iGuideLineController.IsInputUp)
            {
                if (iGuideLineController.CutPosIndex >= iGuideLineController.CutPos.Length)
                {
                    return;
                }
                //生成砍中水果产生的果汁
                CreateJuice();
                //通过切割平面砍中水果
                Plane planeCut = new Plane(Vector3.left, iGuideLineController.CutPos[iGuideLineController.CutPosIndex].position);
                // The plane faces Vector3.left through the current cut point, cutting across X;
                // every active Fruit-tagged object whose name contains "1" is split by it.
                GameObject[] gos = GameObject.FindGameObjectsWithTag("Fruit");
                for (int i = 0; i < gos.Length; i++)
                {
                    if (gos[i].activeSelf && gos[i].name.Contains("1"))
                    {
                        // CutPosIndex moves on once per matched object, so two matches advance it
                        // by two, while the plane keeps the position read before the loop.
                        iGuideLineController.CutPosIndex++;
                        if (gos[i].GetComponent<ShatterTool>() != null)
                        {
                            gos[i].GetComponent<ShatterTool>().SendPostSplitMessage = true;
                        }
                        gos[i].SendMessage("Split", new Plane[] { planeCut }, SendMessageOptions.DontRequireReceiver);

                    }
                }
                iGuideLineController.IsInputUp = false;
            }
        }

    }


    public void OnDrag(PointerEventData eventData)
    {
        if (PFUtil.IsTouchCountGreaterOne())
        {
            return;
        }
        isStart = false;
        // While the banana is in its first stage, the cutting effect does not follow the pointer.
        if (cutFruitController.IGuideLinesController.IFuiFruitName == FruitName.Banana && (cutFruitController.IGuideLinesController.IsBananaSecond == false))
        {
            return;
        }
        // The z component of the screen point is the depth in front of the camera, so the effect
        // sits cuttingEffectTemp units ahead.
        cutFruitController.CuttingEffect.transform.position = Camera.main.ScreenToWorldPoint(Input.mousePosition + Vector3.forward * cutFruitController.cuttingEffectTemp);
        dragCount++;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (PFUtil.IsTouchCountGreaterOne())
        {
            return;
        }
        isShowCuttingEffect = true;
        start = eventData.position;
        iGuideLineController.IsInputUp = false;
        isStart = false;
        Image.transform.DOKill();

        if (cutFruitController.IGuideLinesController.IFuiFruitName == FruitName.Banana&&(cutFruitController.IGuideLinesController.IsBananaSecond==false))
        {
            return;
        }

        cutFruitController.CuttingEffect.transform.position = Camera.main.ScreenToWorldPoint(Input.mousePosition + Vector3.forward * cutFruitController.cuttingEffectTemp);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (PFUtil.IsTouchCountGreaterOne())
        {
            return;
        }
        end = eventData.position;
        isShowCuttingEffect = false;

        if (cutFruitController.IGuideLinesController.IFuiFruitName == FruitName.Banana && (cutFruitController.IGuideLinesController.IsBananaSecond == false))
        {
            OperationCutBanana();
        }
        else
        {
            // Screen y grows upward, so a positive swipe.y means the pointer ended lower and a
            // negative swipe.x means it moved right.
            swipe = start - end;
            Debug.Log(swipe);
            // Chocolate from its third guide line on needs a rightward swipe that ends less than
            // 200 pixels below its start.
            if (iGuideLineController.IFuiFruitName == FruitName.Chocolate && iGuideLineController.GuideLineItemIndex >= 2)
            {
                if (swipe.x < 0 && swipe.y < 200)
                {
                    Debug.Log("开始切水果");
                    CommonFruitCreate();
                }
            }
            else
            {
                // Other cuts need a downward swipe of over 120 pixels, e.g. start (500, 800) to
                // end (510, 600) gives swipe.y = 200, plus at least two drag events.
                if (swipe.y > 120&& dragCount > 1)
                {
                    swipe = Vector3.zero;
                    CommonFruitCreate();
                }
            }
        }

            // These run after every single-touch release, cut or not, restoring the apple line
            // choice, IsInputUp, the hint loop and the drag count.
            if (transform.parent.name == "1")
            {
                cutFruitController.AppleGuideLineIndex = 0;
            }
            else
            {
                cutFruitController.AppleGuideLineIndex = 1;
            }

            iGuideLineController.IsInputUp = true;
            isStart = true;
        dragCount = 0;
    }

    /// <summary>
    /// 操作香蕉上部分
    /// </summary>
    void OperationCutBanana()
    {

        swipe = start - end;
        Debug.Log(swipe);
        Debug.Log(cutFruitController.bananaIndex);
        // Stages 0 and 1 accept a swipe up and to the right.
        if (swipe.x < 0 && swipe.y < 0)
        {

            if (cutFruitController.bananaIndex == 0 || cutFruitController.bananaIndex == 1)
            {
                BananaCreate();
                return;
            }
        }
        // Stage 2 needs a mostly horizontal rightward swipe: over 100 pixels right, ending less
        // than 100 pixels below and less than 50 above the start.
        if (swipe.x < -100 && swipe.y < 100&&swipe.y>-50 && cutFruitController.bananaIndex == 2)
        {
            BananaCreate();
            return;
        }
        // Stage 3 takes any swipe that does not move left and ends at most 300 pixels below the
        // start; other stages do nothing.
        if (swipe.y <= 300 &&swipe.x<=0&& cutFruitController.bananaIndex == 3)
        {
            BananaCreate();
            return;
        }
    }
}

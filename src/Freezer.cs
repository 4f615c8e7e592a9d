/*
 * Runs a freezer that the player cools by turning a crank. GetReady enables the
 * SpinGestureDetection and starts freezing. Each frame, LateUpdate turns the crank's total
 * rotation into a thermometer pointer angle, a fan animation speed, sounds and frost transparency.
 * Turning raises the pointer while a growing decline pulls it down, and when the pointer reaches
 * targetRotation, freezing ends and the done effects play. After that the frost fades slowly, and
 * a drag opens the door and frosts the molds given to GetReady. GetReady must run before that
 * drag, because OnBeginDrag loops over molds.
 */
using DraveTia;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// 糖果制作机
/// </summary>
public class Freezer : MonoBehaviour, IDragHandler, IBeginDragHandler, IEndDragHandler
{
    /// <summary>
    /// 旋转杆
    /// </summary>
    public SpinGestureDetection rotator;
    /// <summary>
    /// 旋转菜单上的指针
    /// </summary>
    public Transform pointer;
    /// <summary>
    /// 不断释放冷气
    /// </summary>
    public SmartGameEffect freezeFx;
    /// <summary>
    /// 门上的制冷效果
    /// </summary>
    public Renderer[] frostRends;
    public GameObject openFx;
    public GameObject doneFx;
    public GameObject tempRaiseFx;
    public GameObject tempDropFx;
    /// <summary>
    /// 内部冷气
    /// </summary>
    public Renderer innerWall;
    public GameObject coldFxPf;


    public AudioSource spinAudio;
    public AudioSource runAudio;

    /// <summary>
    /// 冰箱门的动画状态机
    /// </summary>
    private Animator anim;
    /// <summary>
    /// 指针角度
    /// </summary>
    private float rotation;
    /// <summary>
    /// 上一帧旋转角度
    /// </summary>
    private float lastRotator;
    /// <summary>
    /// 温度计的指针下降的角度
    /// </summary>
    private float rotationDecline;
    /// <summary>
    /// 一直旋转减少的时间
    /// </summary>
    private float decreaseTime;
    /// <summary>
    /// 模具
    /// </summary>
    private GameObject[] molds;

    /// <summary>
    /// 目标指针角度
    /// </summary>
    public float targetRotation = 90;
    /// <summary>
    /// 目标下降水银温度计的值
    /// </summary>
    public float targetDecline = 0.5f;
    /// <summary>
    /// 加速指数
    /// </summary>
    public float animSpdIncrease = 2;
    public float animSpdDecrease = 0.6f;
    /// <summary>
    /// 是否制冷完毕
    /// </summary>
    public bool FreezeCompleted
    {
        get;
        private set;
    }
    /// <summary>
    /// 是否处在打开状态
    /// </summary>
    public bool IsOpen
    {
        // Reads the Animator's "open" bool, so it reflects OpenDoor and GetReady.
        get { return anim.GetBool("open"); }
    }
    /// <summary>
    /// 是否正在制作
    /// </summary>
    public bool IsFreezing
    {
        get;
        private set;
    }
    /// <summary>
    /// 制作进度
    /// </summary>
    public float Progress
    {
        get;
        private set;
    }
    // Use this for initialization
    void Awake()
    {
        anim = GetComponent<Animator>();
        rotator.enabled = false;
        // The crank stays disabled and the frost fully transparent until GetReady is called.
        UpdateFxTransparency(0);
    }
    void Start()
    {

    }

    // Update is called once per frame
    void LateUpdate()
    {
        // The crank visual follows rotator.Rotation every frame, with the sign flipped, even when
        // not freezing.
        rotator.transform.rotation = Quaternion.Euler(0, 0, -rotator.Rotation);
        // The pointer angle is -Rotation times 0.035 plus the decline, clamped to
        // 0..targetRotation. For example, Rotation -2000 with a decline of -30 gives 70 - 30 = 40
        // of the default 90.
        if (IsFreezing)
        {
            //转动角度是数值混合指数
            rotation = Mathf.Clamp((-rotator.Rotation) * .035f + rotationDecline, 0, targetRotation);
            float curRotator = rotator.Rotation;
            float curSpd = anim.GetFloat("speed");
            // Any change since the last frame counts as turning: the idle timer resets and the fan
            // speed rises by animSpdIncrease per second (0 to 1 in 0.5 s at 2). Otherwise the
            // speed falls by animSpdDecrease per second (about 1.7 s to stop at 0.6), and the drop
            // effect shows after 0.2 s idle.
            if (lastRotator != curRotator)
            {
                //转动时不用下降
                decreaseTime = 0;
                //温度上升
                tempRaiseFx.SetActive(true);
                tempDropFx.SetActive(false);
                //增加风扇动画运行速度
                curSpd = Mathf.Clamp(curSpd + Time.deltaTime * animSpdIncrease, 0, 1);
                if (!spinAudio.isPlaying)
                {
                    spinAudio.Play();
                }
            }
            else
            {
                decreaseTime += Time.deltaTime;
                //暂停0.2 左右
                if (decreaseTime > 0.2f)
                {
                    tempRaiseFx.SetActive(false);
                    tempDropFx.SetActive(true);
                }
                //减小风扇动画运行速度
                curSpd = Mathf.Clamp(curSpd - Time.deltaTime * animSpdDecrease, 0, 1);
            }
            anim.SetFloat("speed", curSpd);
            // freezeFx and runAudio follow the fan speed, so they stop only once it has fallen to
            // exactly 0.
            if (curSpd > 0)
            {
                if (!freezeFx.gameObject.activeInHierarchy)
                {
                    freezeFx.Play();
                }
                if (!runAudio.isPlaying)
                {
                    runAudio.Play();
                }
            }
            else
            {
                //转动停止时水银柱下降
                if (freezeFx.gameObject.activeInHierarchy)
                {
                    freezeFx.Hide();
                }
                if (runAudio.isPlaying)
                {
                    runAudio.Stop();
                }
            }


            // The decline grows by targetDecline per second whenever the pointer is above zero,
            // even while turning, so turning must outpace it. At 0.5 the pointer loses half a
            // degree each second.
            if (rotation > 0)
            {
                rotationDecline -= targetDecline * Time.deltaTime;
            }
            pointer.rotation = Quaternion.Euler(0, 0, rotation);

            // The exact comparison works because Clamp returns targetRotation itself once the
            // value reaches or passes it. IsFreezing then turns false, so this block runs only
            // once.
            if (rotation == targetRotation)
            {
                //转动到指定角度
                IsFreezing = false;
                rotator.enabled = false;
                anim.SetTrigger("done");
                doneFx.SetActive(true);
                FreezeCompleted = true;
                freezeFx.Hide();
                runAudio.Stop();
                SoundMaster.Ins.PlayObjectSound("044",false);
            }
            // Because rotation is clamped, Progress stays between 0 and 1. It sets the alpha of
            // both the door frost and the inner wall.
            Progress = rotation / targetRotation;
            lastRotator = curRotator;

            UpdateFxTransparency(Progress);

            Color color = innerWall.material.color;
            color.a = Progress;
            innerWall.material.color = color;
        }
        else if (FreezeCompleted)
        {
            //内部制冷效果透明度
            Progress = Mathf.Max(0, Progress - Time.deltaTime * 0.02f);
            // After completion Progress falls by 0.02 per second, so full frost fades in 50 s and
            // stays at 0.
            UpdateFxTransparency(Progress);
        }
    }
    // Update is called once per frame
    void Update()
    {
    }
    /// <summary>
    /// 准备工作
    /// </summary>
    /// <param name="molds"></param>
    public void GetReady(GameObject[] molds)
    {
        // Stores the molds for OnBeginDrag, closes the door, re-enables the crank and starts the
        // freezing branch of LateUpdate.
        this.molds = molds;
        anim.SetTrigger("ready");
        anim.SetBool("open",false);
        SoundMaster.Ins.PlayObjectSound("041", false);
        rotator.enabled = true;
        IsFreezing = true;
    }
    /// <summary>
    /// 打开门
    /// </summary>
    public void OpenDoor()
    {
        anim.SetBool("open", true);
        SoundMaster.Ins.PlayObjectSound("045", false);
    }

    public void OnDrag(PointerEventData eventData)
    {
       
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        // Acts only on a drag after completion while the door is still closed. The inner wall
        // turns opaque white and each mold gets the cold effect.
        if (FreezeCompleted && !IsOpen)
        {
            innerWall.material.color = Color.white;
            foreach (GameObject go in molds)
            {
                AddColdFx(go);
            }
            OpenDoor();
            openFx.SetActive(true);
        }
        
    }
    /// <summary>
    /// 添加冷气效果
    /// </summary>
    /// <param name="mold"></param>
    public void AddColdFx(GameObject mold)
    {
        // The effect is created only if the mold has no child with the prefab's name. Renaming the
        // clone to that name lets this check skip duplicates on repeated calls. The mold's first
        // child needs a Renderer whose material has _FrostTransparency.
        if (mold.transform.FindChild(coldFxPf.name) == null)
        {
            GameObject coldFx = Instantiate(coldFxPf);
            coldFx.name = coldFxPf.name;
            coldFx.transform.SetParent(mold.transform, false);
        }
        Renderer rend = mold.transform.GetChild(0).GetComponent<Renderer>();
        rend.material.SetFloat("_FrostTransparency", 1);
    }
    /// <summary>
    /// 修改内外制冷效果
    /// </summary>
    /// <param name="transparency"></param>
    void UpdateFxTransparency(float transparency)
    {
        // Each MeshRenderer uses _Color and any other renderer uses _TintColor. Alpha is 70% of
        // the given value, so Progress 0.5 gives 0.35.
        foreach (Renderer rend in frostRends)
        {
            string propName = "_TintColor";
            if (rend is MeshRenderer)
            {
                propName = "_Color";
            }
            Color color = rend.material.GetColor(propName);
            color.a = transparency * 0.7f;
            rend.material.SetColor(propName, color);
        }
    }
}

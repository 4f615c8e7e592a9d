/*
 * Gives a mould the ice creams it makes and places items relative to them. Start fetches the mould
 * controller from the SelectMouldController singleton. It adds an IceGream component to each entry
 * in IceGream and parents a juice effect and a hidden juice-end effect under it.
 * SetIceGreamPauseTimer uses the controller's operatorIceGreamIndex to pick which ice cream to
 * start or stop, so it needs Start to have run first. SetFruitPos collects insertion points, and
 * SetIceGreamMeshPos stacks the second model on top of the first.
 */
using UnityEngine;
using System.Collections.Generic;

public class Mould : MonoBehaviour
{
    //模具下标
    public int MouldIndex;
    //存储模具生产的雪糕
    public GameObject[] IceGream;
    //创建水果父物体
    public GameObject FruitParent;
    //雪糕插棒位置
    public Transform StickPos;
    //雪糕棒父物体
    public Transform StickParent;
    //水果插入位置集合
    public List<Transform> FruitPos;
    //生成雪糕的特效
    public GameObject effect;
    //选择模具的控制器
    MouldController imController;

    void Start()
    {
        // Cached once here; SetIceGreamPauseTimer reads the current index from this reference.
        imController = Singleton<SelectMouldController>.Instance.IMouldController;
        for (int i = 0; i < IceGream.Length; i++)
        {
            IceGream[i].AddComponent<IceGream>();

            GameObject go = Instantiate(imController.juiceEffect);
            go.transform.SetParent(IceGream[i].transform);
            // Both effects sit 0.065 above the ice cream's pivot in its local space. Their
            // rotation is set through eulerAngles, which is in world space.
            go.transform.localPosition = new Vector3(0.0f, 0.065f, 0.0f);
            go.transform.eulerAngles = new Vector3(90, 0.0f, 0.0f);
            go.transform.localScale = new Vector3(1.0f,1.0f,1.0f);

            GameObject goo = Instantiate(imController.juiceEndEffect);
            goo.transform.SetParent(IceGream[i].transform);
            goo.transform.localPosition = new Vector3(0.0f, 0.065f, 0.0f);
            goo.transform.eulerAngles = new Vector3(90, 0.0f, 0.0f);
            goo.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
            // The end effect stays hidden after setup; only the juice effect is left active.
            goo.SetActive(false);
        }
    }

    /// <summary>
    /// 设置是否开始计时
    /// </summary>
    public void SetIceGreamPauseTimer(bool isStart)
    {
        // An index at or past the count is ignored; with two ice creams, index 2 returns.
        if (imController.operatorIceGreamIndex >= IceGream.Length)
        {
            return;
        }
        if (isStart)
        {
            Debug.Log("开始添加雪糕");
            // Child 0 is only switched on when starting; stopping leaves it visible.
            IceGream[imController.operatorIceGreamIndex].transform.GetChild(0).gameObject.SetActive(true);
        }
        IceGream[imController.operatorIceGreamIndex].GetComponent<IceGream>().SetStartTimer(isStart);
    }


    /// <summary>
    /// 计算与目标的距离
    /// </summary>
    public float ReturnTargetDistance(Transform tr)
    {
        // Distance is always measured to the first ice cream, whatever index is in use.
        return Vector3.Distance(tr.position, IceGream[0].transform.position);
    }

    /// <summary>
    /// 获取水果插入位置
    /// </summary>
    public void SetFruitPos(Transform tr)
    {
        // Appends without clearing, so calling this twice duplicates the entries.
        for (int i = 0; i < tr.GetChild(MouldIndex).childCount; i++)
        {
            FruitPos.Add(tr.GetChild(MouldIndex).GetChild(i));
        }
    }

    /// <summary>
    /// 设置雪糕mesh位置
    /// Mesh.bounds.size  获取mesh在X、Y、Z轴的大小
    /// Transform.lossyScale  获取物体世界大小
    /// </summary>
    public void SetIceGreamMeshPos()
    {
        //雪糕Model组件
         Mesh mesh = IceGream[0].transform.GetChild(0).GetComponent<MeshFilter>().mesh;
        //获取mesh自身大小
        Vector3 meshSize = mesh.bounds.size;
        //获取雪糕世界大小
        Vector3 lossyScale = IceGream[0].transform.GetChild(0).lossyScale;
        //计算mesh世界大小
        Vector3 size = new Vector3(meshSize.x*lossyScale.x, meshSize.y * lossyScale.y, meshSize.z * lossyScale.z);
        //计算新的mesh位置
        Vector3 meshNewPos = new Vector3(IceGream[1].transform.GetChild(0).localPosition.x, IceGream[0].transform.GetChild(0).localPosition.y + size.y, IceGream[1].transform.GetChild(0).localPosition.z);
        //设置mesh位置
        IceGream[1].transform.GetChild(0).localPosition = meshNewPos;

        Debug.Log(size.y);
    }

    private void Update()
    {
        // Pressing A reruns the stacking each time the key goes down.
        if (Input.GetKeyDown(KeyCode.A))
        {
            SetIceGreamMeshPos();
        }
    }
}

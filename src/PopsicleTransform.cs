/*
 * Rebuilds a held mould as this eating prefab by moving its parts across. The wrapper takes the
 * mould's material, the package and mould children go under popTrans, and the stick goes under
 * stickTrans.
 */
using UnityEngine;

public class PopsicleTransform : MonoBehaviour
{
    /// <summary>
    /// 包装袋材质
    /// </summary>
    public Renderer packageRend;
    /// <summary>
    /// 雪糕父节点
    /// </summary>
    public Transform popTrans;
    /// <summary>
    /// 签子父节点
    /// </summary>
    public Transform stickTrans;

    /// <summary>
    /// 转换
    /// </summary>
    /// <param name="go"></param>
    public void Transform(GameObject go)
    {
        var rend = go.GetComponent<Renderer>();
        packageRend.material = rend.material;
        var mould = go.transform.GetChild(0).GetChild(0);
        var package = go.transform.GetChild(0).GetChild(1);
        package.SetParent(popTrans, false);
        // Counts down because each SetParent takes a child out of mould, so a forward index would
        // skip children.
        for (int i = mould.childCount; i-- > 0;)
        {
            var t = mould.GetChild(i);
            if (t.name =="StickParent")
            {
                t.GetChild(0).SetParent(stickTrans, false);
            }
            else
            {
                var localPos = t.localPosition;
                t.SetParent(popTrans, false);
                t.localPosition = localPos;
            }
        }
    }
}

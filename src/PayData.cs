using DG.Tweening;
using DG.Tweening.Core;
using UnityEngine;

/// <summary>
/// 买面前面
/// </summary>
public class PayData
{
    /// <summary>
    /// 手的位置
    /// </summary>
    public Transform handTrans;
    /// <summary>
    /// 雪糕数据
    /// </summary>
    public PopsicleData popData;
}

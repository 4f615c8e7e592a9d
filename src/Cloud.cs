/*
 * Moves a cloud back and forth across the scene without end.
 */
using UnityEngine;
using DG.Tweening;

/// <summary>
/// 云朵的运动
/// </summary>
public class Cloud : MonoBehaviour
{

    [SerializeField]
    Transform[] pos;
    // Use this for initialization
    void Start()
    {
        TransfromTween();
    }

    /// <summary>
    /// The tween time is twice the distance, which gives a constant speed of 0.5 units per second;
    /// for example, 10 units take 20 s. On arrival the cloud snaps to pos[1] and the method
    /// restarts from there, so pos needs at least two entries.
    /// </summary>
    void TransfromTween()
    {
        //云朵从这到那消失变换
        transform.DOMove(pos[0].position, Vector3.Distance(transform.position, pos[0].position) * 2).SetEase(Ease.Linear).OnComplete(() =>
        {
            //变换到xia
            transform.position = pos[1].position;
       
            TransfromTween();
        });
    }

}

/*
 * Plays a sound and effect, then drops a coin from starPoint to endPoint in 0.4s. The callback
 * runs before the coin is destroyed, so it can still use the coin.
 */
using System;
using DG.Tweening;
using UnityEngine;
using DraveTia;

public class CoinFall : MonoBehaviour
{
    public Transform starPoint, endPoint;
    public SmartGameEffect fx;

    public void Fall(GameObject coin, Action onComplete)
    {
        SoundMaster.Ins.PlayObjectSound("059");
        fx.Play();
        coin.transform.position = starPoint.position;
        coin.transform.DOMove(endPoint.position, 0.4f)
            .OnComplete(() =>
            {
                if (onComplete != null) onComplete();
                Destroy(coin);
            });
    }
}

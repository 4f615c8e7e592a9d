using UnityEngine;

using DG.Tweening;
using DraveTia;

public class ClosedSign : MonoBehaviour
{

    public Transform targetPosition;

    /// <summary>
    /// Plays the drop sound and bounces the sign onto targetPosition in 0.5s.
    /// </summary>
    public void Drop()
    {
        SoundMaster.Ins.PlayObjectSound("061");
        transform.DOMove(targetPosition.position, 0.5f)
            .SetEase(Ease.OutBounce);
    }

}

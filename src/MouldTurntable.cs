using System.Collections;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// The turntable the moulds stand on: each turn brings the next slot to the front. Drops are
/// refused while it turns.
/// </summary>
public class MouldTurntable : MonoBehaviour
{

    public float angle = 120;
    public float duration = 0.5f;

    public IEnumerator TrRotate()
    {
        var select = Singleton<SelectMouldController>.Instance;
        select.IsMouldTurntabling = true;
        yield return transform.DORotate(new Vector3(0, angle, 0), duration).SetRelative().SetEase(Ease.Linear).WaitForCompletion();
        select.IsMouldTurntabling = false;
    }
}

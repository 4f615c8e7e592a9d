// Stand-in for uTools' uTweenPosition: tweens localPosition with DOTween.
using DG.Tweening;
using UnityEngine;

namespace uTools
{
    public class uTweenPosition : MonoBehaviour
    {
        Tween tween;

        public static uTweenPosition Begin(GameObject go, Vector3 from, Vector3 to, float duration, float delay)
        {
            var comp = go.GetComponent<uTweenPosition>();
            if (comp == null)
            {
                comp = go.AddComponent<uTweenPosition>();
            }
            if (comp.tween != null)
            {
                comp.tween.Kill();
            }
            go.transform.localPosition = from;
            comp.tween = go.transform.DOLocalMove(to, duration).SetDelay(delay);
            return comp;
        }
    }
}

using DG.Tweening;
using UnityEngine;

/// <summary>
/// Sits on a belt item and says what it costs in the store; "免费" marks a free item.
/// </summary>
public class PriceTag : MonoBehaviour
{

    [System.Serializable]
    public class BuyProp
    {
        public string Name = "免费";
        public Transform lockIcon;

        /// <summary>
        /// Free, owned and affordable items can be dragged; the rest are locked.
        /// </summary>
        public bool IsCanDrag => PFG.Ins.store.IsAffordable(Name);

        public void ShakeLock()
        {
            var seq = DOTween.Sequence();
            seq.Append(lockIcon.DORotate(Vector3.forward * 15, 0.08f));
            seq.Append(lockIcon.DORotate(Vector3.forward * -15, 0.08f));
            seq.Append(lockIcon.DORotate(Vector3.zero, 0.08f));
        }
    }

    public BuyProp buyProp;
}

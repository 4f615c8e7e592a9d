/*
 * A press button under the belt that asks it to advance, sinks to the press pose and hides its
 * flash effect. Update polls the belt's CanMoveNext each frame and, once the advance is done,
 * returns the button to the normal pose and shows the flash again.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;

public class ConveyorBeltSwitchButton : MonoBehaviour, IPointerDownHandler
{
    
    public Transform normalTransform;

    public Transform pressTransform;

    public GameObject flashFx;

    private ConveyorBelt3D conveyorBelt;
    private bool isDown;
    /// <summary>
    /// Static, so presses on every instance share one count; the record call fires only on the
    /// third press.
    /// </summary>
    private static int clickCount = 0;

    void Start()
    {
        conveyorBelt = GetComponentInParent<ConveyorBelt3D>();
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        clickCount++;
        conveyorBelt.MoveNext();
        transform.DOScale(pressTransform.localScale, 0.3f);
        transform.DOLocalMove(pressTransform.localPosition, 0.3f);
        flashFx.SetActive(false);
        isDown = true;
        if (clickCount == 3)
        {
            DataCollector.RecordOnlyOnceByAge("xggc016", "懂得使用道具切换键-第3次点击切换键");
        }
    }

    void Update()
    {
        // The flag limits the reset to once per press; the tweens and flash wait until the belt
        // reports the advance finished.
        if (isDown && conveyorBelt.CanMoveNext)
        {
            flashFx.SetActive(true);
            transform.DOLocalMove(normalTransform.localPosition, 0.3f);
            transform.DOScale(normalTransform.localScale, 0.3f);
            isDown = false;
        }
    }
}

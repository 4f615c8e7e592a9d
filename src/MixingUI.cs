/*
 * Shows, hides and bounces whichever OK button is current, starting with okBtn; SetOkBtnToTopRight
 * switches later calls to okBtnFinish and its scale. Hiding disables the Button at once and
 * deactivates it after a shrink, so a disabled Button means a hide is under way. A click bounces
 * the button and sends "mix_blend_complete".
 */
using DG.Tweening;
using DraveTia;
using UnityEngine;
using UnityEngine.UI;
// ReSharper disable InconsistentNaming

/// <summary>
/// 搅拌流程中UI按钮的表现
/// </summary>
public class MixingUI : MonoBehaviour
{
    public GameObject okBtn;
    public GameObject okBtnFinish;
    private Tween clickTween;
    private GameObject currentBtn;
    private Vector3 currentScale;
    private Vector3 okBtnOriginScale;
    private Vector3 okBtnFinishOriginScale;

    private void Awake()
	{
		// Scales are read in Awake, before any tween changes them, and serve as the full size when
		// a button pops in.
		okBtnOriginScale = okBtn.transform.localScale;
        okBtnFinishOriginScale = okBtnFinish.transform.localScale;
        currentBtn = okBtn;
	    currentScale = okBtnOriginScale;
	}

	public void ShowOkButton(bool highlight)
    {
        // A button still shrinking from HideOkButton counts as hidden: its shrink is killed, so its
        // end no longer deactivates the button.
        if (!currentBtn.activeInHierarchy || !currentBtn.GetComponent<Button>().enabled)
        {
			currentBtn.transform.DOKill();
			currentBtn.GetComponent<Button>().enabled = true;
            currentBtn.gameObject.SetActive(true);
			currentBtn.transform.localScale = Vector3.zero;
			// Pops in from zero over 0.5 s with an overshoot.
			currentBtn.transform.DOScale(currentScale, 0.5f).SetEase(Ease.OutBack);
        }
		
        if (highlight)
        {
            // Highlight turns on every child; only HideOkButton turns them off again.
            for (int i = 0; i < currentBtn.transform.childCount; i++)
            {
                currentBtn.transform.GetChild(i).gameObject.SetActive(true);
            }
        }
    }

    public void HideOkButton()
    {
        if (currentBtn.activeInHierarchy)
        {
			// Disabled first so ShowOkButton treats the button as hidden while it shrinks.
			currentBtn.GetComponent<Button>().enabled = false;
			currentBtn.transform.DOScale(0f, 0.5f).OnComplete(() =>
			{
				currentBtn.gameObject.SetActive(false);
			});
			for (int i = 0; i < currentBtn.transform.childCount; i++)
			{
				currentBtn.transform.GetChild(i).gameObject.SetActive(false);
			}
		}
    }

    public void ButtonClick()
    {
        if (currentBtn.activeInHierarchy)
        {
			// A click during the 0.4 s bounce is ignored, so it neither restarts the bounce nor
			// sends the notification again.
			if (clickTween != null && clickTween.IsPlaying())
				return;
			var seq = DOTween.Sequence();
            seq.Append(currentBtn.transform.DOScale(currentScale * 0.7f, 0.2f));
            seq.Append(currentBtn.transform.DOScale(currentScale, 0.2f));
			clickTween = seq;
			SoundMaster.Ins.PlayObjectSound("021");
            GNotify.GAME.Send("mix_blend_complete", this);
        }
    }

    public void SetOkBtnToTopRight()
    {
        // Does not hide or move the previous button; later Show, Hide and click calls act on
        // okBtnFinish.
        currentBtn = okBtnFinish;
        currentScale = okBtnFinishOriginScale;
    }
}

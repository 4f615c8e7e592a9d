/*
 * Shows the player's money in a panel that fades in and out and animates changes. Start seeds
 * shownMoney and the label from the store, watches a money-change notification and hides the
 * panel; OnDestroy stops watching. On each change the difference from shownMoney is computed. Only
 * while the panel is visible does it play an add or minus effect, then after one second it shows a
 * coloured change label and updates the total. Changes that arrive while the panel is hidden leave
 * shownMoney as it was, so the next visible change reports the summed difference.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class MoneyUI : MonoBehaviour
{
    [SerializeField]
    Text textfield;

    [SerializeField]
    SmartGameEffect addFx;

    [SerializeField]
    SmartGameEffect minusFx;

    [SerializeField]
    Text changeText;

    [SerializeField]
    SmartGameEffect flashFx;

    Vector2 changeTextOriginPos;

    // The amount the last shown change was measured to; the text field catches up a second later.
    int shownMoney;

    /// <summary>
    /// Resets alpha to 0 and fades to full over 0.8 seconds on every call, even when the panel is
    /// already visible.
    /// </summary>
    public void Show()
    {
        gameObject.SetActive(true);
        CanvasGroup cavGrp = GetComponent<CanvasGroup>();
        // Kills a fade-out still running, so its end does not deactivate the display.
        cavGrp.DOKill();
        cavGrp.alpha = 0;
        cavGrp.DOFade(1, 0.8f);
    }

    /// <summary>
    /// Fades only when the panel is active; the panel is deactivated once it is fully transparent.
    /// </summary>
    public void Hide()
    {
        if (gameObject.activeInHierarchy)
        {
            CanvasGroup cavGrp = GetComponent<CanvasGroup>();
            cavGrp.DOFade(0, 0.8f).OnComplete(() =>
            {
                gameObject.SetActive(false);
            });
        }
    }

    /// <summary>
    /// Seeds shownMoney before watching for changes, so the first notification is measured against
    /// the amount held at start. The panel then starts transparent and inactive until Show is
    /// called.
    /// </summary>
    void Start()
    {
        this.changeTextOriginPos = this.changeText.GetComponent<RectTransform>().anchoredPosition;
        this.shownMoney = PFG.Ins.store.Money;
        this.textfield.text = PFG.Ins.store.Money.ToString();
        GNotify.GAME.Watch("gnr_money_change", UpdateMoney);
        CanvasGroup cavGrp = GetComponent<CanvasGroup>();
        cavGrp.alpha = 0;
        gameObject.SetActive(false);
    }

    void UpdateMoney()
    {
        var prevMoney = shownMoney;
        // Example: shownMoney is 100 and the store now holds 70, so moneyChange is -30, the sign
        // is empty, and the label reads "-30" in red.
        var moneyChange = PFG.Ins.store.Money - prevMoney;
        if (moneyChange != 0)
        {
            DraveTia.SoundMaster.Ins.PlayObjectSound("064");
            var sign = moneyChange > 0 ? "+" : string.Empty;
            var color1 = moneyChange > 0 ? Color.green : Color.red;
            var color2 = color1;
            color2.a = 0;
            // Gains fade the label in from transparent green; losses fade it out from solid red to
            // transparent.
            var colorFrom = moneyChange > 0 ? color2 : color1;
            var colorTo = moneyChange > 0 ? color1 : color2;

            var cavGrp = GetComponent<CanvasGroup>();
            // Visibility is judged by alpha, so a panel that is partway through fading out still
            // counts as shown.
            if (cavGrp.alpha > 0)
            {
                // Updated at once rather than in the delayed call, so a second change within that
                // second is measured from the new amount.
                shownMoney = PFG.Ins.store.Money;
                if (moneyChange > 0)
                    addFx.Play();
                else
                    minusFx.Play();
                // The closure captures the sign, the change and the colours as they are now, but
                // reads the store total when it runs, so the text field shows the latest amount.
                DOVirtual.DelayedCall(1.0f, () =>
                {
                    this.flashFx.Play();
                    this.changeText.gameObject.SetActive(true);
                    this.changeText.text = sign + moneyChange;
                    this.changeText.color = colorFrom;
                    this.changeText.DOColor(colorTo, 1).OnComplete(() =>
                    {
                        this.changeText.gameObject.SetActive(false);
                    });
                    this.textfield.text = PFG.Ins.store.Money.ToString();
                });
            }
        }
    }

    void OnDestroy()
    {
        // Mirrors the Watch in Start, so the notification no longer calls into the destroyed
        // component.
        GNotify.GAME.Unwatch("gnr_money_change", UpdateMoney);
    }
}

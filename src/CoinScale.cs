/*
 * Idle hint: when the mouse has not been held for a while, one random registered coin pulses
 * twice. A press restarts the clock; while the button is held nothing counts. After each pulse or
 * empty check a fresh random wait is drawn.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using DG.Tweening;

public class CoinScale : MonoBehaviour
{
    public float originScale, targetScale;
    public Vector2 dragReminderRange;

    List<GameObject> coins;
    GameObject currentCoin;
    Tween tween;

    float dragReminder;
    float targetDragReminder;

    // Use this for initialization
    void Awake()
    {
        coins = new List<GameObject>();
        ResetClock();
    }

    public void AddCoin(GameObject coin)
    {
        coins.Add(coin);
    }

    public void RemoveCoin(GameObject coin)
    {
        coins.Remove(coin);
    }

    // Update is called once per frame
    void Update()
    {
        // Holding the button freezes the count. Only the press frame resets it.
        if (Input.GetMouseButton(0))
        {
            if (Input.GetMouseButtonDown(0))
            {
                ResetClock();
            }
            return;
        }
        if (dragReminder >= targetDragReminder)
        {
            ResetClock();
            // With no coin to pulse the clock just starts again.
            if (coins.Count == 0)
            {
                return;
            }
            // Two grow-and-shrink pulses of 0.5s each way, 2s in all. Only the newest sequence is
            // kept in tween.
            currentCoin = coins[UnityEngine.Random.Range(0, coins.Count)];
            var sequence = DOTween.Sequence();
            sequence.Append(currentCoin.transform.DOScale(targetScale, 0.5f));
            sequence.Append(currentCoin.transform.DOScale(originScale, 0.5f));
            sequence.Append(currentCoin.transform.DOScale(targetScale, 0.5f));
            sequence.Append(currentCoin.transform.DOScale(originScale, 0.5f));
            tween = sequence;
        }
        else
        {
            dragReminder += Time.deltaTime;
        }
    }

    /// <summary>
    /// Restores only the last pulsed coin and kills its sequence. The idle clock keeps running.
    /// </summary>
    public void StopScaling()
    {
        if (currentCoin != null)
        {
            currentCoin.transform.localScale = Vector3.one * originScale;
        }
        if (tween != null)
        {
            tween.Kill();
        }
    }

    public void ResetClock()
    {
        targetDragReminder = UnityEngine.Random.Range(dragReminderRange.x, dragReminderRange.y);
        // Starting at -2 adds two seconds to every wait. With dragReminderRange (3, 5) and a draw
        // of 4, the pulse comes after 6 seconds without a press.
        dragReminder = -2f;
    }

}

/*
 * Shakes a lever now and then as a reminder while the mouse is not held. Elapsed time builds up
 * each frame, and once it reaches a random target drawn from reminderRange, a four-step rotation
 * sequence plays and the timer restarts. Pressing the mouse also restarts the timer, and
 * StopLeverMovement kills the shake and restores the start rotation.
 */
using DG.Tweening;
using UnityEngine;

public class SealLeverTour : MonoBehaviour {
    public Vector2 reminderRange;

    Quaternion originRotation;
    float targetReminder;
    float reminderTime = 0;
    Tween tween;

    private void Start() {
        originRotation = transform.rotation;
    }

    private void Update() {
        if(Input.GetMouseButton(0)) {
            if(Input.GetMouseButtonDown(0)) {
                ResetTime();
            }
            return;
        }
        else {
            if(reminderTime >= targetReminder) {
                // do shake
                Sequence sequence = DOTween.Sequence();
                sequence.Append(transform.DORotate(new Vector3(0, 0, -15), 0.5f));
                sequence.Append(transform.DORotate(originRotation.eulerAngles, 0.2f).SetEase(Ease.OutBack));
                sequence.Append(transform.DORotate(new Vector3(0, 0, -15), 0.5f));
                sequence.Append(transform.DORotate(originRotation.eulerAngles, 0.2f).SetEase(Ease.OutBack));

                tween = sequence;

                ResetTime();
            }
            else {
                reminderTime += Time.deltaTime;
            }
        }
    }

    public void StopLeverMovement() {
        if(tween != null) {
            tween.Kill();
        }
        transform.rotation = originRotation;
    }

    public void ResetTime() {
        targetReminder = Random.Range(reminderRange.x, reminderRange.y);
        // Starting at -1 adds one extra second before the next shake, on top of the random target.
        reminderTime = -1;
    }

    private void OnEnable() {
        targetReminder = 0;
    }
}

/*
 * Applies the base tween's current value to the target's local position.
 */
using UnityEngine;

public class ZALVENIATweenPosition : ZALVENIATweenBase {

	void Awake ()
    {
        base.Awake();
	}

	/// <summary>
	/// Records the local position as startingValue, and also as fromValue when the tween should
	/// begin from where it stands.
	/// </summary>
	protected override void PreStart () {
        startingValue = targetTransform.localPosition;
        if (useCurrentValueAsStartingValue)
        {
            fromValue = targetTransform.localPosition;
        }
	}

    // Use this for initialization
    void Start () {
        base.Start();
    }
	
	// Update is called once per frame
	void Update () {
        if (!isTweenerPlaying)
            return;
        base.Update();
        // Nothing is written until the start delay has passed.
        if (accumulatedTime > startDelay)
            targetTransform.localPosition = currentValue;

    }

}

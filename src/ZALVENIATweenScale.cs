using UnityEngine;

public class ZALVENIATweenScale : ZALVENIATweenBase {

	void Awake ()
    {
        base.Awake();
	}

    protected override void PreStart()
    {
        // startingValue always records the current scale. With useCurrentValueAsStartingValue, the
        // tween also starts from it instead of fromValue.
        startingValue = targetTransform.localScale;
        if (useCurrentValueAsStartingValue)
        {
            fromValue = targetTransform.localScale;
        }
    }

    // Use this for initialization
    void Start () {
        base.Start();
    }
	
	// Update is called once per frame
	void Update () {

        // this dirty flag needs to be here for after it's being stopped
        if (!isTweenerPlaying)
            return;

        // by calling the base's Update first, the internal timing and variable
        //   such as currentValue will change according to the time elapsed
        base.Update();

        // Scale stays untouched until startDelay has passed.
        if (accumulatedTime > startDelay)
            targetTransform.localScale = currentValue;

    }

}

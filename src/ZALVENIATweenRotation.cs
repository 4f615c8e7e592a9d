using UnityEngine;

public class ZALVENIATweenRotation : ZALVENIATweenBase {
    
	void Awake ()
    {
        base.Awake();
	}

	/// <summary>
	/// Euler angles read back from a quaternion fall in 0–360, so a -90 set in the inspector reads
	/// here as 270.
	/// </summary>
	protected override void PreStart () {
        startingValue = targetTransform.localRotation.eulerAngles;
        if (useCurrentValueAsStartingValue)
        {
            fromValue = targetTransform.localRotation.eulerAngles;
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
        // No rotation is written before startDelay has passed, so the object keeps its pose during
        // the delay.
        if (accumulatedTime > startDelay)
            targetTransform.localEulerAngles = currentValue;

    }

}

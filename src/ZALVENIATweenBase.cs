using UnityEngine;

/// <summary>
/// Base of the ZALVENIA tweens: after startDelay, currentValue runs from fromValue to toValue in
/// duration seconds through the curve, once, looping or ping-ponging. Subclasses write
/// currentValue to their target each frame while isTweenerPlaying.
/// </summary>
public abstract class ZALVENIATweenBase : MonoBehaviour {

    public enum LoopMode { Once, Loop, PingPong }

    public Transform targetTransform;
    public Vector3 fromValue;
    public Vector3 toValue;
    public bool useCurrentValueAsStartingValue;
    public float duration = 1;
    public float startDelay;
    public LoopMode loop;
    public AnimationCurve curve = new AnimationCurve(new Keyframe(0, 0, 1, 1), new Keyframe(1, 1, 1, 1));
    public bool playOnStart = true;

    protected Vector3 startingValue;
    protected Vector3 currentValue;
    protected bool isTweenerPlaying;
    protected float accumulatedTime;

    protected virtual void Awake() {
        if (targetTransform == null) {
            targetTransform = transform;
        }
    }

    protected virtual void Start() {
        PreStart();
        currentValue = fromValue;
        isTweenerPlaying = playOnStart;
    }

    protected virtual void Update() {
        accumulatedTime += Time.deltaTime;
        float t = (accumulatedTime - startDelay) / duration;
        if (t < 0) {
            return;
        }
        if (loop == LoopMode.Once && t >= 1) {
            t = 1;
            isTweenerPlaying = false;
        } else if (loop == LoopMode.Loop) {
            t -= Mathf.FloorToInt(t);
        } else if (loop == LoopMode.PingPong) {
            t %= 2;
            t = t > 1 ? 2 - t : t;
        }
        currentValue = fromValue + (toValue - fromValue) * curve.Evaluate(t);
    }

    protected abstract void PreStart();
}

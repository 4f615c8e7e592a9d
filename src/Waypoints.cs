/*
 * Samples a Bezier curve into resolution points at Start and caches the length of the resulting
 * polyline, which is recomputed only after a new bake.
 */
using UnityEngine;
using DraveTia;

public class Waypoints : MonoBehaviour {
	public BezierCurve curve;
	public int resolution = 30;

	public float speedMutiplier = 1f;

	public Vector3[] points;

	public WaypointEventData[] events;

	// Use this for initialization
	void Start () {
		BakeWayPoints ();
	}

	public void BakeWayPoints() {
		if (curve == null) {
			Debug.LogError ("no curve.");
			return;
		}

		points = new Vector3[resolution];

		for (int i = 0; i < resolution; i++) {
			// t runs from 0 to (resolution-1)/resolution, so with 30 points the last sample is at
			// t = 29/30 and t = 1 is never sampled.
			Vector3 localPosition = curve.GetVector((float)i / resolution);
			points [i] = localPosition;
		}

		dirty = true;
	}

	public WaypointEventData GetEvent(int pointIndex) {
		// Linear scan: the first event with a matching index wins, and null is returned if none
		// matches.
		foreach (var evt in events) {
			if (evt.index == pointIndex)
				return evt;
		}
		return null;
	}

	private float length;
	private bool dirty;
	public float EstimatedLength() {
		if (!dirty)
			return length;

		if (points == null && points.Length == 0)
			return 0;

		int num = points.Length;

		length = 0;
		for (int i=0; i<num-1; i++) {
			length += (points [i + 1] - points [i]).magnitude;
		}

		dirty = false;
		return length;
	}
}


[System.Serializable]
public class WaypointEventData {
	public const string EVENT_PREFIX = "WPEvent_";
	public int index;
	public string eventName;
	public string[] eventData;
}

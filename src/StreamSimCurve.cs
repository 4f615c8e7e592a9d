/*
 * Moves an object along a path whose points are blended between two waypoint sets by an intensity,
 * and deactivates it after the last point.
 */
using UnityEngine;
using DraveTia;

public class StreamSimCurve : StreamSimChild {

	private Waypoints waypoints;
	private Waypoints waypoints1;
	private float intensity;

	public void Setup(Waypoints curve0, Waypoints curve1, float streamIntensity, float moveSpd, Vector3 positionBias, Vector3 scale) {
		this.waypoints = curve0;
		this.waypoints1 = curve1;
		this.intensity = streamIntensity;

		this.moveSpd = moveSpd;
		this.positionBias = positionBias;

		transform.localScale = scale;

		// Starts at the blended first point and heads for point 1.
		pointIndex = 1;
		transform.position = Vector3.Lerp(curve0.points[0], curve1.points[0], streamIntensity);
	}

	private Vector3 positionBias;

	private float moveSpd;
	private int pointIndex;

	void Update () {
		if (waypoints == null)
			return;

		if (pointIndex >= waypoints.points.Length) {
			gameObject.SetActive (false);
		} else {
			Vector3 point = Vector3.Lerp(waypoints.points [pointIndex], waypoints1.points[pointIndex], intensity);
			Vector3 dir = point - transform.position;
			float movement = moveSpd * Time.deltaTime;
			// Once the target is within one frame's step, the next point becomes the target;
			// passing the last point switches the object off, which sends it back to the emitter's
			// pool.
			if (dir.magnitude <= movement) {
				pointIndex++;
			}
			transform.position += dir.normalized * movement;
		}
	}

}

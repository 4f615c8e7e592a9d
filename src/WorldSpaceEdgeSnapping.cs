using UnityEngine;

/// <summary>
/// Also runs in edit mode, so Start snaps in the editor.
/// </summary>
[ExecuteInEditMode]
public class WorldSpaceEdgeSnapping : MonoBehaviour {
	
	public enum Side {
		Top,
		Right,
		Bottom,
		Left
	}

	public Camera cam;
	public Side snapTo;

	// Use this for initialization
	void Start () {
		if (cam == null) {
			cam = Camera.main;
		}

		Snap ();
	}

	void Snap() {

		Vector3 screenPos;
		// z is the distance ScreenToWorldPoint projects to: the object's depth along the camera's
		// view direction.
		float depth = Vector3.Dot (transform.position - cam.transform.position, cam.transform.forward);
		switch (snapTo) {
		case Side.Left:
		case Side.Bottom:
			// Left and Bottom share the screen origin corner.
			screenPos = new Vector3 (0, 0, depth);
			break;
		case Side.Right:
			screenPos = new Vector3 (Screen.width, 0, depth);
			break;
		case Side.Top:
		default:
			screenPos = new Vector3 (0, Screen.height, depth);
			break;
		}

		Vector3 worldPos = cam.ScreenToWorldPoint (screenPos);

		// Left and Right set x and z from the projected point. Top and Bottom set only y.
		switch (snapTo) {
		case Side.Right:
		case Side.Left:
			transform.position = new Vector3 (worldPos.x, transform.position.y, worldPos.z);
			break;
		case Side.Top:
		case Side.Bottom:
			transform.position = new Vector3 (transform.position.x, worldPos.y, transform.position.z);
			break;
		default:
			break;
		}

	}
}

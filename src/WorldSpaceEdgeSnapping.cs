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
		switch (snapTo) {
		case Side.Left:
		case Side.Bottom:
			// z is the distance ScreenToWorldPoint projects to, taken as camera z minus object z.
			// Left and Bottom share the screen origin corner.
			screenPos = new Vector3 (0, 0, cam.transform.position.z - transform.position.z);
			break;
		case Side.Right:
			screenPos = new Vector3 (Screen.width, 0, cam.transform.position.z - transform.position.z);
			break;
		case Side.Top:
		default:
			screenPos = new Vector3 (0, Screen.height, cam.transform.position.z - transform.position.z);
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

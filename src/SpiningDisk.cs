/*
 * Places 3D items on screen over UI anchors. Each item comes from a prefab, is put where its
 * anchor appears through the canvas camera, is reprojected into the ui3DCamera's world at the
 * prefab's depth, and is turned toward the pivot. Start creates the items, and LateUpdate repeats
 * the layout every frame so items follow anchors that move. The rotate handlers track a single
 * touch by finger id.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpiningDisk : MonoBehaviour {

	public Canvas canvas;
	public Camera ui3DCamera;

	// spin items
	public GameObject[] prefabs;
	public RectTransform[] objAnchors;
	public Transform itemContainer;
	public Transform pivot;

	/// <summary>
	/// One slot per anchor; slots beyond the prefab count stay null and are skipped in LateUpdate.
	/// </summary>
	GameObject[] items;
	Vector2 lastRotatePoint;

	/// <summary>
	/// -1 means no finger is being tracked.
	/// </summary>
	int rotateFinger = -1;

	// Use this for initialization
	void Start () {
		
		items = new GameObject[objAnchors.Length];

		// create the objects
		int loop = Mathf.Min (prefabs.Length, objAnchors.Length);
		for (int i = 0; i < loop; i++) {
			RectTransform anchor = objAnchors [i];
			Vector3 anchorScreenPos = canvas.worldCamera.WorldToScreenPoint (anchor.position);
			anchorScreenPos.z = prefabs[i].transform.position.z; // set the target Z on screen
			Vector3 anchorWorldPos = ui3DCamera.ScreenToWorldPoint (anchorScreenPos);
			anchorWorldPos.z = anchorScreenPos.z; //  give the world coord the same Z as the anchors
			GameObject goItem = GameObject.Instantiate (prefabs[i]);
			goItem.transform.position = anchorWorldPos;
			goItem.transform.SetParent (itemContainer, true);
			items [i] = goItem;

			// initialize the object's position and rotation
			UpdateItemLayout (i);
		}


	}

	/// <summary>
	/// Runs after every Update, so the layout reads anchor positions already moved this frame.
	/// </summary>
	void LateUpdate() {

		for (int i = 0; i < items.Length; i++) {
			if (items [i] == null)
				continue;
			UpdateItemLayout (i);
		}
	}

	void UpdateItemLayout(int i) {
		RectTransform anchor = objAnchors [i];
		// Angle of the anchor-to-pivot vector: with the pivot straight above the anchor, to is (0,
		// 1), angle is 90 and the item gets a Z rotation of -90.
		Vector3 to = pivot.transform.position - anchor.transform.position;
		float angle = Mathf.Atan2 (to.y, to.x) * Mathf.Rad2Deg;

		Vector3 anchorScreenPos = canvas.worldCamera.WorldToScreenPoint (anchor.position);
		anchorScreenPos.z = prefabs [i].transform.position.z; // set the target Z on screen
		Vector3 anchorWorldPos = ui3DCamera.ScreenToWorldPoint (anchorScreenPos);
		anchorWorldPos.z = anchorScreenPos.z; //  give the world coord the same Z as the anchors
		items [i].transform.position = anchorWorldPos;
		items [i].transform.rotation = Quaternion.Euler (0,0,-angle);
	}



	public void OnRotateStart() {
		if (Input.touchCount > 0) {
			foreach (var touch in Input.touches) {
				// If several touches begin in one frame, the last one enumerated is the one
				// tracked.
				if (touch.phase == TouchPhase.Began) {
					rotateFinger = touch.fingerId;
					lastRotatePoint = touch.position;
				}
			}
		}
	}

	public void OnRotateUpdate() {
		Debug.Log ("OnRotateUpdate");
	}

	public void OnRotateStop() {
		if (rotateFinger >= 0) {
			foreach (var touch in Input.touches) {
				if (touch.fingerId == rotateFinger) {
					// Only an ended or cancelled phase releases the tracked finger.
					if (!(touch.phase == TouchPhase.Canceled || touch.phase == TouchPhase.Ended))
						continue;
					rotateFinger = -1;
					Vector2 d = touch.position - this.lastRotatePoint;
					float p = d.y / Screen.height;
				}
			}
		}

	}
}

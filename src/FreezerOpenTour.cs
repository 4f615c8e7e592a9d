using UnityEngine;

public class FreezerOpenTour : MonoBehaviour {
	public float flashSpd;
	private CanvasGroup cg;

	// Use this for initialization
	void Start () {
		cg = GetComponent<CanvasGroup>();
		cg.alpha = 0;
	}
	
	// Update is called once per frame
	void Update () {
		// Absolute sine keeps alpha within 0..1; real time keeps it flashing when paused.
		cg.alpha = Mathf.Abs(Mathf.Sin(Time.realtimeSinceStartup * flashSpd));
	}
}

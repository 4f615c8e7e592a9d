using UnityEngine;

/// <summary>
/// Empty component; it does nothing at runtime.
/// </summary>
public class TestColorChanger : MonoBehaviour {

	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}

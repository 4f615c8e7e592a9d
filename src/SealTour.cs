/*
 * Component with empty Start and Update, adding no behaviour of its own.
 */
using UnityEngine;

public class SealTour : MonoBehaviour {

    void Start () {
		
	}
	
	void Update () {
		
	}
}

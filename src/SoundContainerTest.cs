/*
 * Keyboard test harness for a SoundContainer: A and D start sounds 004 and 005 with the flag true,
 * and S and F stop them. The else-if chain handles at most one key per frame.
 */
using DraveTia;
using UnityEngine;

public class SoundContainerTest : MonoBehaviour {

    public SoundContainer sc;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		if (Input.GetKeyDown(KeyCode.A))
        {
            sc.PlayObjectSound("004",true);
        }
		else if (Input.GetKeyDown(KeyCode.S))
        {
            sc.StopObjectSound("004");
        }
		else if (Input.GetKeyDown(KeyCode.D))
        {
            sc.PlayObjectSound("005",true);
        }
		else if (Input.GetKeyDown(KeyCode.F))
        {
            sc.StopObjectSound("005");
        }
	}
}

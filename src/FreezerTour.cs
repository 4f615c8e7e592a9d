/*
 * Each frame, shows a spin hint at random intervals while freezing, hides it once the rotator
 * moves, and shows an open hint while a completed freezer stays shut.
 */
using UnityEngine;

public class FreezerTour : MonoBehaviour {
	public SpiningIndicator spinInd;
	public GameObject openInd;
	public Freezer freezer;
	public Vector2 spinReminderRange;
	private float spinReminder;
	private float targetSpinReminder;
	private float lastRotation;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		if(freezer.IsFreezing){
			if(spinReminder >= targetSpinReminder){
				targetSpinReminder = Random.Range(spinReminderRange.x , spinReminderRange.y);
				// Starting at -3 adds three seconds, so a target of 7 spins again about 10 seconds
				// later.
				spinReminder = -3;
				spinInd.Spin();
			}
			float currentRotation = freezer.rotator.Rotation;
			if(lastRotation != currentRotation && spinInd.gameObject.activeInHierarchy){
				spinInd.gameObject.SetActive(false);
			}
			lastRotation = currentRotation;
			spinReminder += Time.deltaTime;
		}
		if(freezer.FreezeCompleted && !freezer.IsOpen){
			if(!openInd.activeInHierarchy){
				openInd.SetActive(true);
				SpiningIndicator.ResetVoiceCounter();
			}
		}else if(openInd.activeInHierarchy){
			openInd.SetActive(false);
		}
	}
}

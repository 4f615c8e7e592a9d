using UnityEngine;
using UnityEngine.EventSystems;
using System;
using DG.Tweening;

/// <summary>
/// Turns the object about one axis by a circular drag around the pivot. Only drags in the
/// gestureClockwise direction add to Rotation. A nonzero maxRotation caps Rotation and ends the
/// drag once it is reached.
/// </summary>
public class SpinGestureDetection : MonoBehaviour {

	public enum Axis {
		X,
		Y,
		Z
	}


	public event EventHandler PointerUp;
    public event EventHandler PointerDown;
    public event EventHandler<SpinEventArgs> Rotates;


	public Transform pivot;
	public float radius;
	public bool gestureClockwise;

	public Axis rotationAxis = Axis.Z;

	public float rotationMultiplier = 1.0f;

	public bool doLocalRotation;
	public float maxRotation;

	public bool doSpinScale;
	//====== Touches ======


	// if the touch is pressed or not
	private bool fingerDown = false;

	// the screen position of the pivot
	Vector2 centerPosition;

	// the scale of the world space position in screen space
	float radiusInScreenSpace;
	// the angle of the pivot to the finger when finger was pressed
	float angle;
	// the angle about rotationAxis when finger was pressed
	float initAngle;

	// the angle of the pivot to the finger in the last frame
	private float lastAngle;
	private Vector3 originScale;
	private float rotation;

	private Tween scaleTween;

	public float Rotation {
		get {
			return rotation;
		}
	}

	public void ResetRotation() {
		rotation = 0;
	}

	// Use this for initialization
	void Start () {
		originScale = transform.localScale;
		if (pivot == null) {
			pivot = transform;
		}
		// A zero multiplier would turn nothing for any drag, so zero is treated as 1.
		if (rotationMultiplier == 0f) {
			rotationMultiplier = 1f;
		}
	}
	
	/// <summary>
	/// Releasing here tweens the scale back to originScale and still raises PointerUp for
	/// listeners.
	/// </summary>
	void OnDisable() {
		OnPointerUp (null);
	}

	public void OnPointerDown(PointerEventData eventData) {
		
		fingerDown = true;
		// the position of this gameobject's pivot in screen space
		centerPosition = Camera.main.WorldToScreenPoint(pivot.position);
		// a point offseted from the pivot by the radius, in screen space
		Vector2 tmpPos = Camera.main.WorldToScreenPoint(pivot.position + new Vector3(radius, 0, 0));
		// the length of the radius in screen space
		radiusInScreenSpace = (tmpPos - centerPosition).x;

		// the unclamped angle in degrees the finger touch is relative to the pivot
		angle = Mathf.Atan2(centerPosition.y - Input.mousePosition.y, centerPosition.x - Input.mousePosition.x) * Mathf.Rad2Deg;
		// Seeded with the press angle so the first Update measures from the press, not from a
		// previous drag.
		lastAngle = angle;

		// record the current angle about the chosen axis, as ApplyRotation replaces it
		initAngle = AxisAngle();

		// With a limit, the pop-up scale is skipped once Rotation already sits at maxRotation,
		// because Update releases that press on its first frame.
		if (doSpinScale && (maxRotation == 0 || (maxRotation != 0 && rotation != maxRotation))) {
			// Kill any running scale tween first so two DOScale tweens never drive localScale at
			// once.
			if (scaleTween != null) scaleTween.Kill ();
			scaleTween = transform.DOScale (originScale + Vector3.one * 0.2f, 0.25f);
		}

        if (PointerDown != null)
            PointerDown.Invoke(this, new EventArgs());
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		fingerDown = false;
		if (scaleTween != null) scaleTween.Kill ();
		scaleTween = transform.DOScale (originScale, 0.25f);

        if (PointerUp != null)
            PointerUp.Invoke(this, new EventArgs());
	}

	void Update () {

		// if mouse button is pressed
		if( Input.GetMouseButton (0) ) {
			if (Input.GetMouseButtonDown (0)) {
				Ray ray = Camera.main.ScreenPointToRay (Input.mousePosition);
				RaycastHit hit;
				// The drag starts only when the ray hits within 10 units and the hit transform is
				// this object itself.
				if (Physics.Raycast (ray, out hit, 10f) && hit.transform == this.transform)
					OnPointerDown (null);
			}
		}
		else // if mouse button is released
		{
			if (Input.GetMouseButtonUp (0) && fingerDown == true) {

				// forcely release the finger state
				OnPointerUp (null);
			}
		}

		if (!fingerDown)
			return;


		// in screen space, the vector from finger-to-pivot
		Vector2 tapToCenter = centerPosition - (Vector2) Input.mousePosition;

		// Near the centre, tiny moves swing the angle wildly, so within 20% of the radius the
		// reference is re-based instead of turning. Radius 100 px gives a 20 px dead zone.
		if (tapToCenter.magnitude < radiusInScreenSpace*0.2f) {
			angle = Mathf.Atan2(tapToCenter.y, tapToCenter.x) * Mathf.Rad2Deg;
			initAngle = AxisAngle();
			// Re-based too, so the first move out of the dead zone is measured from here.
			lastAngle = angle;
			return;
		}

		float currentAngle = Mathf.Atan2(tapToCenter.y, tapToCenter.x) * Mathf.Rad2Deg;
		float finalAngle = currentAngle;

		// (for adjusting some angle jump issue)
		if((finalAngle - lastAngle) < -300)
		{
			// Atan2 wraps at ±180, so a step from 179 to -179 reads as -358. Adding 360 makes it
			// +2.
			finalAngle += 360;
		}
		else if((finalAngle - lastAngle) > 300)
		{
			finalAngle -= 360;
		}
		// check if it's valid rotation input
		if((finalAngle - lastAngle > 0 && gestureClockwise) ||
			(finalAngle - lastAngle < 0 && !gestureClockwise) )
		{
			// cumulate the rotation
			rotation += (finalAngle - lastAngle);

			// Pins the object exactly at maxRotation. The equality check at the end of Update then
			// releases the finger.
			if(maxRotation > 0 && rotation > maxRotation)
			{
				rotation = Mathf.Clamp(rotation, 0, maxRotation);
				ApplyRotation(maxRotation);
			}
			else if(maxRotation < 0 && rotation < maxRotation)
			{
				rotation = Mathf.Clamp(rotation, maxRotation, 0);
				ApplyRotation(maxRotation);
			}
			else
			{
				// the gesture's angle offseted from first input
				float gestureAngle = currentAngle - angle;
				// the actual rotation
				float final = initAngle + gestureAngle * rotationMultiplier;

				// finaly, rotate the gameObject
				ApplyRotation (final);

			}
		}
		else
		{
			// recalculate the relation between current point to center
			if (currentAngle - lastAngle != 0) {
				// A move against the allowed direction re-bases angle and initAngle, so a later
				// forward drag starts from here without a jump. Rotates reports only these reverse
				// moves.
				angle = currentAngle;
				initAngle = AxisAngle();

				if (Rotates != null)
					Rotates.Invoke(this, new SpinEventArgs(currentAngle - lastAngle));
			}
		}

		// update the last angle
		lastAngle = currentAngle;

		// if reach limit
		if(maxRotation != 0 && rotation == maxRotation)
		{
			OnPointerUp(null);
		}
	}

	/// <summary>
	/// The Euler angle about rotationAxis, read from local or world rotation per doLocalRotation.
	/// </summary>
	float AxisAngle() {
		Vector3 euler = doLocalRotation ? transform.localRotation.eulerAngles : transform.rotation.eulerAngles;
		return rotationAxis == Axis.X ? euler.x : rotationAxis == Axis.Y ? euler.y : euler.z;
	}

	/// <summary>
	/// Replaces only the chosen axis's Euler angle and keeps the other two as read back from local
	/// or world rotation, per doLocalRotation.
	/// </summary>
	void ApplyRotation(float finalAngle) {
		
		Vector3 euler = doLocalRotation ? transform.localRotation.eulerAngles : transform.rotation.eulerAngles;

		Quaternion quat;
		switch (rotationAxis) {
		case Axis.X:
			quat = Quaternion.Euler (finalAngle, euler.y, euler.z);
			break;
		case Axis.Y:
			quat = Quaternion.Euler (euler.x, finalAngle, euler.z);
			break;
		default:
			quat = Quaternion.Euler (euler.x, euler.y, finalAngle);
			break;
		}

		if (doLocalRotation) transform.localRotation = quat;
		else transform.rotation = quat;

	}
}


public class SpinEventArgs : EventArgs {
	public float angle;

	public SpinEventArgs(float angle) {
		this.angle = angle;
	}
}

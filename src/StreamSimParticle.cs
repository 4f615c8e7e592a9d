/*
 * Moves an object toward target at moveSpd and deactivates it on arrival. With a ParticleSystem it
 * instead stops emitting on arrival, and deactivates only once every particle has died.
 */
using UnityEngine;

public class StreamSimParticle : StreamSimChild {

	public Vector3 target;
	public float moveSpd;

	public bool available
	{
		get;
		private set;
	}


	private ParticleSystem particle;

	void Awake() {
		particle = GetComponent<ParticleSystem> ();
	}

	public void Update() {

		float movement = moveSpd * Time.deltaTime;

		Vector3 dir = target - transform.position;


		if (particle == null) {
			if (dir.magnitude <= movement) {
				transform.position = target;
				gameObject.SetActive (false);
			} else {
				transform.position += dir.normalized * movement;
			}
		} else {
			if (particle.isPlaying) {

				if (dir.magnitude <= movement) {
					transform.position = target;

					// Stop(true) halts child systems too; particles already alive play out until
					// IsAlive reports false.
					particle.Stop (true);

				} else {
					transform.position += dir.normalized * movement;
				}
			} else {
				if (!particle.IsAlive (true)) {
					available = false;
					gameObject.SetActive(false);
				}
			}
		}
	}

}

/*
 * Emits pooled stream particles at emitRate while started. Each spawn takes an object from the
 * pool or instantiates the prefab, then sets it up on a path blended between two waypoint sets by
 * streamIntensity, with random speed, scale and rotation. Particles that switch themselves off
 * return to the pool through their onDisable event.
 */
using UnityEngine;
using System.Collections;
using DraveTia;
using System.Collections.Generic;

public class StreamSim : MonoBehaviour {

	public Waypoints waypointsLittle;
	public Waypoints waypointsMuch;

	public Vector3 biasRange;
	public float moveSpeed;
	public float moveSpdBias;
	public float emitRate;
	public GameObject prefab;
	public float size;
	public float sizeBias;

	[Range(0, 1)]
	public float streamIntensity;

	public float minSize;

	private Queue<StreamSimChild> pool;
	public bool started;

	private float spawnTimeInterval;
	private float spawnTimer;

	void Awake() {
		pool = new Queue<StreamSimChild> ();
	}

	void Update() {

		// Recomputed each frame so emitRate can change at run time; emitRate 10 gives one spawn
		// every 0.1 s.
		spawnTimeInterval = 1f / emitRate;

		if (started) {
			if (spawnTimer < spawnTimeInterval) {
				spawnTimer += Time.deltaTime;
			} else {

				// Emits once per whole interval held in the timer and keeps the remainder, so a
				// long frame can spawn several particles at once.
				while (spawnTimer >= spawnTimeInterval) {
					
					spawnTimer -= spawnTimeInterval;

					StreamSimCurve p = null;
					if (pool.Count <= 0) {
						p = CreateParticle (); 
					} else {
						p = pool.Dequeue () as StreamSimCurve;
					}

					p.gameObject.SetActive (true);

					Vector3 randomBias = new Vector3 (
						                    Random.Range (-biasRange.x, biasRange.x), 
						                    Random.Range (-biasRange.y, biasRange.y), 
						                    Random.Range (-biasRange.z, biasRange.z));

					float s = size + Random.Range (-sizeBias, sizeBias);
					// Scale grows with intensity: size 2, minSize 1 and intensity 0.5 give a
					// factor of 1 + 1 * 0.5 = 1.5.
					s *= (minSize + (size - minSize) * streamIntensity);

					float mSpd = moveSpeed + Random.Range (-moveSpdBias, moveSpdBias);
					p.Setup (waypointsLittle, waypointsMuch, streamIntensity, mSpd, randomBias, s * Vector3.one);
					p.transform.rotation = Random.rotation;
				}

			}
		}
	}

	StreamSimCurve CreateParticle() {
		GameObject goP = Instantiate (prefab);
		goP.transform.SetParent (transform);

		StreamSimCurve sp = goP.GetComponent<StreamSimCurve> ();
		// Deactivating the particle itself, for example at its last waypoint, re-enqueues it; one
		// disabled with the emitter is still in flight and stays out of the pool.
		sp.onDisable += delegate(object obj, System.EventArgs evt) {
			if (!(obj as StreamSimChild).gameObject.activeSelf)
				pool.Enqueue(obj as StreamSimChild);
		};

		return sp;
	}

	public void Toggle() {
		started = !started;
	}
}

/*
 * Searches direct children only and returns the first whose name matches exactly.
 */
using UnityEngine;

// to find a child gameObject by name
public class TransformChildFinder : MonoBehaviour {

	public GameObject GetObject(string name) {
		for (int i = 0; i < transform.childCount; i++) {
			var child = transform.GetChild (i);
			if (child.name == name) {
				return child.gameObject;
			}
		}
		
		Debug.LogError ("No object fount by name: " + name);
		return null;
	}

	public T GetComp<T>(string name) {
		GameObject go = GetObject (name);
		if (go != null) {
			return go.GetComponent<T> ();
		}
		// A missing child gives null for reference types and the zero value otherwise, after
		// GetObject has logged the error.
		return default(T);
	}
}

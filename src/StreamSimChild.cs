/*
 * Raises onDisable whenever the component is disabled, so owners can reclaim it.
 */
using UnityEngine;

public class StreamSimChild : MonoBehaviour {
	public event System.EventHandler onDisable;
	protected virtual void OnDisable() {
		if (onDisable != null)
			onDisable(this, new System.EventArgs());
	}
}

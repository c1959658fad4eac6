/*
 * Invokes onEnter when a collider on the named layer enters the trigger; unless repeat is set,
 * only the first such entry fires it.
 */
using UnityEngine;
using UnityEngine.Events;

public class EventOnTriggerEnter : MonoBehaviour {

	public UnityEvent onEnter = new UnityEvent ();
	public string layer;
	public bool repeat = false;

	private bool activated = false;

	void OnTriggerEnter(Collider other){

		if (activated && !repeat) {
			return;
		}

		if (other.gameObject.layer == LayerMask.NameToLayer (layer)) {
			activated = true;
			if (onEnter != null) {
				onEnter.Invoke ();
			}
		}

	}
}

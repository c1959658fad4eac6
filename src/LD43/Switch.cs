using UnityEngine;
using UnityEngine.Events;

namespace LD43 {
	/// <summary>
	/// Locks while a Block-layer object is on its plate.
	/// </summary>
	public class Switch : MonoBehaviour {

		public LayerObjectCount plate;

		public UnityEvent onLock = new UnityEvent ();
		public UnityEvent onUnlock = new UnityEvent ();

		bool locked = false;

		void Awake(){
			if (plate == null) {
				plate = GetComponent<LayerObjectCount> ();
			}
		}

		void Update () {

			// Events fire once per change: locked while the plate is not free.
			if (locked == plate.isFree) {
				locked = !plate.isFree;

				if (locked) {
					onLock.Invoke ();
				} else {
					onUnlock.Invoke ();
				}
			}
		}
	}
}

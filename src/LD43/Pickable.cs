using UnityEngine;
using UnityEngine.Events;

namespace LD43 {
	public class Pickable : MonoBehaviour {

		public enum GrabType {
			Low,
			Up
		}

		public GrabType grabType;

		public UnityEvent onPick = new UnityEvent ();

		/// <summary>
		/// The Picker holding this object, null when free.
		/// </summary>
		public Picker picker;

		/// <summary>
		/// The holder lets go, so nobody keeps holding an object about to be destroyed.
		/// </summary>
		public void Kill(){
			if (picker != null) {
				picker.Release (Vector3.zero);
			}
		}
	}
}

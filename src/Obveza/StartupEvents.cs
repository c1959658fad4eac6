using UnityEngine;
using UnityEngine.Events;

namespace Obveza {
	/// <summary>
	/// Allow to execute several actions with a single component instead of adding them to many MonoBehaviours.
	/// Note: Use only few instance in all project.
	/// </summary>
	public class StartupEvents : MonoBehaviour {
		public UnityEvent onAwake;
		/// <summary>
		/// Each event fires once in its Unity callback; Awake listeners run before any Start.
		/// </summary>
		public UnityEvent onStart;

		private void Awake() {
			if(onAwake != null) {
				onAwake.Invoke();
			}
		}

		private void Start() {
			if(onStart != null) {
				onStart.Invoke();
			}
		}
	}
}

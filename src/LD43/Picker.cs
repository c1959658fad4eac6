using UnityEngine;
using UnityEngine.Events;

namespace LD43 {
	public class Picker : MonoBehaviour {

		public Transform holdPoint;
		public float reach = 1.5f;
		public float throwSpeed = 6;

		public Pickable pickedObject;

		public UnityEvent onPick = new UnityEvent ();
		public UnityEvent onRelease = new UnityEvent ();

		void Update () {

			// The pick input takes the nearest free Pickable in reach with empty hands, and throws with full ones.
			if (InteractionManager.pick) {
				if (pickedObject == null) {
					Pick (Nearest ());
				} else {
					Release (transform.forward * throwSpeed);
				}
			}
		}

		Pickable Nearest(){

			Pickable nearest = null;

			foreach (Collider c in Physics.OverlapSphere (transform.position, reach)) {
				Pickable p = c.GetComponentInParent<Pickable> ();

				if (p != null && p.picker == null && (nearest == null || Distance (p) < Distance (nearest))) {
					nearest = p;
				}
			}

			return nearest;
		}

		float Distance(Pickable p){
			return Vector3.Distance (transform.position, p.transform.position);
		}

		void Pick(Pickable pickable){

			if (pickable == null) {
				return;
			}

			// Held at the hold point, out of the physics.
			pickable.GetComponent<Rigidbody> ().isKinematic = true;
			pickable.transform.SetParent (holdPoint, true);
			pickable.transform.position = holdPoint.position;

			// Both references are set before the events, since HandIK reads pickedObject.
			pickable.picker = this;
			pickedObject = pickable;

			pickable.onPick.Invoke ();
			onPick.Invoke ();
		}

		/// <summary>
		/// Gives the held object back to physics at this velocity.
		/// </summary>
		public void Release(Vector3 velocity){

			Pickable pickable = pickedObject;
			Rigidbody body = pickable.GetComponent<Rigidbody> ();

			pickable.transform.SetParent (null, true);
			body.isKinematic = false;
			body.velocity = velocity;

			pickable.picker = null;
			pickedObject = null;

			onRelease.Invoke ();
		}
	}
}

/*
 * Calls Kill on any IKillable found on, or above, whatever enters its trigger or collides with it.
 */
using UnityEngine;

namespace LD43 {
	public class KillerCollider : MonoBehaviour {

		void OnTriggerEnter(Collider other){
			Check (other);
		}


		void OnCollisionEnter(Collision collision){
			Check (collision.collider);
		}

		void Check(Collider collider){

			IKillable k = collider.GetComponentInParent <IKillable> ();

			if (k != null) {
				k.Kill ();
			}
		}

	}
}

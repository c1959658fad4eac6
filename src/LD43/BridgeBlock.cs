/*
 * Reacts to collisions with anything that has a Player on it or a parent. The first such hit
 * cracks the block by tilting and thinning it. Any later hit makes its Rigidbody non-kinematic so
 * physics takes over.
 */
using UnityEngine;

namespace LD43 {
	public class BridgeBlock : MonoBehaviour {

		public bool cracked = false;

		void Start () {
			
		}
		
		void Update () {
			
		}

		void OnCollisionEnter(Collision collision){
			Check(collision.collider);
		}


		void Check (Collider collider){

			Player player = collider.GetComponentInParent <Player> ();

			if (player != null) {
				Crack ();
			}
		}

		void Crack(){

			if (!cracked) {
				cracked = true;
				transform.rotation = Quaternion.AngleAxis (Random.Range(-20, 20), transform.forward) * transform.rotation;
				transform.localScale = new Vector3 (1, 1, 0.9f);
			} else {
				GetComponent<Rigidbody> ().isKinematic = false;
			}

		}


	}
}

/*
 * Explode pushes this rigidbody with explosionForce from explosionPoint, using an explosion radius
 * of 5. Bomb calls it, and pressing K calls it directly.
 */
using UnityEngine;

namespace LD43 {
	public class Column : MonoBehaviour {

		public float explosionForce = 100;
		public Transform explosionPoint;

		Rigidbody rigidBody;


		void Awake(){
			rigidBody = GetComponent<Rigidbody> ();
		}

		// Update is called once per frame
		void Update () {

			//Debug
			if (Input.GetKeyDown (KeyCode.K)) {
				Explode ();
			}
		}

		public void Explode(){
			rigidBody.AddExplosionForce (explosionForce, explosionPoint.position, 5);
		}
	}
}

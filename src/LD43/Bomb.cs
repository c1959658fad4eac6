/*
 * Picking the bomb up arms it. After the delay it kills any player holding it, calls Explode on
 * every Column within radius and kills the pickable. One frame later it spawns the explosion
 * prefab and destroys itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace LD43 {
	public class Bomb : MonoBehaviour {

		const float EXPLOSION_DELAY = 5;

		Pickable pickable;
		public Transform explosionPrefab;

		public float radius = 3;

		void Awake(){
			pickable = GetComponent<Pickable> ();

			pickable.onPick.AddListener (() => {
				Boom(EXPLOSION_DELAY);
			});
		}

		public void Boom(float delay){
			StartCoroutine (BoomAnim (delay));
		}

	
		IEnumerator BoomAnim(float delay){

			yield return new WaitForSeconds (delay);

			Collider[] colliders = Physics.OverlapSphere (transform.position, radius);

			if (pickable.picker) {
				pickable.picker.GetComponent<Player> ().Kill ();
			}

			foreach (Collider c in colliders) {

				Column col = c.GetComponentInParent<Column> ();

				if (col != null) {
					col.Explode ();
				}

			}

			pickable.Kill ();

			// The extra frame separates the kill calls from spawning the prefab and destroying
			// this object.
			yield return null;

			Instantiate (explosionPrefab, transform.position, transform.rotation);
			Destroy (gameObject);
		}

	}
}

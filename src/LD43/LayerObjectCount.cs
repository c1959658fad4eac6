/*
 * Tracks which Block-layer objects are inside the trigger, and isFree is true when the list is
 * empty. The Contains checks keep each object listed at most once.
 */
using System.Collections.Generic;
using UnityEngine;

namespace LD43 {
	public class LayerObjectCount : MonoBehaviour {


		List<GameObject> blockInside = new List<GameObject> ();


		public bool isFree{
			get { 
				return blockInside.Count == 0;
			}
		}

		void OnTriggerEnter(Collider other){
			if (other.gameObject.layer == LayerMask.NameToLayer ("Block") && !blockInside.Contains (other.gameObject)) {
				blockInside.Add (other.gameObject);
			}
		}

		void OnTriggerExit(Collider other){
			if (other.gameObject.layer == LayerMask.NameToLayer ("Block") && blockInside.Contains (other.gameObject)) {
				blockInside.Remove (other.gameObject);
			}
		}
	
	}
}

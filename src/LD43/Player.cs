using UnityEngine;
using Obveza.UISystem;

namespace LD43 {
	public class Player : MonoBehaviour, IKillable {

		public SceneLoader sceneLoader;

		bool dead = false;

		/// <summary>
		/// Only the first call counts: input stops and the level restarts.
		/// </summary>
		public void Kill(){

			if (dead) {
				return;
			}

			dead = true;
			GetComponent<Motion> ().enableUserInput = false;
			sceneLoader.ReloadCurrentScene ();
		}
	}
}

using UnityEngine;

namespace LD43 {
	public class Final : MonoBehaviour {

		// Use this for initialization
		void Start () {
			// Switches the cursor to UI interaction mode as soon as this object starts.
			InteractionManager.SetCursorMode (InteractionManager.CursorMode.UIInteraction);
		}

	}
}

using UnityEngine;

namespace LD43 {
	/// <summary>
	/// The play inputs, read from the engine's Input each time they are asked for, and the cursor mode.
	/// </summary>
	public static class InteractionManager {

		public enum CursorMode {
			GameInteraction,
			UIInteraction
		}

		/// <summary>
		/// x yaws the player, y pitches the camera.
		/// </summary>
		public static Vector2 mouseDelta {
			get { return new Vector2 (Input.GetAxis ("Mouse X"), Input.GetAxis ("Mouse Y")); }
		}

		/// <summary>
		/// x sideways, z forward.
		/// </summary>
		public static Vector3 axisValue {
			get { return new Vector3 (Input.GetAxis ("Horizontal"), 0, Input.GetAxis ("Vertical")); }
		}

		public static bool isMoving {
			get { return axisValue != Vector3.zero; }
		}

		/// <summary>
		/// True only on the frame the button goes down.
		/// </summary>
		public static bool jump {
			get { return Input.GetButtonDown ("Jump"); }
		}

		public static bool pick {
			get { return Input.GetMouseButtonDown (0); }
		}

		/// <summary>
		/// UI interaction frees and shows the cursor; game interaction locks and hides it.
		/// </summary>
		public static void SetCursorMode(CursorMode mode){
			bool ui = mode == CursorMode.UIInteraction;

			Cursor.lockState = ui ? CursorLockMode.None : CursorLockMode.Locked;
			Cursor.visible = ui;
		}
	}
}

using UnityEngine;
using UnityEngine.Events;

namespace Obveza.UISystem {
	/// <summary>
	/// Manages all pause features, such as playing and halting time. Only one can exist in the current scene.
	/// </summary>
	public class PauseManager : MonoBehaviour {
		#region Variables

		//Pause events
		public UnityEvent onPause;					//Fires when pause function is called
		public UnityEvent onResume;					//Fires when resume function is called

		//Private
		private static bool m_inPause;				//True if the current scene is in a pause state

		#endregion

		#region Properties

		/// <summary>
		/// Determines if the game is paused.
		/// </summary>
		/// <value><c>true</c> if in pause; otherwise, <c>false</c>.</value>
		public static bool inPause {
			get {
				return m_inPause;
			}
		}

		#endregion

		public static PauseManager instance = null;			//PauseManager reference

		/// <summary>
		/// Singleton initialization.
		/// </summary>
		private void Awake() {
			// The last one to awake wins; an earlier instance is overwritten without a check.
			instance = this;

			//Reset pause state
			m_inPause = false;
			// Time.timeScale carries over between scenes, so a scene loaded from pause would
			// otherwise start frozen.
			Time.timeScale = 1;
		}

		/// <summary>
		/// Pause the game or exit from a pause state.
		/// Use only this function to toggle a pause state via event.
		/// </summary>
		/// <param name="inPause">If set to <c>true</c> in pause.</param>
		public void Pause(bool inPause) {		
			//Launch events
			if(inPause) {
				if(onPause != null) {
					onPause.Invoke();
				}
			}
		    else {
				if(onResume != null) {
					onResume.Invoke();
				}
			}

			//Set state
			if(inPause) {
				// Zero stops Time.deltaTime, and with it anything driven by it, such as the
				// subtitle timer and audio fades.
				Time.timeScale = 0;
			}
		    else {
				Time.timeScale = 1;
			}

			m_inPause = inPause;
		}

		/// <summary>
		/// Pauses the game or exits from a pause state. The action performed depends on the current pause state.
		/// </summary>
		public void TogglePause() {
			Pause(!m_inPause);
		}
	}
}

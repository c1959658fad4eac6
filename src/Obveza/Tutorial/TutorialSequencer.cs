using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Obveza.Tutorial {
	/// <summary>
	/// Manages a sequence of tutorials, executing them one after the other according to the specified order.
	/// The current tutorial moves ahead when triggered by an external script.
	/// </summary>
	public class TutorialSequencer : MonoBehaviour {
		public List<TutorialBlock> tutorials;										//Tutorials list in order of execution

		/// <summary>
		/// Serialized so a sequence can begin at a later index set in the inspector.
		/// </summary>
		[SerializeField]
		private int currentTutorial = 0;											//Current tutorial into the list
		[SerializeField]
		private float waitBetweenTutorialActivation = 0.5f;							//Time interval (seconds) between the deactivation and activation of different tutorials
		private bool tutorialCompleted;												//True if the sequence of tutorials ends with success
		/// <summary>
		/// Blocks NextTutorial while a switch coroutine is running, so quick repeated calls advance
		/// only one step.
		/// </summary>
		private bool inTutorialSwitch;												//True if the system is deactivating and activating functions to switch the current tutorial

		[Header("Events")]
		public UnityEvent onTutorialsCompleted = new UnityEvent();					//Fires when tutorials are ended

		private void Start() {
			//Start from the first or a specified index tutorial
			SetTutorial(currentTutorial);
		}

		/// <summary>
		/// Sets and display information from the tutorial indexed in the list.
		/// </summary>
		/// <param name="index">Index of the tutorial into the list.</param>
		public void SetTutorial(int index) {
			//Check bounds for input value to avoid errors
			if(index >= 0 && index < tutorials.Count) {
				//Display tutorial's information
				tutorials[index].StartTutorial();
			}
			else {
				Debug.Log("Tutorial index undefined.");
			}
		}

		/// <summary>
		/// Hides the current tutorial and passes to the next one.
		/// </summary>
		public void NextTutorial() {
			if(!inTutorialSwitch) {
				StartCoroutine(NextTutorialAnim());
			}
		}

		/// <summary>
		/// Changes focus from a tutorial to another.
		/// </summary>
		/// <returns>The tutorial animation.</returns>
		private IEnumerator NextTutorialAnim() {
			//Disable current tutorial
			inTutorialSwitch = true;
			// Hiding happens before the wait so the outgoing tutorial can finish its animation.
			tutorials[currentTutorial].HideTutorial();

			//Wait end of current tutorial animation and activation of another tutorial
			yield return new WaitForSeconds(waitBetweenTutorialActivation);

			//Go ahead in the list
			if(currentTutorial < tutorials.Count - 1) {
				currentTutorial = currentTutorial + 1;

				//Enable next tutorial
				SetTutorial(currentTutorial);
			}
			else if(!tutorialCompleted) {				//No more tutorials
				tutorialCompleted = true;

				if(onTutorialsCompleted != null) {
					onTutorialsCompleted.Invoke();
				}
			}

			inTutorialSwitch = false;
		}
	}
}

using UnityEngine;
using UnityEngine.Events;

namespace Obveza.Tutorial {
	/// <summary>
	/// An individual step of a tutorial sequence.
	/// </summary>
	public class TutorialBlock : Task {
		private bool m_inExecution;											//True if the tutorial is in execution

		public UnityEvent onTutorialStart = new UnityEvent();				//Fires when the tutorial is activated
		public UnityEvent onTutorialStop = new UnityEvent();				//Fires when the tutorial is deactivated

		/// <summary>
		/// Determines if the tutorial is in execution.
		/// </summary>
		/// <value><c>true</c> if the tutorial is in execution; otherwise, <c>false</c>.</value>
		public bool inExecution {
			get {
				return m_inExecution;
			}
			// Start and stop events fire only on a real change of state, never when setting the
			// same value again.
			protected set {
				bool temp = m_inExecution;
				m_inExecution = value;

				//Check and fires events when tutorial execution changes state
				if(!m_inExecution && temp) {
					if(onTutorialStop != null) {
						onTutorialStop.Invoke();
					}
				}
				else if(m_inExecution && !temp) {
					if(onTutorialStart != null) {
						onTutorialStart.Invoke();
					}
				}
			}
		}

		/// <summary>
		/// Starts and displays the information for the tutorial.
		/// </summary>
		public virtual void StartTutorial() {
			// The setter fires onTutorialStart on a false to true change.
			inExecution = true;
		}

		/// <summary>
		/// Stops and deactivate the tutorial.
		/// </summary>
		public virtual void HideTutorial() {
			// The setter fires onTutorialStop when a running tutorial is hidden.
			inExecution = false;
		}

		/// <summary>
		/// Determine consequences triggered when the completion state changes from false to true.
		/// </summary>
		protected override void CompletionConsequences() {
			//Do nothing
		}
	}
}

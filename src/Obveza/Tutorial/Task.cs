using UnityEngine;
using UnityEngine.Events;

namespace Obveza.Tutorial {
	/// <summary>
	/// Anything that can be fulfilled, and can be connected to a tutorial.
	/// </summary>
	public abstract class Task : MonoBehaviour {
		private bool m_isComplete;													//True if the task is completed

		public UnityEvent onComplete = new UnityEvent();							//Fires when the task is completed

		/// <summary>
		/// Determines if the task is completed.
		/// </summary>
		/// <value><c>true</c> if the task is completed; otherwise, <c>false</c>.</value>
		public bool isComplete {
			get {
				return m_isComplete;
			}
			// Once true the value is locked; later writes, even false, are ignored.
			set {
				//Type of consequences based on the completed (or not) state
				if(!m_isComplete) {
					m_isComplete = value;
					// Runs on any first write, including a write of false, before the event fires.
					CompletionConsequences();

					// The event fires only on the false to true transition.
					if(m_isComplete && onComplete != null) {
						onComplete.Invoke();
					}
				}
			}
		}

		/// <summary>
		/// Determine consequences triggered when the completion state changes from false to true.
		/// </summary>
		protected abstract void CompletionConsequences();
	}
}

using UnityEngine;

namespace Obveza.Tutorial {
	/// <summary>
	/// A tutorial block that requires the fulfillment of a task to be completed.
	/// </summary>
	public class SingleTaskTutorial : TutorialBlock {
		[Header("Task Properties")]
		public Task task;						//The task that must be completed to complete this tutorial
		/// <summary>
		/// When off, the task object starts inactive and something else has to enable it.
		/// </summary>
		public bool enableTaskAtStartup;		//If this option is enabled, the task will be initialized at startup

		private void Awake() {
			//Initialize the task (if it exists)
			if(task) {
				task.gameObject.SetActive(enableTaskAtStartup);
			}
		}

		/// <summary>
		/// Each call adds a new listener, so starting the same block twice registers the completion
		/// twice.
		/// </summary>
		public override void StartTutorial() {
			base.StartTutorial();

			//When the task is completed, also this tutorial becomes completed
			if(task) {
				// Completion is one way, since Task ignores further sets once complete.
				task.onComplete.AddListener(() => isComplete = true);
			}
		}

		protected override void CompletionConsequences() {
			base.CompletionConsequences();
		}
	}
}

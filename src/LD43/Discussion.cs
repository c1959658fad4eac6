/*
 * Steps through a list of TalkItems, hiding the previous speaker's balloon and making the next
 * speaker talk. One more step after the last item invokes onFinish.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace LD43 {
	public class Discussion : MonoBehaviour {

		public int index = -1;

		public List<TalkItem> discussion;

		bool started = false;
		bool finished = false;

		public UnityEngine.Events.UnityEvent onFinish = new UnityEngine.Events.UnityEvent ();


		void Update() {
			
			// Clicks only advance the talk after StartDiscussion, which shows the first item
			// itself.
			if (started && Input.GetMouseButtonDown (0)) {
				NextTalk ();
			}

		}

		public void StartDiscussion(){
			NextTalk ();
			started = true;
		}

		public void NextTalk(){

			if (finished) {
				return;
			}
		
			index++;

			// Reaching Count means every item has been shown; finished then blocks further steps,
			// so onFinish cannot fire twice.
			if (index == discussion.Count) {

				finished = true;

				if (onFinish != null) {
					onFinish.Invoke ();
				}

			} else {

				if (index > 0) {
					discussion [index - 1].fella.Hide ();
				}

				discussion [index].fella.Talk (discussion [index].message);

			}
		}

		[System.Serializable]
		public class TalkItem {
			public Fella fella;
			public string message;

		}

	
	}
}

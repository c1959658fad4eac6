/*
 * Triggers the talk and balloon animations and shows the message text; Hide only triggers the
 * balloon's hide animation.
 */
using UnityEngine;
using TMPro;

namespace LD43 {
	public class Fella : MonoBehaviour {

		public Animator fellaAnimator;
		public Animator baloonAnimator;
		public TextMeshProUGUI text;

		public void Talk(string message){
			
			fellaAnimator.SetTrigger ("Talk");
			baloonAnimator.SetTrigger ("Show");

			text.text = message;
		}

		public void Hide(){
			baloonAnimator.SetTrigger ("Hide");
		}
	}
}

using UnityEngine;
using Obveza;

namespace LD43 {
	/// <summary>
	/// Shows the notifications of the scene's senders as subtitles.
	/// </summary>
	public class NotificationReceiver : MonoBehaviour {

		public SubtitleManager subtitleManager;

		public void ShowNotification(string message){
			subtitleManager.ShowSubtitle (message);
		}
	}
}

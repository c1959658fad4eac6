/*
 * At start, if notificationAtStartup isn't empty, waits delay seconds and then sends it.
 * SendNotification forwards a message to a NotificationReceiver found in the scene, caching it
 * once found, and does nothing if there is none.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


namespace LD43 {
	public class NotificationSender : MonoBehaviour {

		NotificationReceiver m_notificationReceiver;

		public string notificationAtStartup;
		public float delay;

		public NotificationReceiver notificationReceiver{
			get { 

				if (m_notificationReceiver == null) {
					m_notificationReceiver = GameObject.FindObjectOfType <NotificationReceiver> ();
				}

				return m_notificationReceiver;
			}
		}

		IEnumerator Start(){

			if (notificationAtStartup != string.Empty) {	
			
				yield return new WaitForSeconds (delay);

				SendNotification (notificationAtStartup);
			}

		}

		public void SendNotification(string message){
			
			if (notificationReceiver) {
				notificationReceiver.ShowNotification (message);
			}

		}
	}
}

using System.Collections;
using UnityEngine;

namespace Obveza.CameraSystem {
	/// <summary>
	/// Moves the camera it directs from shot to shot.
	/// </summary>
	public class CameraDirector : MonoBehaviour {
		public Transform cameraTransform;							//The directed camera
		public float transitionTime = 1;							//Seconds to reach a shot when not immediate

		private CameraShot currentShot;								//Last requested shot; an older transition stops when it changes

		/// <summary>
		/// Puts the camera at the shot at once, or eases it there over transitionTime.
		/// </summary>
		public void ChangeCameraShot(CameraShot shot, bool immediate) {
			currentShot = shot;

			if(immediate) {
				cameraTransform.position = shot.transform.position;
				cameraTransform.rotation = shot.transform.rotation;
			}
			else {
				StartCoroutine(Transition(shot));
			}
		}

		private IEnumerator Transition(CameraShot shot) {
			Vector3 startPosition = cameraTransform.position;
			Quaternion startRotation = cameraTransform.rotation;
			float alpha = 0;

			while(alpha < 1 && currentShot == shot) {
				alpha = Mathf.Clamp01(alpha + Time.deltaTime / transitionTime);

				cameraTransform.position = Vector3.Lerp(startPosition, shot.transform.position, Mathf.SmoothStep(0, 1, alpha));
				cameraTransform.rotation = Quaternion.Lerp(startRotation, shot.transform.rotation, Mathf.SmoothStep(0, 1, alpha));

				yield return null;
			}
		}
	}
}

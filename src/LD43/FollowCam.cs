/*
 * Orbit camera for target. It casts a sphere from a point above the target along a direction set
 * by a mouse-driven pitch, and eases its distance toward the first hit on layerMask, widening it
 * when the target moves fast. A set overridePlace blends the result toward that shot's pose by
 * alpha. In the editor it runs without playing and uses targetDistance directly.
 */
using UnityEngine;

namespace LD43 {
	[ExecuteInEditMode]
	public class FollowCam : MonoBehaviour {

		new Transform transform;

		public Transform target;

		public float targetDistance = 6.1f;
		public float targetAngleAlpha = 0.75f;
		public Vector2 targetAngles = new Vector2(-50, 45);
		public float lookOffset = 2.43f;
		public float lookOffsetForward = 0.25f;

		public float maxSpeed = 3;
		public float speedMultiplier = 0.5f;

		float safeDistance; //Realtime distance. 

		Vector3 oldTargetPosition;
		public Obveza.CameraSystem.CameraShot overridePlace;

		public float alpha;
		float speed;

		public LayerMask layerMask;

		void Awake(){
			transform = GetComponent <Transform> ();

			safeDistance = targetDistance;

			if (target) {
				oldTargetPosition = target.position;
			}

		}

		public void CalculatePosition(){

			if (!target) {
				return;
			}

			if (!transform) {
				transform = GetComponent <Transform> ();
			}

			// speed is a smoothed estimate of how far the target moves per second, taken from this
			// frame's position change.
			speed = Mathf.Lerp (speed, Vector3.Distance (oldTargetPosition, target.position) / Time.deltaTime, Time.deltaTime * 1);
			oldTargetPosition = target.position;

			// Moving the mouse up lowers targetAngleAlpha, which picks the pitch between
			// targetAngles.x and targetAngles.y.
			targetAngleAlpha = Mathf.Clamp01 (targetAngleAlpha - InteractionManager.mouseDelta.y * 0.03f);

			Vector3 targetPosition = target.position + transform.up * lookOffset + target.forward * lookOffsetForward;

			Vector3 lookDirection = Quaternion.AngleAxis (Mathf.Lerp (targetAngles.x, targetAngles.y, targetAngleAlpha), target.right) * -target.forward;
			Ray ray = new Ray (targetPosition, lookDirection);
			RaycastHit hit;

			float computedDistance = 0;

			if (Physics.SphereCast (ray, 0.2f, out hit, targetDistance, layerMask)) {
				computedDistance = hit.distance;
			} else {
				computedDistance = targetDistance;
			}

			// Pulling in uses rate 20 and pushing out uses rate 4, so blocked views close fast.
			// For example, at maxSpeed with speedMultiplier 0.5, the goal is 1.5 times the cast
			// distance.
			safeDistance = Mathf.Lerp (safeDistance, computedDistance * (1 + Mathf.InverseLerp (0, maxSpeed, speed) * speedMultiplier), Time.deltaTime * (safeDistance < computedDistance ? 4 : 20));

			transform.position = targetPosition + lookDirection * (Application.isPlaying ? safeDistance : targetDistance);

			transform.rotation = Quaternion.LookRotation (-lookDirection, target.up);
		
			alpha = Mathf.Clamp01 (alpha);

			if (overridePlace) {
				transform.position = Vector3.Lerp (transform.position, overridePlace.transform.position, Mathf.SmoothStep (0, 1, alpha));
				transform.rotation = Quaternion.Lerp (transform.rotation, overridePlace.transform.rotation, Mathf.SmoothStep (0, 1, alpha));
			}

		}

		void Update(){
			
			CalculatePosition ();
			
		}
	
	}
}

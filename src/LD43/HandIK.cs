/*
 * Drives both hands of the Animator toward target transforms with IK. Picker events call SetPick,
 * which turns the grab on or off and chooses the top or bottom targets from the held object's grab
 * type. Update ramps alpha toward 1 or 0 over duration seconds. OnAnimatorIK applies the targets
 * with a smoothstepped weight, placing elbow hints on either side of the body.
 */
using UnityEngine;

namespace LD43 {
	public class HandIK : MonoBehaviour {

		public bool inGrab = true;
		public bool top = true;
		public float duration = 0.8f;

		Animator animator;

		public Transform leftHandTarget_top;
		public Transform rightHandTarget_top;
		public Transform leftHandTarget_bottom;
		public Transform rightHandTarget_bottom;

		/// <summary>
		/// The top flag selects the target pair, so both hands switch together.
		/// </summary>
		Transform leftHandTarget {
			get {
				if (top) {
					return leftHandTarget_top;
				} else {
					return leftHandTarget_bottom;
				}
			}
		}

		Transform rightHandTarget {
			get {
				if (top) {
					return rightHandTarget_top;
				} else {
					return rightHandTarget_bottom;
				}
			}
		}

		public float alpha;
		public Picker picker;


		void Awake(){
			animator = GetComponent <Animator> ();

			picker.onPick.AddListener (() => {
				SetPick();
			});

			picker.onRelease.AddListener (() => {
				SetPick();
			});
		}

		void Update () {

			if (inGrab) {
				// With duration 0.8, a full ramp from 0 to 1 takes 0.8 seconds.
				alpha += Time.deltaTime / duration;
			}else{
				alpha -= Time.deltaTime / duration;
			}

			alpha = Mathf.Clamp01 (alpha);

		}

		void SetPick(){

			if(picker.pickedObject != null){

				// A picked object whose grab type is neither Low nor Up leaves the grab state
				// unchanged.
				if (picker.pickedObject.grabType == Pickable.GrabType.Low) {
					SetGrabValue (true, false);
				} 

				if (picker.pickedObject.grabType == Pickable.GrabType.Up) {
					SetGrabValue (true, true);
				}

			} else {
				SetGrabValue (false, false);
			}
		}

		public void SetGrabValue(bool grab, bool top){
			inGrab = grab;
			this.top = top;
		}

		void OnAnimatorIK(int layerIndex){

			animator.SetIKPosition (AvatarIKGoal.LeftHand, leftHandTarget.position);
			animator.SetIKRotation (AvatarIKGoal.LeftHand, leftHandTarget.rotation);

			animator.SetIKHintPosition (AvatarIKHint.LeftElbow, transform.position - transform.right);
			animator.SetIKHintPosition (AvatarIKHint.RightElbow, transform.position + transform.right);

			animator.SetIKPosition (AvatarIKGoal.RightHand, rightHandTarget.position);
			animator.SetIKRotation (AvatarIKGoal.RightHand, rightHandTarget.rotation);

			animator.SetIKPositionWeight (AvatarIKGoal.LeftHand, Mathf.SmoothStep (0, 1, alpha));
			animator.SetIKPositionWeight (AvatarIKGoal.RightHand, Mathf.SmoothStep (0, 1, alpha));
			animator.SetIKHintPositionWeight (AvatarIKHint.LeftElbow, Mathf.SmoothStep (0, 1, alpha));
			animator.SetIKHintPositionWeight (AvatarIKHint.RightElbow, Mathf.SmoothStep (0, 1, alpha));

		}

	}
}

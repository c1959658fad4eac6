/*
 * Moves mainTransform from its start position by elevation along world up while locked is true,
 * and back again when it is false. Each full move takes speed seconds and is smoothstepped. The
 * switch's lock event sets locked to false, and its unlock event sets it to true.
 */
using UnityEngine;

namespace LD43 {
	public class Mechanism : MonoBehaviour {

		[Header("Links")]
		public Transform mainTransform;
		public Switch controlSwitch;

		Vector3 startPosition;

		[Header("Properties")]
		public float elevation = -0.2f;
		public float speed = 0.5f;

		float alpha;

		bool m_locked;

		public bool locked{
			get { return m_locked; }
			set { m_locked = value; }
		}

		void Awake(){

			// Falls back to this object's own transform when none is linked.
			if (mainTransform == null) {
				mainTransform = GetComponent <Transform> ();
			}

			startPosition = mainTransform.position;

			if (controlSwitch != null) {
				controlSwitch.onLock.AddListener (() => {
					locked = false;
				});
	
				controlSwitch.onUnlock.AddListener (() => {
					locked = true;
				});

			}

		}

		void Update () {

			if (locked) {
				alpha += Time.deltaTime / speed;
			} else {
				alpha -= Time.deltaTime / speed;
			}

			alpha = Mathf.Clamp01 (alpha);

			mainTransform.position = startPosition + Vector3.up * elevation * Mathf.SmoothStep (0, 1, alpha);

		}

		void OnDrawGizmosSelected(){
			Debug.DrawLine (transform.position, transform.position + Vector3.up * elevation);
		}
	}
}

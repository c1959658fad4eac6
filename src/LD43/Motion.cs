/*
 * Rigidbody character controller. Update smooths input into motionSpeed, turns the body and tilts
 * camPivot from mouse movement, checks the ground with a downward sphere cast and applies jumps.
 * FixedUpdate moves the body along the camera's flattened forward and right. While airborne, it
 * adds extra upward force and switches to the jump physics material.
 */
using UnityEngine;

namespace LD43 {
	public class Motion : MonoBehaviour {

		new Rigidbody rigidbody;
		new Transform transform;

		public float maxSpeed;
		public float motionSmooth = 8;

		public float rotationSpeed;

		Vector3 motionSpeed;

		public float jumpForce;

		bool m_grounded;
		bool m_enableUserInput = true;

		public float additionalGravity;

		Transform mainCamera;

		public PhysicMaterial normalMaterial;
		public PhysicMaterial jumpMaterial;

		public Collider mainCollider;

		public Transform camPivot;

		float camVerticalAngle;
		public Vector2 angles = new Vector2(-20, 20);

		int layerMask;

		/// <summary>
		/// A disabled component always reports grounded, whatever the last cast found.
		/// </summary>
		public bool grounded {
			get {
				if (!this.enabled) {
					return true;
				}
				return m_grounded;
			}
			set { 
				m_grounded = value; 
			}
		}

		Vector3 forwardDirection {
			get {

				Vector3 forward = mainCamera.forward;
				forward.y = 0;

				return forward.normalized;
			}
		}

		Vector3 rightDirection {
			get {

				Vector3 right = mainCamera.right;
				right.y = 0;

				return right.normalized;
			}
		}

		public bool enableUserInput{
			get { return m_enableUserInput; }
			set { 
				// Raising mass to 200 while input is off makes the body much harder for other
				// bodies to push.
				rigidbody.mass = value ? 1 : 200;
				m_enableUserInput = value; }
		}

		// Use this for initialization
		void Awake () {
			rigidbody = GetComponent <Rigidbody> ();
			transform = GetComponent <Transform> ();
			mainCamera = Camera.main.GetComponent <Transform> ();

			// The Water and Ignore Raycast layers are cleared from the mask so the ground check
			// passes through them.
			layerMask = ~(1 << LayerMask.NameToLayer ("Water") | 1 << LayerMask.NameToLayer ("Ignore Raycast"));

		}

		// Update is called once per frame
		void Update () {

			if (InteractionManager.isMoving && enableUserInput) {
				motionSpeed = Vector3.Lerp (motionSpeed, InteractionManager.axisValue, Time.deltaTime * motionSmooth);
			} else {
				motionSpeed = Vector3.Lerp (motionSpeed, Vector3.zero, Time.deltaTime * toZeroSmooth);
			}

			if (enableUserInput) {
				transform.rotation = Quaternion.AngleAxis (InteractionManager.mouseDelta.x * rotationSpeed, transform.up) * transform.rotation;

				camVerticalAngle -= InteractionManager.mouseDelta.y * rotationSpeed;
				camVerticalAngle = Mathf.Clamp (camVerticalAngle, angles.x, angles.y);

				camPivot.localRotation = Quaternion.AngleAxis (camVerticalAngle, Vector3.right);
			}

			// The cast starts one unit up and travels 1.1 units, so the 0.3-radius sphere reaches
			// 0.4 below the origin.
			Ray ray = new Ray (transform.position + transform.up * 1, -transform.up * 1.1f);
			RaycastHit hit;

			grounded = Physics.SphereCast (ray, 0.3f, out hit, 1.1f, layerMask);

			if (enableUserInput && grounded && InteractionManager.jump) {

				// Zeroing the vertical speed first makes each jump the same whether the body was
				// rising or falling.
				Vector3 velocity = rigidbody.velocity;
				velocity.y = 0;
				rigidbody.velocity = velocity;

				rigidbody.AddForce (transform.up * jumpForce * rigidbody.mass);
			}

		}

		public float toZeroSmooth = 8;

		void FixedUpdate(){

			Vector3 currentVerticalSpeed = Vector3.Project (rigidbody.velocity, transform.up);
			// Multiplying by fixedDeltaTime turns maxSpeed into a per-second speed applied as a
			// per-step offset.
			Vector3 speed = (forwardDirection * motionSpeed.z + rightDirection * motionSpeed.x) * maxSpeed * Time.fixedDeltaTime;

			rigidbody.MovePosition (transform.position + speed);

			if (!grounded) {
				rigidbody.AddForce (Vector3.up * additionalGravity);
				mainCollider.material = jumpMaterial;
			} else {
				mainCollider.material = normalMaterial;
			}

		}

	}
}

/*
 * When the object enters a Water-layer trigger, it switches off physics and removes any Pickable.
 * Each frame after that, it eases toward a point offset above the water surface, wobbling on two
 * sine-driven axes around the rotation it had when it entered.
 */
using UnityEngine;

public class Floater : MonoBehaviour {

	bool inWater;
	public float xSpeed = 5;
	public float ySpeed = 3;
	public float amplitude = 10;
	Vector3 targetPosition;
	Quaternion inRotation;
	new Rigidbody rigidbody;
	float offset = 1;

	void Update () {

		if (rigidbody == null) {
			rigidbody = GetComponent<Rigidbody> ();
		}

		// Making the body kinematic stops physics from fighting the direct position and rotation
		// writes below.
		if (inWater && rigidbody) {
			rigidbody.isKinematic = true;

			transform.position = Vector3.Lerp (transform.position, targetPosition + Vector3.up * offset, Time.deltaTime * 5);
			transform.rotation = Quaternion.Lerp (transform.rotation, FloatRotation () * inRotation, Time.deltaTime * 5);
		}

	}


	//Call only for the first time.
	public void SetPosition(float waterLevel, Quaternion rotation){

		targetPosition = transform.position;
		targetPosition.y = waterLevel;

		inRotation = rotation;
	}
		
	/// <summary>
	/// The inWater check means only the first water entry records the target, so later entries
	/// don't reset it.
	/// </summary>
	void OnTriggerEnter(Collider other){

		if(!inWater && other.gameObject.layer == LayerMask.NameToLayer("Water")){
			
			inWater = true;
			SetPosition (other.transform.position.y, transform.rotation);

			LD43.Pickable p = GetComponent <LD43.Pickable >();

			if (p != null) {
				Destroy (p);
			}
		}
	}


	Quaternion FloatRotation(){

		float angleX = Mathf.Sin (Time.time * xSpeed) * amplitude;
		float angleY = Mathf.Sin (Time.time * ySpeed) * amplitude;

		Quaternion q = Quaternion.AngleAxis (angleX, Vector3.right) * Quaternion.AngleAxis (angleY, Vector3.forward);
	
		return q;

	}

}

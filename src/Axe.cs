using UnityEngine;

public class Axe : MonoBehaviour {

	float alphaRotation;
	Quaternion startRotation;
	public float speed = 1;
	public float amplitude = 20;

	void Start () {
		startRotation = transform.rotation;
	}

	void Update () {
		
		// Angle swings between -amplitude and +amplitude degrees; speed scales the sine rate.
		float angle = Mathf.Sin (Time.time * speed) * amplitude;

		// Swings about the placed right axis, keeping the placed orientation.
		transform.rotation = startRotation * Quaternion.AngleAxis (angle, Vector3.right);
	}
}

using UnityEngine;

public class Axe : MonoBehaviour {

	float alphaRotation;
	public float speed = 1;
	public float amplitude = 20;

	void Start () {
		
	}

	void Update () {
		
		// Angle swings between -amplitude and +amplitude degrees; speed scales the sine rate.
		float angle = Mathf.Sin (Time.time * speed) * amplitude;

		transform.rotation = Quaternion.AngleAxis (angle, transform.right);
	}
}

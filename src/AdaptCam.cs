/*
 * Each frame, moves toAdapt along the line from mainCam toward it. A 0.2-radius sphere cast pulls
 * it in to the first hit; with no hit, it stays at the distance measured in Awake.
 */
using UnityEngine;

public class AdaptCam : MonoBehaviour {

	public Transform mainCam;
	public Transform toAdapt;
	float maxDistance;

	void Awake(){
		maxDistance = Vector3.Distance (mainCam.position, toAdapt.position);
	}

	void Update () {
		Vector3 deltaP = toAdapt.position - mainCam.position;
		RaycastHit hit;

		if (Physics.SphereCast (mainCam.position, 0.2f, deltaP, out hit, maxDistance)) {
			toAdapt.position = mainCam.position + deltaP.normalized * hit.distance;
		} else {
			toAdapt.position = mainCam.position + deltaP.normalized * maxDistance;
		}
	}
}

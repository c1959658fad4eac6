using UnityEngine;

namespace Obveza.CameraSystem {
	/// <summary>
	/// A camera placement: its transform is where the camera goes.
	/// </summary>
	public class CameraShot : MonoBehaviour {
	}
}

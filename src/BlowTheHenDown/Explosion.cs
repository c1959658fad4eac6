/*
 * Fades the light from its starting intensity to zero over lightDecayTime, then destroys the whole
 * object once explosionDuration has passed.
 */
using UnityEngine;

namespace BlowTheHenDown {
	public class Explosion : MonoBehaviour {

		const float EXPLOSION_AREA = 2.5f;

		public Light light;
		[Header("Parameters")]
		public float explosionDuration = 2;
		public float lightDecayTime = 2;

		float timer;
		float startLightIntensity;

		void Awake(){
			startLightIntensity = light.intensity;
		}

		void Update () {


			timer += Time.deltaTime;

			// For example, timer 1 with lightDecayTime 2 gives alpha 0.5 and half intensity; the
			// clamp holds the light at zero after that.
			float alpha = Mathf.Clamp01 (timer / lightDecayTime);

			light.intensity = startLightIntensity * Mathf.SmoothStep (1, 0, alpha);

			if (timer > explosionDuration) {
				Destroy (this.gameObject);
			}
		}

	}
}

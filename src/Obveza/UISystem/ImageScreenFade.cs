using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Obveza.UISystem {
	/// <summary>
	/// Draws the fade with a full-screen UI Image in fadeColor.
	/// </summary>
	public class ImageScreenFade : ScreenFade {
		public Image image;										//Full-screen image over the view

		public override WaitForSeconds In(bool fadeVolume = true) {
			StartFade(0);
			return base.In(fadeVolume);
		}

		public override WaitForSeconds Out(bool fadeVolume = true) {
			StartFade(1);
			return base.Out(fadeVolume);
		}

		private void StartFade(float finalAlpha) {
			if(gameObject.activeInHierarchy) {
				StartCoroutine(Fade(finalAlpha));
			}
		}

		/// <summary>
		/// Takes the image's alpha from its current value to finalAlpha over fadeTime.
		/// </summary>
		private IEnumerator Fade(float finalAlpha) {
			float startAlpha = image.color.a;
			float alpha = 0.0f;

			while(alpha < 1) {
				alpha = Mathf.Clamp01(alpha + Time.deltaTime / fadeTime);

				Color color = fadeColor;
				color.a = Mathf.Lerp(startAlpha, finalAlpha, alpha);
				image.color = color;

				yield return null;
			}
		}
	}
}

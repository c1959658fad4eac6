using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Obveza.UISystem {
	/// <summary>
	/// Subclasses draw the fade; this base only handles timing and audio volume.
	/// </summary>
	public abstract class ScreenFade : MonoBehaviour {
        [Tooltip("Fade duration")]
        public float fadeTime = 0.5f;                           //Fade duration
        [Tooltip("Screen color at maximum fade")]
        public Color fadeColor = new Color(0.01f, 0.01f, 0.01f, 1);
        public bool fadeOnStart = true;

		public void Start() {
			//Turn in screen on startup
			if(fadeOnStart) {
				In();
			}
		}

        /// <summary>
        /// Performs the screen transition for fading in (from black to visible).
        /// Provides the duration time to call in order to wait the end of transition.
        /// </summary>
        /// <returns>Time span value to wait the end of transition.</returns>
        /// <param name="fadeVolume">If set to <c>true</c> fade volume to 1.</param>  
        public virtual WaitForSeconds In(bool fadeVolume = true) {
			// StartCoroutine needs an active object, so an inactive fade skips the audio but still
			// returns the wait.
			if(fadeVolume && gameObject.activeInHierarchy) {
				StartCoroutine(SetAudio(fadeTime, 1));
			}

			// A new wait object is returned each call so callers can yield on it.
			return new WaitForSeconds(fadeTime);
        }

        /// <summary>
        /// Performs the screen transition for fading out (from visible to black color).
        /// Provides the duration time to call in order to wait the end of transition.
        /// </summary>
        /// <returns>Time span value to wait the end of transition.</returns>
        /// <param name="fadeVolume">If set to <c>true</c> fade volume to 0.</param>  
        public virtual WaitForSeconds Out(bool fadeVolume = true) {
			if(fadeVolume && gameObject.activeInHierarchy) {
				StartCoroutine(SetAudio(fadeTime, 0));
			}

			return new WaitForSeconds(fadeTime);
        }

        /// <summary>
        /// Lerps from the volume at call time, so fades started one over the other end at the later
        /// target.
        /// </summary>
        private IEnumerator SetAudio(float duration, float finalVolume) {
            float alpha = 0.0f;
            float startVolume = AudioListener.volume;
            
            while(alpha < 1) {
                // Time.deltaTime is zero while timeScale is zero, so the fade stalls during pause;
                // a duration of zero gives infinity, which clamps to 1 and ends in one frame.
                alpha += Time.deltaTime / duration;
                alpha = Mathf.Clamp01(alpha);

                AudioListener.volume = Mathf.Lerp(startVolume, finalVolume, alpha);

                yield return null;
            }
        }
	}
}

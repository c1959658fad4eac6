/*
 * StartGame runs the intro. It fades out, switches to the intro camera shot and hides the current
 * menu while the screen is dark. It then fades back in, waits half a second and starts the
 * discussion. LoadFirstLevel loads scene index 1.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Obveza.CameraSystem;
using Obveza.UISystem;

namespace LD43 {
	public class MainManager : MonoBehaviour {

		public ScreenFade screenFade;
		public SceneLoader sceneLoader;

		public Discussion discussion;
		public CameraDirector cameraDirector;
		public CameraShot introCameraShot;

		public MenuManager menuManager;

		void Start(){

		}

		void Update(){

		}

		public void StartGame(){
			StartCoroutine (StartGameAnim ());
		}

		IEnumerator StartGameAnim(){
			
			yield return screenFade.Out (false);

			cameraDirector.ChangeCameraShot (introCameraShot, true);

			menuManager.HideCurrentMenu (false);

			yield return screenFade.In (false);
			yield return new WaitForSeconds (0.5f);
			discussion.StartDiscussion ();
		}

		public void LoadFirstLevel(){
			sceneLoader.LoadScene (1);
	
		}
	}
}

using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Obveza.UISystem {
	/// <summary>
	/// Management of scenes and passage.
	/// </summary>
	public class SceneLoader : MonoBehaviour {
		/// <summary>
		/// Static so the first scene with a loader keeps its index as main across loads.
		/// </summary>
		static int mainScene = -1;			//Main scene number
		private bool isLoading;				//True if the scene is passing

		private ScreenFade m_screenFade;	//Screen fade instance

		public bool overrideMainScene;

		#region Properties

		/// <summary>
		/// Screen fade object instance present in scene.
		/// </summary>
		/// <value>The screen fade.</value>
		public ScreenFade screenFade {
			get {
				if(!m_screenFade) {
					m_screenFade = FindObjectOfType<ScreenFade>();
				}

				return m_screenFade;
			}
		}

		#endregion

		private void Awake() {
			//Set main scene to the scene in which starts this component
			if(mainScene == -1 || overrideMainScene) {
				// Set only by the first loader awake, or by one with overrideMainScene set.
				mainScene = SceneManager.GetActiveScene().buildIndex;
			}
		}

		/// <summary>
		/// Loads the specified scene starting from the scene name.
		/// </summary>
		/// <param name="sceneName">Scene name.</param>
		public void LoadScene(string sceneName) {
			//Double load request prevention
			if(!isLoading) {
				//Retrieves the scene number from the scene name
				int sceneNum = GetSceneNumByName(sceneName);

				// -1 means no scene in the build list has that file name.
				if(sceneNum != -1) {
					//Load from index
					LoadScene(sceneNum);
				}
				else {
					Debug.Log("Cannot find " + sceneName + " scene in build.");
				}
			}
		}

		public void LoadNextScene() {
			//Load next scene
			LoadScene(Application.loadedLevel + 1);
		}

		/// <summary>
		/// Gets the scene number by scene name.
		/// </summary>
		/// <returns>The scene number by name.</returns>
		/// <param name="sceneName">Scene name.</param>
		protected static int GetSceneNumByName(string sceneName) {
			//All scenes defined in build
			for(int i = 0; i < SceneManager.sceneCountInBuildSettings; i++) {
				//Calculate name from index
				string name = NameFromIndex(i);

				//Check if the requested scene was found (by name)
				if(name == sceneName) {
					//Scene number found
					return i;
				}
			}

			//Nothing found
			return -1;
		}

		/// <summary>
		/// Takes the text between the last slash and the last dot of the path, so a path with no
		/// dot makes Substring throw.
		/// </summary>
		private static string NameFromIndex(int BuildIndex) {
			//Scene path
			string path = SceneUtility.GetScenePathByBuildIndex(BuildIndex);

			//Clear path to get the name only
			int slash = path.LastIndexOf('/');
			string name = path.Substring(slash + 1);
			int dot = name.LastIndexOf('.');

			//Return only the name
			return name.Substring(0, dot);
		}

		/// <summary>
		/// Loads the scene.
		/// </summary>
		/// <param name="sceneNum">Scene number.</param>
		public virtual void LoadScene(int sceneNum) {
			//Double load request prevention
			if(!isLoading) {
				StartCoroutine(LoadSceneAsync(sceneNum));
			}
		}

		/// <summary>
		/// Reloads the current scene.
		/// </summary>
		public void ReloadCurrentScene() {
			//Load the current scene
			LoadScene(SceneManager.GetActiveScene().name);
		}

		/// <summary>
		/// Loads the main scene.
		/// </summary>
		public void LoadMainScene() {
			//Load the scene to which the method belongs
			LoadScene(mainScene);
		}

		/// <summary>
		/// Loads the scene asynchronously.
		/// </summary>
		/// <returns>The scene async.</returns>
		/// <param name="sceneNum">Scene number.</param>
		private IEnumerator LoadSceneAsync(int sceneNum) {
			// Guards against a second request while the fade and the load run.
			isLoading = true;			

			//A screenFade component is required
			if(screenFade) {
				//Set screen fade target time
				screenFade.fadeTime = 0.8f;

				//Wait complete screen fade
				yield return screenFade.Out();
			}			

			// Cleared once the load is done, for a loader that outlives its scene.
			yield return SceneManager.LoadSceneAsync(sceneNum);

			isLoading = false;
		}

		/// <summary>
		/// Destroys the app.
		/// </summary>
		public void Exit() {
			Debug.Log("Exit from the application");

			//Exit from the application
			Application.Quit();
		}
	}
}

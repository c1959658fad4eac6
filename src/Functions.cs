/*
 * Public wrappers around Application.OpenURL and Application.Quit so other components can call
 * them.
 */
using UnityEngine;

public class Functions : MonoBehaviour {

	public void OpenUrl(string url){
		Application.OpenURL (url);
	}

	public void Close(){
		Application.Quit ();
	}

}

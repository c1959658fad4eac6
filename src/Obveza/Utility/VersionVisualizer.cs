using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace Obveza.Utility {
	/// <summary>
	/// Put the game's version in a text field to provide informations or debug.
	/// </summary>
	[ExecuteInEditMode]
	public class VersionVisualizer : MonoBehaviour {
		/// <summary>
		/// With ExecuteInEditMode this also runs in the editor, so the text shows there too.
		/// </summary>
		private void Awake() {
			//Print version at Awake
			SetText();
		}

		private void SetText() {
			//Normal text field
			Text field = GetComponent<Text>();

			// Fills both a Text and a TextMeshPro field when both are on the object.
			if(field) {
				field.text = GetVersionString();
			}

			//TextMeshPro text field
			TextMeshProUGUI tmpField = GetComponent<TextMeshProUGUI>();

			if(tmpField) {
				tmpField.text = GetVersionString();
			}

			//Destroy the component in build
			if(!Application.isEditor) {
				// Only the component goes; the text it set remains.
				Destroy(this);
			}
		}

		/// <summary>
		/// Gets the version string to display in the the required format.
		/// </summary>
		/// <returns>The version string.</returns>
		private string GetVersionString() {
			// Application.version is the version string set in Player Settings.
			return "v" + Application.version;
		}
	}
}

using UnityEngine;
using UnityEngine.UI;

namespace Obveza.UISystem {
	/// <summary>
	/// Determines the appearance and disappearance of UI elements.
	/// </summary>
	[RequireComponent (typeof (CanvasGroup))]
	public class Menu : MonoBehaviour {
		protected Animator animator;
		protected bool opened;

		public Button backButton;
		public bool autoAlign = true;

		#region Properties

		/// <summary>
		/// True if the menu is open.
		/// </summary>
		public virtual bool isOpen {
			get {
				return opened;
			}
		}

		#endregion

		/// <summary>
		/// Protected, not virtual, so a subclass that defines its own Awake hides this one and
		/// loses the animator lookup.
		/// </summary>
		protected void Awake() {
			//Get the animator
			animator = GetComponent<Animator>();

			//Auto alignment
			if(autoAlign) {
				RectTransform rect = GetComponent<RectTransform>();

				//Fill parent and reset offsets
				rect.offsetMin = rect.offsetMax = new Vector2(0f, 0f);
			}
		}

		private void Start()  {			
			//Set menu disabled
			if(!opened) {
				Disable();
			}
		}

		/// <summary>
		/// Sets the visibility of the menu.
		/// </summary>
		/// <param name="visible">If set to <c>true</c> visible.</param>
		/// <param name="immediate">If set to <c>true</c> immediate.</param>
		public void SetVisibility(bool visible, bool immediate = false) {
			// Stored first because Disable checks isOpen, and closing must see the new value.
			opened = visible;

			if(!immediate) {
				//Activate menu object in case the animator is present
				if(!gameObject.activeSelf) {
					// The animator needs an active object to play the closing animation as well as
					// the opening one.
					gameObject.SetActive(true);
				}

				//Play animations
				if(animator) {
					// With an animator, deactivation after closing is left to whoever handles the
					// animation end, for example a call to Disable.
					animator.SetBool("IsOpen", opened);
				}
				else {
					//Without an animator the menu is turned off manually
					if(!opened) {
						Disable();
					}
				}
			}
			else {
				//Set visibility immediately and update the animator state
				gameObject.SetActive(visible);

				if(animator) {
					animator.SetBool("IsOpen", opened);
				}
			}
		}

		/// <summary>
		/// Disables the menu.
		/// </summary>
		public void Disable() {
			// Does nothing while open, so a late animation call cannot hide a menu that was
			// reopened.
			if(!isOpen) {
				gameObject.SetActive(false);
			}
		}
	}
}

using System.Collections.Generic;
using UnityEngine;

namespace Obveza.UISystem {
	/// <summary>
	/// Management of UI menus visibility and navigation.
	/// </summary>
	public class MenuManager : MonoBehaviour {
		private Menu m_currentMenu = null;							//Current visible menu
		private List<Menu> menuHistory = null;						//History of visible menu
		/// <summary>
		/// Used as a stack, where the last entry is the popup that is on top.
		/// </summary>
		private List<Menu> popupMenuHistory = new List<Menu>();		//Pupup menu history

		public Menu startMenu;										//Menu to display at startup

		public Menu currentMenu {
			get {
				return m_currentMenu;
			}
			set {
				m_currentMenu = value;
			}
		}

		public Menu previousMenu {
			get {
				//Return last available menu
				if(menuHistory != null && menuHistory.Count > 0) {
					return menuHistory[menuHistory.Count - 1];
				}
				else {
					return null;
				}
			}
		}
		public Menu popupMenu {
			get {
				//Return last available menu
				if(popupMenuHistory != null && popupMenuHistory.Count > 0) {
					return popupMenuHistory[popupMenuHistory.Count - 1];
				}
				else {
					return null;
				}
			}
		}

		/// <summary>
		/// History is created here, so calling ShowMenu before Start throws when a current menu
		/// exists.
		/// </summary>
		private void Start() {
			//Set current menu
			menuHistory = new List<Menu>();

			//Display start menu
			if(startMenu != null) {
				// Start menu appears without animation.
				ShowMenu(startMenu, true);
			}
		}

		private void Update() {
			//Comportment when back button is pressed
			if(Input.GetKeyDown(KeyCode.Escape)) {
				// Escape maps to the Android back key, so one check covers both.
				BackKeyDownConsequences();
			}
		}

		/// <summary>
		/// Manages comportment when Escape (or Back) key is pressed, according to his action in the current view.
		/// Several Menus can be in use, it will be used the first stacked in history.
		/// If nothing is found, nothing will be called.
		/// </summary>
		private void BackKeyDownConsequences() {
			//Search to check if a pupup is in use
			if(popupMenuHistory != null && popupMenuHistory.Count > 0) {
				Menu popup = popupMenu;

				//If the pop-up is present and has a defined back button, invoke the back interaction
				if(popup && popup.backButton != null) {
					// The top popup takes the back press even without a back button, so the menu
					// under it gets nothing.
					popup.backButton.onClick.Invoke();
				}
			}
			//Search for any back buttons in use
			else if(m_currentMenu != null && m_currentMenu.backButton != null) {
				m_currentMenu.backButton.onClick.Invoke();
			}
		}

		/// <summary>
		/// Show the specified menu setting armonic transition.
		/// </summary>
		/// <param name="menu">Menu.</param>
		public void ShowMenu(Menu menu) {
			//Security check
			if(m_currentMenu != null) {
				//Add the current menu to history and close
				menuHistory.Add(m_currentMenu);
				m_currentMenu.SetVisibility(false);
			}

			//Show the selected menu
			m_currentMenu = menu;

			//Security check
			if(m_currentMenu != null) {
				//Open the menu
				m_currentMenu.SetVisibility(true);
			}
		}

		/// <summary>
		/// Show the specified menu with or without animation.
		/// </summary>
		/// <param name="menu">Menu.</param>
		/// <param name="immediate">If set to <c>true</c> immediate.</param>
		public void ShowMenu(Menu menu, bool immediate) {
			//Security check
			if(m_currentMenu != null) {
				//Add the current menu to history and close
				menuHistory.Add(m_currentMenu);
				m_currentMenu.SetVisibility(false, immediate);
			}

			//Show the selected menu
			m_currentMenu = menu;

			//Security check
			if(m_currentMenu != null) {
				//Open the menu
				m_currentMenu.SetVisibility(true, immediate);
			}
		}

		/// <summary>
		/// Hide current menu and clear it.
		/// </summary>
		public void HideCurrentMenu(bool immediate = false) {
			// The hidden menu is still pushed to history, so ShowPreviousMenu can bring it back.
			ShowMenu(null, immediate);
		}

		/// <summary>
		/// Show previous menu on the menu history stack.
		/// If none are present, nothing will happen.
		/// </summary>
		public void ShowPreviousMenu() {
			Menu menu = previousMenu;

			//Check if the previous menu exists
			if(!menu) {
				return;
			}

			//Hide the current menu without adding it to the history
			menuHistory.RemoveAt(menuHistory.Count - 1);

			//Security check
			if(m_currentMenu != null) {
				m_currentMenu.SetVisibility(false);
			}

			//Show previous menu
			m_currentMenu = menu;

			//Security check
			if(m_currentMenu != null) {
				//Open the menu
				m_currentMenu.SetVisibility(true);
			}
		}

		/// <summary>
		/// Show the specified menu as popup.
		/// </summary>
		/// <param name="menu">A default menu to display as popup.</param>
		public void ShowPopupMenu(Menu menu = null) {
			//A menu object is required
			if(menu == null) {
				return;
			}

			//Avoid adding the same value to history
			if(!popupMenuHistory.Contains(menu)) {
				popupMenuHistory.Add(menu);
			}

			//Show the menu in popup visibility
			menu.SetVisibility(true);
		}
		
		/// <summary>
		/// Hides a pupup menu, if any.
		/// </summary>
		public void HidePopupMenu() {
			//Security check
			Menu popup = popupMenu;

			if(popup != null) {
				//Hide the current popup menu and remove it from the history
				popup.SetVisibility(false);
				// Removes only that popup; any popup below becomes the new top.
				popupMenuHistory.Remove(popup);
			}
		}
	}
}

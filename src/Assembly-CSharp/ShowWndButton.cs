/*
 * Opens the window named wndName through the window manager of either the map scene or the main
 * menu, depending on which handler the button calls.
 */
using UnityEngine;

namespace TimeManagerEngine
{
	public class ShowWndButton : MonoBehaviour
	{
		public void HandleOnButtonClick()
		{
			wqLocalSingletonBehaviour<MetaMapManager>.Instance.windowManager.ShowWnd(this.wndName, true, false, true);
		}

		public void HandleOnButtonClickInMainMenu()
		{
			Debug.Log(wqLocalSingletonBehaviour<MainMenuManager>.Instance);
			Debug.Log(wqLocalSingletonBehaviour<MainMenuManager>.Instance.windowManager);
			wqLocalSingletonBehaviour<MainMenuManager>.Instance.windowManager.ShowWnd(this.wndName, true, false, true);
		}

		public string wndName;
	}
}

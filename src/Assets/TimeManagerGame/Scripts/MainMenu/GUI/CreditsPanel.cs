/*
 * Its OK button returns the window manager to the settings panel.
 */
#region using

using UnityEngine;

#endregion

namespace TimeManagerEngine
{
	public class CreditsPanel : wqWindowCustomClip
	{
		public void OnButtonOk_Clicked()
		{
			wqSingleWindowManager.Instance.wndManager.ChangeWndTo("SettingsPanel", true, true);
		}
	}
}

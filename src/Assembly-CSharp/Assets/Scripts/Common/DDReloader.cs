/*
 * Reloads or restarts whatever is running, chosen by the active scene's name. In each handled
 * scene it stores the full-screen toggle's state in the player data and saves it; other scenes are
 * ignored.
 */
using UnityEngine;
using TimeManagerEngine;

namespace DDay
{
	public class DDReloader : MonoBehaviour
	{
		public tk2dUIToggleButton fullScreenToggle;
		public wqWindowManager windowManager;

		public void Reload()
		{
			if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "MetaMap" 
				|| UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "SecondaryMetaMap")
			{
				MetaMapManager.I.ReloadThisScene();
				Player.Instance.Fullscreen = fullScreenToggle.IsOn;
				Player.Instance.Save();
			}

			if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "MainMenu")
			{
				MainMenuManager.I.ReloadThisScene();
				Player.Instance.Fullscreen = fullScreenToggle.IsOn;
				Player.Instance.Save();
			}

			// Inside a level, it closes the confirmation window, sends a restart event carrying
			// the current level number, restarts the level and returns the view to play.
			if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Game_temp")
			{
				windowManager.HideWnd("ConfirmPanel", true);

				AnalyticsEvents.SendEvent(AnalyticsEvents.m_RestartLevel + Player.I.CurrentLevel);
				wqLocalSingletonBehaviour<LevelDataManager>.Instance.RestartLevel();
				wqLocalSingletonBehaviour<GameGUIManager>.Instance.MoveToGame(true);
				Player.Instance.Fullscreen = fullScreenToggle.IsOn;
				Player.Instance.Save();
			}
		}
	}
}

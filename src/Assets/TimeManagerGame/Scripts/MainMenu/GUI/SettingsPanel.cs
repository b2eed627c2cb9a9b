/*
 * Settings window for volume, mute, fullscreen, system cursor and high complexity. When it opens,
 * it stores the current values; each control then writes its change to Player straight away.
 * Decline writes the stored values back and saves, while OK saves the current ones. Both close the
 * window in the main menu or meta map scenes, and go back to the pause panel in other scenes.
 * Changing fullscreen in the Game_temp scene opens a confirm dialog, whose No answer flips the
 * toggle back.
 */
#region using

using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

#endregion

namespace TimeManagerEngine
{
	public class SettingsPanel : wqWindowCustomClip
	{
		public Animation hideElement;
		public wqWindowManager windowManager;
		public tk2dSpriteButton soundButton, musicButton;
		public tk2dUIScrollbar soundSlider;
		public tk2dUIScrollbar musicSlider;
		public tk2dUIToggleButton fullScreenToggle;
		public tk2dUIToggleButton systemCursorToggle;
		public tk2dUIToggleButton higthComplexityToggle;
		public UnityEvent m_ShowCreditsEvent;

		/// <summary>
		/// Values stored in OnStartShow, which OnButtonDecline_Clicked writes back to Player.
		/// </summary>
		private int    soundVolumeCachedValue, musicVolumeCachedValue;
		private bool   fullscreenCachedValue;
		private bool   systemCursorCachedValue;
		private bool   higthComplexityCachedValue;

		protected override void OnStartShow ()
		{
			base.OnStartShow ();
			
			// On Android and iOS the fullscreen and cursor toggles are hidden, and their stored
			// values are not refreshed.
			if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
			{
				fullScreenToggle.gameObject.SetActive(false);
				systemCursorToggle.gameObject.SetActive(false);
			}
			else
			{
				fullscreenCachedValue = Screen.fullScreen;
				fullScreenToggle.IsOn = fullscreenCachedValue;

				systemCursorCachedValue = Player.Instance.SystemCursor;
				systemCursorToggle.IsOn = systemCursorCachedValue;
			}
			
			higthComplexityCachedValue = Player.Instance.HigthComplexity;
			// The high complexity value is still stored in Game_temp, but the toggle there is not
			// set from it.
			if (SceneManager.GetActiveScene().name != "Game_temp")
			{
				higthComplexityToggle.IsOn = higthComplexityCachedValue;
			}
			
			soundVolumeCachedValue = Player.Instance.SoundVolume;
			musicVolumeCachedValue = Player.Instance.MusicVolume;
			
			UpdateIcons();
			UpdateScrollbars();
		}

		public void OnSliderSound_ValueChanged (tk2dUIScrollbar soundScrollbar)
		{
			// Converts the slider's 0 to 1 value into a whole volume from 0 to 100, rounding up:
			// 0.421 becomes 43. UpdateScrollbars reverses this by dividing by 100.
			Player.Instance.SoundVolume = Mathf.CeilToInt (soundScrollbar.Value*100);
			UpdateIcons ();
		}

		public void OnSliderMusic_ValueChanged (tk2dUIScrollbar musicScrollbar)
		{
			Player.Instance.MusicVolume = Mathf.CeilToInt (musicScrollbar.Value*100);
			UpdateIcons ();
		}

		public void OnToggleFullscreen_Toggle (tk2dUIToggleButton fullscreenToggleButton)
		{
			if (SceneManager.GetActiveScene().name == "MetaMap" ||
			     SceneManager.GetActiveScene().name == "SecondaryMetaMap" ||
			     SceneManager.GetActiveScene().name == "MainMenu")
			{
				if (hideElement)
				{
					hideElement.gameObject.SetActive(true);
				}
			}
			// In the Game_temp scene the dialog text and callbacks are put into GUIPanelsParams
			// before the window changes to ConfirmPanel, which reads them from there.
			if (SceneManager.GetActiveScene().name == "Game_temp")
			{
				GUIPanelsParams.confirmTitle = LocalizationManager.GetLocalizedString("title_dlg_fullscreen_header");
				GUIPanelsParams.confirmBody = LocalizationManager.GetLocalizedString("title_txt_fullscreen_confirm");
				GUIPanelsParams.OnConfirmYes = OnFullscreenYes_Clicked;
				GUIPanelsParams.OnConfirmNo = OnFullscreenNo_Clicked;
				windowManager.ChangeWndTo ("ConfirmPanel", true, true);
			}
		}

		void OnFullscreenYes_Clicked ()
		{
			hideElement.gameObject.SetActive (true);
		}

		void OnFullscreenNo_Clicked ()
		{
			windowManager.ChangeWndTo ("SettingsPanel", true, true);
			
			// After returning to the settings window, the toggle is flipped back to undo the
			// change the player didn't confirm, and the settings are saved.
			fullScreenToggle.IsOn = !fullScreenToggle.IsOn;
			Player.Instance.Save ();
		}

		public void OnToggleHigthComplexity_Toggle (tk2dUIToggleButton higthComplexityToggleButton)
		{
			Player.Instance.HigthComplexity = higthComplexityToggleButton.IsOn;
		}

		public void OnToggleSystemCursor_Changed (tk2dUIToggleButton systemCursorToggleButton)
		{
			Player.Instance.SystemCursor = systemCursorToggleButton.IsOn;
			if (Player.Instance.SystemCursor)
			{
				// A null texture returns the cursor to the system default; otherwise the project's
				// cursor texture is used, with its hotspot at the top-left corner.
				Cursor.SetCursor (null, Vector2.zero, CursorMode.Auto);
			}
			else
			{
				Cursor.SetCursor (ProjectSettings.I.cursorTexture, Vector2.zero, CursorMode.Auto);
			}
		}

		public void OnButtonSound_Clicked ()
		{
			// Toggling mute also refreshes the scrollbars, because they read the volume from
			// Player.
			Player.Instance.IsMuteSound = !Player.Instance.IsMuteSound;
			UpdateIcons ();
			UpdateScrollbars ();
		}

		public void OnButtonMusic_Clicked ()
		{
			Player.Instance.IsMuteMusic = !Player.Instance.IsMuteMusic;
			UpdateIcons ();
			UpdateScrollbars ();
		}

		public void OnButtonDecline_Clicked ()
		{
			// Writes all five stored values back and saves, which undoes any live changes made
			// while the window was open.
			Player.Instance.SoundVolume = soundVolumeCachedValue;
			Player.Instance.MusicVolume = musicVolumeCachedValue;
			Player.Instance.Fullscreen = fullscreenCachedValue;
			Player.Instance.SystemCursor = systemCursorCachedValue;
			Player.Instance.HigthComplexity = higthComplexityCachedValue;

			Player.Instance.Save ();

			if (Application.loadedLevelName.Equals ("MainMenu") ||
			    Application.loadedLevelName.Equals ("SecondaryMetaMap") ||
			    Application.loadedLevelName.Equals ("MetaMap"))
			{
				wqSingleWindowManager.Instance.wndManager.HideWnd (this);
			}
			else
			{
				wqSingleWindowManager.Instance.wndManager.ChangeWndTo ("PausePanel", true, true);
			}
		}

		public void OnButtonOk_Clicked ()
		{
			Player.Instance.Save ();
			if (Application.loadedLevelName.Equals ("MetaMap") ||
			    Application.loadedLevelName.Equals ("SecondaryMetaMap") ||
			    Application.loadedLevelName.Equals ("MainMenu"))
			{
				wqSingleWindowManager.Instance.wndManager.HideWnd (this);
			}
			else
			{
				wqSingleWindowManager.Instance.wndManager.ChangeWndTo ("PausePanel", true, true);
			}
		}

	    public void OnButtonCredits_Clicked ()
	    {
	        // The UnityEvent's listeners are set in the inspector, so what opens the credits is
	        // set there.
	        m_ShowCreditsEvent.Invoke();
	    }

		private void UpdateScrollbars ()
		{
			soundSlider.Value = Player.Instance.SoundVolume/100f;
			musicSlider.Value = Player.Instance.MusicVolume/100f;
		}

		private void UpdateIcons ()
		{
			if (soundButton)
			{
				// Each button is optional; if present, it shows the mute sprite while muted and
				// the selecting sprite otherwise.
				soundButton.ButtonState = Player.Instance.IsMuteSound ? tk2dSpriteButton.eButtonState.mute : tk2dSpriteButton.eButtonState.selecting;
			}
			if (musicButton)
			{
				musicButton.ButtonState = Player.Instance.IsMuteMusic ? tk2dSpriteButton.eButtonState.mute : tk2dSpriteButton.eButtonState.selecting;
			}
		}
	}
}

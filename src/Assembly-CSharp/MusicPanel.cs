/*
 * Extras music window. Start builds one button per clip in AudioManager's
 * extrasMusicAudioClipEntities. Its Ok handlers close the window through the map's or main menu's
 * window manager and stop extras playback.
 */
using System;
using UnityEngine;

namespace TimeManagerEngine
{
	public class MusicPanel : wqWindowCustomClip
	{
		private void Start()
		{
			foreach (AudioClipEntity audioClipEntity in wqGlobalSingletonBehaviour<AudioManager>.Instance.extrasMusicAudioClipEntities)
			{
				ExtrasMusicButton musicButton = UnityEngine.Object.Instantiate<GameObject>(this.extrasMusicPrefab, this.container).GetComponentInChildren<ExtrasMusicButton>();
				// Each button keeps the clip id and uses the id's text as its localization key.
				musicButton.id = audioClipEntity.Id;
				musicButton.localizationItem.StringId = audioClipEntity.Id.ToString();
			}
		}

		public void OnButtonClick_Ok()
		{
			wqLocalSingletonBehaviour<MetaMapManager>.Instance.windowManager.HideWnd(this, true, false);
			wqGlobalSingletonBehaviour<AudioManager>.Instance.StopPlayExtrasMusic();
		}

		public void OnButtonClick_Ok_InMainMenu()
		{
			wqLocalSingletonBehaviour<MainMenuManager>.Instance.windowManager.HideWnd(this, true, false);
			wqGlobalSingletonBehaviour<AudioManager>.Instance.StopPlayExtrasMusic();
		}

		public RectTransform container;

		public GameObject extrasMusicPrefab;
	}
}

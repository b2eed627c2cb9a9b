/*
 * Runs the level map scene. It fades the scene in on start, and fades it out before setting
 * Player.NextScene and loading the Loader scene. It opens named windows through windowManager and
 * buys or restores the full game through Store. The Store callbacks unlock levels, save, and
 * replace the ShowLoading overlay with HideLoading. UpdateButtons raises OnMapButtonUpdate so
 * subscribers refresh after level data changes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace TimeManagerEngine
{
	public class MetaMapManager : wqLocalSingletonBehaviour<MetaMapManager>
	{
		/// <summary>
		/// Returns true when a level fits the pattern chosen by variant, and false for any other
		/// variant. Variants 1 and 2 both accept 8, 13, 18 up to 48: variant 1 lists them, and
		/// variant 2 checks one past each afterLevels entry. Variant 3 accepts 11, 16, 21 and every
		/// fifth level after. Level 10 gives (10 - 10 - 1) % 5 = -1 in C#, so it is rejected.
		/// </summary>
		private bool CheckRate(int level, int variant)
		{
			switch (variant)
			{
			case 1:
				switch (level)
				{
				case 8:
				case 13:
				case 18:
				case 23:
				case 28:
				case 33:
				case 38:
				case 43:
					return true;
				}
				return level == 48;
			case 2:
			{
				int[] afterLevels = new int[]
				{
					7,
					12,
					17,
					22,
					27,
					32,
					37,
					42,
					47
				};
				for (int i = 0; i < afterLevels.Length; i++)
				{
					if (level == afterLevels[i] + 1)
					{
						return true;
					}
				}
				break;
			}
			case 3:
			{
				int startLevel = 10;
				int step = 5;
				if (level >= startLevel && (level - startLevel - 1) % step == 0)
				{
					return true;
				}
				break;
			}
			}
			return false;
		}

		/// <summary>
		/// Each time the object is enabled, both purchase buttons start hidden, with null checks
		/// for scenes without them. The trophy button is hidden when ProjectSettings turns trophies
		/// off.
		/// </summary>
		private void OnEnable()
		{
			if (this.m_BuyButton != null)
			{
				this.m_BuyButton.gameObject.SetActive(false);
			}
			if (this.m_RestoreButton != null)
			{
				this.m_RestoreButton.gameObject.SetActive(false);
			}
			if (!wqGlobalSingletonBehaviour<ProjectSettings>.I.isTrophiesEnabled)
			{
				this.trophyButton.SetActive(false);
			}
		}

		private void Start()
		{
			wqGlobalSingletonBehaviour<AudioManager>.I.PlayMusic(AudioClipId.music_main_menu);
			base.StartCoroutine(this.FadeIn());
		}

		/// <summary>
		/// Debug shortcut, active only with isCheatEnabled. Pressing O opens every level up to
		/// Player.MAX_LEVEL, gives three stars to the first 48 levelStars entries and one to the
		/// rest, then refreshes the map.
		/// </summary>
		private void Update()
		{
			if (!wqGlobalSingletonBehaviour<ProjectSettings>.I.isCheatEnabled)
			{
				return;
			}
			if (Input.GetKeyDown(KeyCode.O))
			{
				Player.Instance.MaxAvailableLevel = Player.MAX_LEVEL;
				for (int i = 0; i < Player.Instance.levelStars.Length; i++)
				{
					if (i < 48)
					{
						Player.Instance.levelStars[i] = 3;
					}
					else
					{
						Player.Instance.levelStars[i] = 1;
					}
				}
				this.UpdateButtons();
			}
		}

		public void GetProductData(bool _connected)
		{
		}

		public void OnGetProductsData(bool _result, HashSet<string> _products)
		{
			if (_result)
			{
				this.ActivateButton(true);
				return;
			}
			this.ActivateButton(false);
		}

		/// <summary>
		/// Commit follows each label colour change. Disabled labels take m_DisabledColor, which is
		/// mid grey by default.
		/// </summary>
		public void ActivateButton(bool _activate)
		{
			if (_activate)
			{
				this.m_BuyButtonLabel.color = Color.white;
				this.m_BuyButtonLabel.Commit();
				this.m_RestoreButtonLabel.color = Color.white;
				this.m_RestoreButtonLabel.Commit();
				this.m_BuyButton.ButtonState = tk2dSpriteButton.eButtonState.kNormal;
				this.m_RestoreButton.ButtonState = tk2dSpriteButton.eButtonState.kNormal;
				return;
			}
			this.m_BuyButtonLabel.color = this.m_DisabledColor;
			this.m_BuyButtonLabel.Commit();
			this.m_RestoreButtonLabel.color = this.m_DisabledColor;
			this.m_RestoreButtonLabel.Commit();
			this.m_BuyButton.ButtonState = tk2dSpriteButton.eButtonState.kDisabled;
			this.m_RestoreButton.ButtonState = tk2dSpriteButton.eButtonState.kDisabled;
		}

		public void OnButtonBuy_Clicked()
		{
			base.StartCoroutine(this.ShowLoading());
			Store.Buy(this.OnGameBought);
		}

		/// <summary>
		/// On success it unlocks the first 60 levelUnlock entries, refreshes the map and saves both
		/// Player and PlayerProfile, then hides the purchase buttons.
		/// </summary>
		public void OnGameBought(bool _result)
		{
			if (_result)
			{
				for (int i = 0; i < 60; i++)
				{
					Player.I.levelUnlock[i] = 1;
				}
				this.UpdateButtons();
				Player.I.Save();
				Player.I.isGameBought = true;
				PlayerProfile.I.Save();
				this.m_BuyButton.gameObject.SetActive(false);
				this.m_RestoreButton.gameObject.SetActive(false);
			}
			else
			{
				Debug.Log("Game wasn't bought!");
			}
			// Stops ShowLoading wherever it got to, along with any other coroutine on this
			// behaviour, such as a running fade. HideLoading then fades out from full opacity.
			base.StopAllCoroutines();
			base.StartCoroutine(this.HideLoading());
		}

		public void OnButtonRestore_Clicked()
		{
			base.StartCoroutine(this.ShowLoading());
			Store.Restore(this.OnRestorePurchases);
		}

		/// <summary>
		/// A restored "BuyFullGame" counts as a fresh purchase. OnGameBought starts HideLoading
		/// itself, so the StopAllCoroutines below cancels it and starts it again, leaving one fade
		/// running.
		/// </summary>
		public void OnRestorePurchases(bool _result, HashSet<string> _products)
		{
			if (_result)
			{
				using (HashSet<string>.Enumerator enumerator = _products.GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						if (enumerator.Current == "BuyFullGame")
						{
							this.OnGameBought(true);
						}
					}
				}
			}
			base.StopAllCoroutines();
			base.StartCoroutine(this.HideLoading());
		}

		public void OpenAchievementsPanel()
		{
			this.windowManager.ShowWnd("AchievementsPanel", true, false, true);
		}

		public void OpenSettingsPanel()
		{
			this.windowManager.ShowWnd("SettingsPanel", true, false, true);
		}

		public void OpenExtrasPanel()
		{
			this.windowManager.ShowWnd("ExtrasPanel", true, false, true);
		}

		/// <summary>
		/// Mode 0 sends FadeOut to the main menu, and mode 1 sends it to the game.
		/// </summary>
		public void MoveToMainMenu()
		{
			this.windowManager.HideAll(true);
			base.StartCoroutine(this.FadeOut(0));
		}

		public void MoveToGame()
		{
			this.windowManager.HideAll(true);
			base.StartCoroutine(this.FadeOut(1));
		}

		/// <summary>
		/// Turns selectEffect on if needed, then raises OnMapButtonUpdate for any subscribers.
		/// </summary>
		public void UpdateButtons()
		{
			if (!this.selectEffect.gameObject.activeSelf)
			{
				this.selectEffect.gameObject.SetActive(true);
			}
			if (this.OnMapButtonUpdate != null)
			{
				this.OnMapButtonUpdate();
			}
		}

		/// <summary>
		/// Starts fully black, waits 0.1 s, then lowers alpha by 1.5 per second, taking about 0.67
		/// s. Mathf.Max clamps alpha at 0 so the loop ends and the overlay switches off.
		/// </summary>
		private IEnumerator FadeIn()
		{
			Color col = new Color(0f, 0f, 0f, 1f);
			this.shadowScene.color = col;
			this.shadowScene.gameObject.SetActive(true);
			this.bottomPanelAnim.Play("bottom_panel_show");
			yield return new WaitForSeconds(0.1f);
			while (col.a > 0f)
			{
				this.shadowScene.color = col;
				col.a = Mathf.Max(0f, col.a - 1.5f * Time.deltaTime);
				yield return 0;
			}
			this.shadowScene.gameObject.SetActive(false);
			yield break;
		}

		public void ReloadThisScene()
		{
			base.StartCoroutine(this.Reload());
		}

		/// <summary>
		/// Fades to black at 2 alpha per second, about 0.5 s. It then stores the active scene's
		/// name as NextScene, logs the level to analytics and loads Loader.
		/// </summary>
		private IEnumerator Reload()
		{
			Color col = new Color(0f, 0f, 0f, 0f);
			this.shadowScene.gameObject.SetActive(true);
			this.bottomPanelAnim.Play("bottom_panel_hide");
			while (col.a < 1f)
			{
				this.shadowScene.color = col;
				col.a = Mathf.Min(1f, col.a + 2f * Time.deltaTime);
				yield return 0;
			}
			Player.I.NextScene = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
			AnalyticsEvents.SendEvent(AnalyticsEvents.m_PlayingOnLevel + Player.I.CurrentLevel.ToString());
			Application.LoadLevel("Loader");
			yield break;
		}

		/// <summary>
		/// Uses the same fade as Reload. A non-zero mode targets Game_temp, unless CurrentLevel is
		/// 51 and comicsShowed[7] is 0. In that case SecondaryComics01 is chosen and the flag is
		/// set, so the comic is picked only once.
		/// </summary>
		private IEnumerator FadeOut(int mode)
		{
			Color col = new Color(0f, 0f, 0f, 0f);
			this.shadowScene.gameObject.SetActive(true);
			this.bottomPanelAnim.Play("bottom_panel_hide");
			while (col.a < 1f)
			{
				this.shadowScene.color = col;
				col.a = Mathf.Min(1f, col.a + 2f * Time.deltaTime);
				yield return 0;
			}
			if (mode == 0)
			{
				Player.I.NextScene = "MainMenu";
			}
			else if (Player.I.comicsShowed[7] == 0 && Player.I.CurrentLevel == 51)
			{
				Player.I.NextScene = "SecondaryComics01";
				Player.I.comicsShowed[7] = 1;
			}
			else
			{
				Player.I.NextScene = "Game_temp";
			}
			AnalyticsEvents.SendEvent(AnalyticsEvents.m_PlayingOnLevel + Player.I.CurrentLevel.ToString());
			Application.LoadLevel("Loader");
			yield break;
		}

		/// <summary>
		/// Fades the overlay in over about 0.5 s, with the backdrop at half the spinner's alpha.
		/// </summary>
		private IEnumerator ShowLoading()
		{
			float col = 0f;
			this.m_ShadowBack.gameObject.SetActive(true);
			this.m_SpriteAnim.gameObject.SetActive(true);
			while (col < 1f)
			{
				this.m_ShadowBack.alpha = col / 2f;
				this.m_SpriteAnim.alpha = col;
				col = Mathf.Min(1f, col + 2f * Time.deltaTime);
				yield return 0;
			}
			yield break;
		}

		private IEnumerator HideLoading()
		{
			float col = 1f;
			while (col > 0f)
			{
				this.m_ShadowBack.alpha = col / 2f;
				this.m_SpriteAnim.alpha = col;
				col = Mathf.Max(0f, col - 1.5f * Time.deltaTime);
				yield return 0;
			}
			this.m_ShadowBack.gameObject.SetActive(false);
			this.m_SpriteAnim.gameObject.SetActive(false);
			yield break;
		}

		/// <summary>
		/// Also used by MusicPanel and ShowWndButton through the MetaMapManager singleton.
		/// </summary>
		public wqWindowManager windowManager;

		[SerializeField]
		private Animation bottomPanelAnim;

		[SerializeField]
		private tk2dSprite shadowScene;

		[SerializeField]
		private GameObject trophyButton;

		public GameObject selectEffect;

		[Header("Panel Buttons")]
		public tk2dSpriteButton m_BuyButton;

		public tk2dTextMesh m_BuyButtonLabel;

		public tk2dSpriteButton m_RestoreButton;

		public tk2dTextMesh m_RestoreButtonLabel;

		[Header("Loading Animation")]
		public tk2dSprite m_ShadowBack;

		public tk2dSprite m_SpriteAnim;

		public Color m_DisabledColor = new Color(0.5f, 0.5f, 0.5f, 1f);

		public event MetaMapManager.LevelsDataChanged OnMapButtonUpdate;

		public delegate void LevelsDataChanged();
	}
}

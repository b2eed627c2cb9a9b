/*
 * Window that unlocks levels by watching a rewarded video or by buying the full game through
 * Store. Store and ad callbacks only set a value and a changed flag. Update then applies each
 * pending change once: it mutes AudioManager during a video and swaps the play button between its
 * icon and a spinner. Hiding the window saves Player and PlayerProfile and refreshes the map
 * buttons.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace TimeManagerEngine
{
	public class UnlockLevelsPanel : wqWindowCustomClip
	{
		private void Update()
		{
			// Each changed flag is cleared once applied, so the work runs once per callback and
			// not every frame.
			if (this.m_VideoStateChanged)
			{
				if (this.m_VideoShown)
				{
					wqGlobalSingletonBehaviour<AudioManager>.I.gameObject.SetActive(false);
				}
				else
				{
					wqGlobalSingletonBehaviour<AudioManager>.I.gameObject.SetActive(true);
				}
				this.m_VideoStateChanged = false;
			}
			if (this.m_PlayButtonStatechanged)
			{
				if (this.m_PlayButtonActive)
				{
					this.m_PlayAnim.Stop();
					this.m_PlayAnim.gameObject.SetActive(false);
					this.m_PlayIcon.gameObject.SetActive(true);
					this.m_PlayButton.ButtonState = tk2dSpriteButton.eButtonState.kNormal;
				}
				else
				{
					// Whenever the play button is off, after a click or a load failure, the
					// spinner plays from frame 5. The no-advertisement label then replaces the
					// unlock text.
					this.m_PlayIcon.gameObject.SetActive(false);
					this.m_PlayAnim.gameObject.SetActive(true);
					this.m_PlayAnim.SetFrame(5);
					this.m_PlayAnim.Play();
					this.m_PlayButton.ButtonState = tk2dSpriteButton.eButtonState.kDisabled;
					this.unlockLevelsLabel.gameObject.SetActive(false);
					this.noAdvertisementLabel.gameObject.SetActive(true);
					this.noInternetLabel.gameObject.SetActive(false);
				}
				this.m_PlayButtonStatechanged = false;
			}
		}

		/// <summary>
		/// Resets the panel on every show. The buy button stays disabled with its spinner until
		/// OnProductsDataResult succeeds, and IsLoaded enables play one frame later.
		/// </summary>
		protected override void OnStartShow()
		{
			base.StartCoroutine(this.IsLoaded());
			this.m_PlayIcon.gameObject.SetActive(true);
			this.m_BuyLabel.gameObject.SetActive(false);
			this.m_BuyAnim.gameObject.SetActive(true);
			this.m_PlayAnim.gameObject.SetActive(false);
			this.m_BuyAnim.SetFrame(3);
			this.m_BuyAnim.Play();
			this.m_PlayButton.ButtonState = tk2dSpriteButton.eButtonState.kNormal;
			this.m_BuyButton.ButtonState = tk2dSpriteButton.eButtonState.kDisabled;
			this.unlockLevelsLabel.gameObject.SetActive(true);
			this.noAdvertisementLabel.gameObject.SetActive(false);
			this.noInternetLabel.gameObject.SetActive(false);
			Store.GetProducts(this.OnProductsDataResult);
			base.OnStartShow();
		}

		/// <summary>
		/// Saving here covers purchases and video unlocks, neither of which saves on its own.
		/// </summary>
		protected override void OnStartHide()
		{
			Player.I.Save();
			PlayerProfile.I.Save();
			wqLocalSingletonBehaviour<MetaMapManager>.I.UpdateButtons();
			base.OnStartHide();
		}

		private IEnumerator IsLoaded()
		{
			yield return null;
			this.m_PlayButtonActive = true;
			this.m_PlayButtonStatechanged = true;
			yield break;
		}

		/// <summary>
		/// The product set is not read. Only success or failure decides whether the buy label or
		/// the frame-3 spinner shows.
		/// </summary>
		public void OnProductsDataResult(bool _result, HashSet<string> _products)
		{
			if (_result)
			{
				this.m_BuyAnim.Stop();
				this.m_BuyAnim.gameObject.SetActive(false);
				this.m_BuyLabel.gameObject.SetActive(true);
				this.m_BuyButton.ButtonState = tk2dSpriteButton.eButtonState.kNormal;
			}
			else
			{
				this.m_BuyLabel.gameObject.SetActive(false);
				this.m_BuyAnim.gameObject.SetActive(true);
				this.m_BuyAnim.SetFrame(3);
				this.m_BuyAnim.Play();
				this.m_BuyButton.ButtonState = tk2dSpriteButton.eButtonState.kDisabled;
			}
		}

		/// <summary>
		/// Play turns off on Update's next frame, and Store gets onRewardedVideoFailedToLoad as its
		/// failure callback.
		/// </summary>
		public void OnButtonVideo_Clicked()
		{
			this.m_PlayButtonActive = false;
			this.m_PlayButtonStatechanged = true;
			Store.ShowRewardedVideo(this.onRewardedVideoFailedToLoad);
		}

		public void OnButtonBuy_Clicked()
		{
			base.StartCoroutine(this.ShowLoading());
			Store.Buy(this.OnGameBought);
		}

		public void OnButtonClose_Clicked()
		{
			wqLocalSingletonBehaviour<wqSingleWindowManager>.Instance.wndManager.HideWnd(this, true, false);
		}

		/// <summary>
		/// A failed purchase leaves the window open. The overlay fades out either way.
		/// </summary>
		public void OnGameBought(bool _result)
		{
			if (_result)
			{
				for (int i = 0; i < 60; i++)
				{
					Player.I.levelUnlock[i] = 1;
				}
				Player.I.isGameBought = true;
				wqLocalSingletonBehaviour<wqSingleWindowManager>.Instance.wndManager.HideWnd(this, true, false);
			}
			base.StopAllCoroutines();
			base.StartCoroutine(this.HideLoading());
		}

		/// <summary>
		/// MaxAvailableLevel indexes levelUnlock from zero, so 12 sets entry 11, and values above
		/// 60 unlock nothing. Only the map button whose levelNum equals CurrentLevel is refreshed.
		/// </summary>
		public void OnVideoWatched()
		{
			if (Player.I.MaxAvailableLevel <= 60)
			{
				Player.I.levelUnlock[Player.I.MaxAvailableLevel - 1] = 1;
			}
			MapLevelButton[] array = UnityEngine.Object.FindObjectsOfType<MapLevelButton>();
			if (array != null && array.Length > 0)
			{
				for (int i = 0; i < array.Length; i++)
				{
					if (Player.I.CurrentLevel == array[i].levelNum)
					{
						array[i].HandleOnMapButtonUpdate();
					}
				}
			}
			wqLocalSingletonBehaviour<wqSingleWindowManager>.Instance.wndManager.HideWnd(this, true, false);
		}

		/// <summary>
		/// Uses the same overlay fades as MetaMapManager: in over about 0.5 s, and out over about
		/// 0.67 s.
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

		public void onRewardedVideoLoaded()
		{
			this.m_PlayButtonActive = true;
			this.m_PlayButtonStatechanged = true;
		}

		public void onRewardedVideoFailedToLoad()
		{
			this.m_PlayButtonActive = false;
			this.m_PlayButtonStatechanged = true;
		}

		public void onRewardedVideoShown()
		{
			this.m_VideoShown = true;
			this.m_VideoStateChanged = true;
		}

		/// <summary>
		/// A finished video grants the unlock through OnVideoWatched. A closed one only lets Update
		/// turn the audio back on.
		/// </summary>
		public void onRewardedVideoFinished(int amount, string name)
		{
			this.m_VideoShown = false;
			this.m_VideoStateChanged = true;
			this.OnVideoWatched();
		}

		public void onRewardedVideoClosed()
		{
			this.m_VideoShown = false;
			this.m_VideoStateChanged = true;
		}

		[Header("Panel Labels")]
		public tk2dTextMesh unlockLevelsLabel;

		public tk2dTextMesh noAdvertisementLabel;

		public tk2dTextMesh noInternetLabel;

		[Header("Panel Buttons")]
		public tk2dSpriteButton m_BuyButton;

		public tk2dSpriteAnimator m_BuyAnim;

		public tk2dTextMesh m_BuyLabel;

		public tk2dSpriteButton m_PlayButton;

		public tk2dSpriteAnimator m_PlayAnim;

		public tk2dSprite m_PlayIcon;

		[Header("Loading Animation")]
		public tk2dSprite m_ShadowBack;

		public tk2dSprite m_SpriteAnim;

		public Color m_DisabledColor = new Color(0.5f, 0.5f, 0.5f, 1f);

		/// <summary>
		/// Starts true, so play is usable until a video is requested or fails.
		/// </summary>
		private bool m_PlayButtonActive = true;

		private bool m_PlayButtonStatechanged;

		private bool m_ShowNoAdText;

		private bool m_VideoShown;

		private bool m_VideoStateChanged;
	}
}

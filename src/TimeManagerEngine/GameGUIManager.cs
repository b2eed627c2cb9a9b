/*
 * Runs the in-level HUD and the exits from a level. On start it fades the scene in from black and
 * opens the start window. Show and Hide move the HUD panels in or out, using tweens or animation
 * clips. Start subscribes FinishLevel to the task manager's completion event; when it fires,
 * progress is saved and IE_FinishLevel waits for the car, the effects and a fireworks effect
 * before the finish window opens. The Move methods hide every window and pass a mode to
 * IE_FadeOut, which sets the next scene and loads "Loader".
 */
using DG.Tweening;
using System.Collections;
using TimeManagerEngine;
using UnityEngine;
using UnityEngine.UI;
namespace TimeManagerEngine
{
	public class GameGUIManager : wqLocalSingletonBehaviour<GameGUIManager>
	{
		public wqWindowManager windowManager;
		[SerializeField]
		private Animation bottomPanelAnim;
		[SerializeField]
		private Animation resourcesPanelAnim;
		[SerializeField]
		private Animation leftButtonsPanelAnim;
		[SerializeField]
		private Animation timerPanelAnim;
		[SerializeField]
		private Animation boostsPanelAnim;
		[SerializeField]
		private tk2dSprite shadowScene;
		[SerializeField]
		private GameObject uiBlocker;
		[SerializeField]
		private GameObject changeTutorialEnabledButton;
		[SerializeField]
		private tk2dTextMesh changeTutorialEnabledLabel;
		[SerializeField]
		private Text changeTutorialEnabledLabelText;
		/// <summary>
		/// Disabled by FinishLevel and enabled again by OpenFinishPanel, so the HUD takes no input
		/// between level completion and the finish window.
		/// </summary>
		public GraphicRaycaster graphicRaycaster;
		/// <summary>
		/// When true, Show and Hide move panels with DOTween to the Y values below; otherwise they
		/// play named Animation clips on the same objects.
		/// </summary>
		public bool useTweens;
		/// <summary>
		/// Local Y targets shared by the left-buttons, resources and timer panels; the timer's
		/// shown position sits 210 units below topPanels_show.
		/// </summary>
		public float topPanels_show;
		public float topPanels_hide;
		/// <summary>
		/// Local Y targets for the bottom panel and the boosts panel.
		/// </summary>
		public float bottomPanels_show;
		public float bottomPanels_hide;
		public Ease tweenType;
		/// <summary>
		/// Tween durations in seconds for Show and Hide.
		/// </summary>
		public float timeShow = 1f;
		public float timeHide = 1f;
		private void Start()
		{
			// FinishLevel removes itself from this event, so a completion is handled only once per
			// subscription.
			wqLocalSingletonBehaviour<TaskManager>.Instance.event_tasksCompleted += FinishLevel;
			StartCoroutine(IE_FadeIn());
		}
		private void OnEnable()
		{
			// The label is refreshed now only if a profile exists, but the subscription below is
			// made either way.
			if (Player.I.HaveProfiles())
			{
				UpdateChangeTutorialButton();
			}
			Player.I.event_tutorial_enabled_changed += UpdateChangeTutorialButton;
		}
		private void OnDisable()
		{
			// Paired with the subscription in OnEnable, so a disabled manager does not receive
			// tutorial toggle events.
			Player.I.event_tutorial_enabled_changed -= UpdateChangeTutorialButton;
		}
		private void UpdateChangeTutorialButton()
		{
			// The label names the action the button would take: it offers "disable" while the
			// tutorial is on and "enable" while it is off.
			changeTutorialEnabledLabelText.text = ((!Player.I.TutorialEnabled) ? LocalizationManager.GetLocalizedString("game_btn_enable_tutorial") : LocalizationManager.GetLocalizedString("game_btn_disable_tutorial"));
		}
		public void OpenPausePanel()
		{
			windowManager.ShowWnd("PausePanel");
			// Game time is frozen by setting the AppTimer scale to zero while the pause window is
			// shown.
			AppTimer.Instance.gameTimeScale = 0f;
		}
		public void OpenFinishPanel()
		{
			windowManager.HideAll();
			graphicRaycaster.enabled = true;
			windowManager.ShowWnd("FinishPanel");
		}
		public void MoveToGame(bool isRestart = true)
		{
			windowManager.HideAll();
			// Mode 0 means back into a game scene, 1 means a meta map and 2 means the main menu;
			// see IE_FadeOut.
			StartCoroutine(IE_FadeOut(0, isRestart));
		}
		public void MoveToMetaMap()
		{
			windowManager.HideAll();
			StartCoroutine(IE_FadeOut(1));
		}
		public void MoveToMainMenu()
		{
			windowManager.HideAll();
			StartCoroutine(IE_FadeOut(2));
		}
		public void ShowGamePanel()
		{
			Show();
		}
		public void FinishLevel()
		{
			// Stars are stored by zero-based index, so level 3 uses levelStars[2], and the higher
			// of the stored and current counts is kept, e.g. a stored 3 and a current 2 leave 3.
			Player.Instance.levelStars[Player.Instance.CurrentLevel - 1] = Mathf.Max(Player.Instance.levelStars[Player.Instance.CurrentLevel - 1], Player.Instance.currStarsAmount);
			wqGlobalSingletonBehaviour<AudioManager>.I.PlaySound(AudioClipId.sound_mission_completed, 3f);
			UIBlockerSetActive(val: true);
			if (graphicRaycaster)
			{
				graphicRaycaster.enabled = false;
			}
			changeTutorialEnabledButton.SetActive(value: false);
			wqLocalSingletonBehaviour<TaskManager>.Instance.event_tasksCompleted -= FinishLevel;
			// The next level is recorded as available and saved before the finish sequence starts.
			Player.Instance.MaxAvailableLevel = Player.Instance.CurrentLevel + 1;
			Player.Instance.Save();
			StartCoroutine(IE_FinishLevel());
		}
		public void Show(bool boosters = true)
		{
			if (useTweens)
			{
				leftButtonsPanelAnim.transform.DOLocalMoveY(topPanels_show, timeShow).SetEase(tweenType);
				resourcesPanelAnim.transform.DOLocalMoveY(topPanels_show, timeShow).SetEase(tweenType);
				// The timer panel is moved only when HigthComplexity is set.
				if (Player.I.HigthComplexity)
				{
					timerPanelAnim.transform.DOLocalMoveY(topPanels_show - 210f, timeShow).SetEase(tweenType);
				}
				bottomPanelAnim.transform.DOLocalMoveY(bottomPanels_show, timeShow).SetEase(tweenType);
				if (boosters)
				{
					// The boosts panel is activated before it moves, because the non-tween Hide
					// deactivates it.
					boostsPanelAnim.gameObject.SetActive(value: true);
					boostsPanelAnim.transform.DOLocalMoveY(bottomPanels_show, timeShow).SetEase(tweenType);
				}
			}
			else
			{
				bottomPanelAnim.Play("bottom_panel_show");
				resourcesPanelAnim.Play("resource_panel_show");
				if (Player.I.HigthComplexity)
				{
					timerPanelAnim.Play("timer_panel_show");
				}
				if (boosters)
				{
					boostsPanelAnim.gameObject.SetActive(value: true);
					boostsPanelAnim.Play("boosts_show");
				}
			}
		}
		private IEnumerator IE_ShowingGamePanels()
		{
			Show();
			yield return null;
		}
		public void UIBlockerSetActive(bool val)
		{
			if (uiBlocker)
			{
				uiBlocker.gameObject.SetActive(val);
			}
		}
		private IEnumerator IE_FinishLevel()
		{
			// Level 49 gets an extra 4 seconds of real time before the checks below.
			if (Player.Instance.CurrentLevel == 49)
			{
				yield return new WaitForSecondsRealtime(4f);
			}
			// Polls every 0.1 real seconds until the car has left and the effect manager allows
			// finishing, so a paused time scale does not stall the waits.
			while (!CarController.isLeaved)
			{
				yield return new WaitForSecondsRealtime(0.1f);
			}
			while (!wqLocalSingletonBehaviour<EffectManager>.I.CanFinishLevel())
			{
				yield return new WaitForSecondsRealtime(0.1f);
			}
			EffectBase eff = wqLocalSingletonBehaviour<EffectManager>.I.CreateEffect(EffectType.kEffect_LevelFinish, isAutoPlay: true);
			wqGlobalSingletonBehaviour<AudioManager>.I.PlaySound(AudioClipId.sound_firework);
			// The finish panel opens only after the fireworks effect has stopped playing.
			while (eff.IsPlaying)
			{
				yield return 0;
			}
			OpenFinishPanel();
		}
		private IEnumerator IE_FadeIn()
		{
			Color col = new Color(0f, 0f, 0f, 1f);
			shadowScene.color = col;
			shadowScene.gameObject.SetActive(value: true);
			while (col.a > 0f)
			{
				shadowScene.color = col;
				// Alpha falls by 1.5 per second, so the fade from 1 to 0 takes about 0.67 s;
				// Mathf.Max stops it at exactly 0 so the loop ends.
				col.a = Mathf.Max(0f, col.a - 1.5f * Time.deltaTime);
				yield return 0;
			}
			shadowScene.gameObject.SetActive(value: false);
			windowManager.ShowWnd("StartPanel");
		}
		public void Hide(bool boosters = true)
		{
			if (useTweens)
			{
				leftButtonsPanelAnim.transform.DOLocalMoveY(topPanels_hide, timeHide).SetEase(tweenType);
				resourcesPanelAnim.transform.DOLocalMoveY(topPanels_hide, timeHide).SetEase(tweenType);
				timerPanelAnim.transform.DOLocalMoveY(topPanels_hide, timeHide).SetEase(tweenType);
				bottomPanelAnim.transform.DOLocalMoveY(bottomPanels_hide, timeHide).SetEase(tweenType);
				if (boosters)
				{
					boostsPanelAnim.transform.DOLocalMoveY(bottomPanels_hide, timeHide).SetEase(tweenType);
				}
			}
			else
			{
				bottomPanelAnim.Play("bottom_panel_hide");
				resourcesPanelAnim.Play("resource_panel_hide");
				if (Player.I.HigthComplexity)
				{
					timerPanelAnim.Play("timer_panel_hide");
				}
				if (boosters)
				{
					boostsPanelAnim.gameObject.SetActive(value: false);
				}
			}
		}
		/// <summary>
		/// The current level is read before the fade so the scene choice uses the level being left.
		/// </summary>
		private IEnumerator IE_FadeOut(int mode, bool isRestart = true)
		{
			int currLevel = Player.I.CurrentLevel;
			Color col = new Color(0f, 0f, 0f, 0f);
			shadowScene.gameObject.SetActive(value: true);
			Hide();
			while (col.a < 1f)
			{
				shadowScene.color = col;
				// Alpha rises by 2 per second, so covering the screen takes about 0.5 s before the
				// scene changes.
				col.a = Mathf.Min(1f, col.a + 2f * Time.deltaTime);
				yield return 0;
			}
			switch (mode)
			{
			case 0:
				if (isRestart)
				{
					// A restart reloads the current scene directly and skips the Loader scene and
					// the save.
					Application.LoadLevel(Application.loadedLevel);
					yield break;
				}
				// The first unshown comic whose world-boundary level equals the current level is
				// chosen and flagged in comicsShowed, so each comic plays once; Save then stores
				// the flag.
				if (!isRestart && Player.I.comicsShowed[1] == 0 && currLevel == Player.level_world1)
				{
					Player.I.NextScene = "Comics02";
					Player.I.comicsShowed[1] = 1;
				}
				else if (!isRestart && Player.I.comicsShowed[2] == 0 && currLevel == Player.level_world2)
				{
					Player.I.NextScene = "Comics03";
					Player.I.comicsShowed[2] = 1;
				}
				else if (!isRestart && Player.I.comicsShowed[3] == 0 && currLevel == Player.level_world3)
				{
					Player.I.NextScene = "Comics04";
					Player.I.comicsShowed[3] = 1;
				}
				else if (!isRestart && Player.I.comicsShowed[4] == 0 && currLevel == Player.level_world4)
				{
					Player.I.NextScene = "Comics05";
					Player.I.comicsShowed[4] = 1;
				}
				else if (!isRestart && Player.I.comicsShowed[8] == 0 && currLevel == Player.level_world5)
				{
					Player.I.NextScene = "Comics07";
					Player.I.comicsShowed[8] = 1;
				}
				else if (currLevel > Player.level_world4)
				{
					Player.I.NextScene = "SecondaryMetaMap";
				}
				else
				{
					Player.I.NextScene = "MetaMap";
				}
				Player.I.Save();
				break;
			case 1:
				if (currLevel > Player.level_world4)
				{
					Player.I.NextScene = "SecondaryMetaMap";
				}
				else
				{
					Player.I.NextScene = "MetaMap";
				}
				break;
			default:
				Player.I.NextScene = "MainMenu";
				break;
			}
			// Every non-restart path goes through the Loader scene, which is expected to open
			// Player.I.NextScene.
			Application.LoadLevel("Loader");
		}
		private void OnChangeTutorialEnabledButton_clicked()
		{
			// The confirm window reads its callbacks and text from the static GUIPanelsParams, so
			// these must be set before ChangeWndTo opens it.
			GUIPanelsParams.OnConfirmYes = delegate
			{
				Player.I.TutorialEnabled = !Player.I.TutorialEnabled;
				windowManager.HideWnd("ConfirmPanel");
			};
			GUIPanelsParams.OnConfirmNo = delegate
			{
				windowManager.HideWnd("ConfirmPanel");
			};
			// The title and body describe the toggle from the current state: disable while
			// enabled, enable while disabled.
			if (Player.I.TutorialEnabled)
			{
				GUIPanelsParams.confirmTitle = LocalizationManager.GetLocalizedString("tutorial_txt_disable_tutorial");
				GUIPanelsParams.confirmBody = LocalizationManager.GetLocalizedString("tutorial_dlg_disable_tutorial");
			}
			else
			{
				GUIPanelsParams.confirmTitle = LocalizationManager.GetLocalizedString("tutorial_txt_enable_tutorial");
				GUIPanelsParams.confirmBody = LocalizationManager.GetLocalizedString("tutorial_dlg_enable_tutorial");
			}
			windowManager.ChangeWndTo("ConfirmPanel");
		}
	}
}

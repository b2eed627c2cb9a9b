/*
 * Runs the level countdown that removes the three stars one by one and drains the time progress
 * bar. The countdown runs only when Player.I.HigthComplexity is set; otherwise currStarsAmount
 * keeps the maximum that Start gives it. Every 0.2 s IE_UpdateTimer adds time scaled by
 * gameTimeScale, and adds nothing while a freeze-time boost works or PauseTimer is set. The
 * thresholds endCodtitionAmount03, 02 and 01 remove stars 0, 1 and 2 in that order, and each
 * removal updates currStarsAmount and starts IE_HideStar. currIndex counts removed stars, picks
 * the progress bar segment, and ends the loop at 3.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

namespace TimeManagerEngine
{
	public class TimerPanel : wqLocalSingletonBehaviour<TimerPanel>
	{
		public tk2dTextMesh levelNumber;
		public Text levelNumberText;
		public tk2dUIProgressBar timeProgress;
		public GameObject timeProgressFiller;
		public ParticleSystem hideEffect;
		public GameObject[] stars;
		public Animation[] starsAnims;
		private float[] progressValue = new float[]{ .5f, .2f, .0f }; // 3 - 1, 2 - .5, 1 - .2
		private bool[] isNeedHidding = new bool[]{ true, true, true };
		private bool[] isNeedAnimating = new bool[]{ true, true, true };
		private bool[] isNeedAlert = new bool[]{ true, true, true };
		private float levelTime;
		private int currIndex; // 0 - 3 stars, 3 - no stars
		private Vector3 hideEffectPos = Vector3.zero;
		/// <summary>
		/// A star's warning animation plays once fewer than this many seconds remain before its
		/// threshold.
		/// </summary>
		private float offLevelTimeToAnim = 5.0f;
		private float alertDelaySeconds = 10.0f;
		public bool PauseTimer = false;

		private void Start() {
			Player.Instance.currStarsAmount = Player.MAX_STARS;
			levelNumberText.text = string.Format (LocalizationManager.GetLocalizedString ("game_txt_level"), Player.Instance.CurrentLevel);

			if (Player.I.HigthComplexity) {
				StartCoroutine (IE_UpdateTimer ());
			}
		}

		IEnumerator IE_UpdateTimer() {
			while (currIndex < 3) {
				yield return new WaitForSeconds (0.2f);
				float tempAddTime = 0.2f * AppTimer.Instance.gameTimeScale;
				if (BoostsManager.Instance.boosts [BoostsManager.BoostType.FreezeTime].isWorking || BoostsManager.Instance.boosts [BoostsManager.BoostType.FreezeTimeBonused].isWorking) {
					tempAddTime = 0;
				}

				if (PauseTimer) {
					tempAddTime = 0;
				}

				levelTime += tempAddTime;

				//animating: STAR 1
				if (isNeedAnimating [0] && offLevelTimeToAnim > TaskManager.Instance.endCodtitionAmount03 - levelTime) {
					starsAnims [0].Play ();
					isNeedAnimating [0] = false;
				//animating: STAR 2
				} else if (isNeedAnimating [1] && offLevelTimeToAnim > TaskManager.Instance.endCodtitionAmount02 - levelTime) {
					starsAnims [1].Play ();
					isNeedAnimating [1] = false;
				//animating: STAR 3
				} else if (isNeedAnimating [2] && offLevelTimeToAnim > TaskManager.Instance.endCodtitionAmount01 - levelTime) {
					starsAnims [2].Play ();
					isNeedAnimating [2] = false;
				}

				//alerting: STAR 1
				if (isNeedAlert [0] && levelTime + alertDelaySeconds >= TaskManager.I.endCodtitionAmount03) {
					isNeedAlert [0] = false;
				}
				//alerting: STAR 2
				if (isNeedAlert [1] && levelTime + alertDelaySeconds >= TaskManager.I.endCodtitionAmount02) {
					isNeedAlert [1] = false;
				}
				//alerting: STAR 3
				if (isNeedAlert [2] && levelTime + alertDelaySeconds >= TaskManager.I.endCodtitionAmount01) {
					isNeedAlert [2] = false;
				}

				//hiding: STAR 1
				if (isNeedHidding [0] && levelTime >= TaskManager.Instance.endCodtitionAmount03) {
					Player.Instance.currStarsAmount = 2;
					isNeedHidding [0] = false;
					StartCoroutine (IE_HideStar (0));
					AudioManager.I.PlaySound (AudioClipId.sound_clocking);
					currIndex = 1;
				//hiding: STAR 2
				} else if (isNeedHidding [1] && levelTime >= TaskManager.Instance.endCodtitionAmount02) {
					Player.Instance.currStarsAmount = 1;
					isNeedHidding [1] = false;
					StartCoroutine (IE_HideStar (1));
					AudioManager.I.PlaySound (AudioClipId.sound_clocking);
					currIndex = 2;
				//hiding: STAR 3
				} else if (isNeedHidding [2] && levelTime >= TaskManager.Instance.endCodtitionAmount01) {
					Player.Instance.currStarsAmount = 0;
					isNeedHidding [2] = false;
					StartCoroutine (IE_HideStar (2));
					AudioManager.I.PlaySound (AudioClipId.sound_clocking);
					currIndex = 3;
				}
					
				//updating the progressbar on its own interval
				if (currIndex == 0) {
					timeProgress.Value = 1 - (1 - progressValue [0]) * (levelTime / TaskManager.Instance.endCodtitionAmount03);
				} else if (currIndex == 1) {
					timeProgress.Value = progressValue [0] - (progressValue [0] - progressValue [1]) * (levelTime - TaskManager.Instance.endCodtitionAmount03) / (TaskManager.Instance.endCodtitionAmount02 - TaskManager.Instance.endCodtitionAmount03);
				} else if (currIndex == 2) {
					timeProgress.Value = progressValue [1] - (progressValue [1] - progressValue [2]) * (levelTime - TaskManager.Instance.endCodtitionAmount02) / (TaskManager.Instance.endCodtitionAmount01 - TaskManager.Instance.endCodtitionAmount02);
				} else if (currIndex == 3) {
					timeProgress.Value = 0;
				}
			}
		}

		/// <summary>
		/// A single hideEffect is moved to the hidden star's position, keeping its own z. It plays
		/// there, and the coroutine waits until it stops and then 0.2 s more before deactivating
		/// it. For the last star the filler is hidden at once and the whole bar is hidden at the
		/// end.
		/// </summary>
		IEnumerator IE_HideStar(int index) {
			stars [index].SetActive (false);

			hideEffectPos = stars [index].transform.localPosition;
			hideEffectPos.z = hideEffect.transform.localPosition.z;
			hideEffect.transform.localPosition = hideEffectPos;

			hideEffect.gameObject.SetActive (true);
			hideEffect.Play ();
			if (index == 2) {
				timeProgressFiller.SetActive (false);
			}
			while (hideEffect.isPlaying) {
				yield return 0;
			}
			yield return new WaitForSeconds (0.2f);
			hideEffect.gameObject.SetActive (false);

			//hide the progress bar after the last star
			if (index == 2) {
				timeProgress.gameObject.SetActive (false);
			}
		}
	}
}

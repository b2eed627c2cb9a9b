/*
 * Drives one boost button every frame from BoostsManager's state. A locked boost greys the button
 * and disables this script. During cooldown, the foreground fill and the cooldown line follow the
 * elapsed fraction. While the boost works, the active sprite shows, and for non-toggled boosts a
 * bar shows the remaining work time. The frame a cooldown finishes fires the static handler, an
 * effect and a sound.
 */
using UnityEngine;

namespace TimeManagerEngine
{
	public class UIBoostItem : MonoBehaviour {

		public BoostsManager.BoostType boostType;
		public tk2dFilledSprite sprite_foreground;
		public tk2dBaseSprite sprite_background;
		public tk2dBaseSprite sprite_active;
		public tk2dUIProgressBar workTimeProgressBar;
		public tk2dBaseSprite sprite_coolDownLine;
		public float fill_minVal = 0.092f;
		public float fill_maxVal = 1.0f;
		public Vector3 coolDownLine_minPos = new Vector3(0.0f, -69.6f, -0.7f);
		public Vector3 coolDownLine_maxPos = new Vector3(0.0f, 19.0f, -0.7f);
		public bool isBonused;
		/// <summary>
		/// Static, so every subscriber hears about every item's finished cooldown, with the boost
		/// type passed as the argument.
		/// </summary>
		public static System.Action<BoostsManager.BoostType> BoostCooldownCompleteHandler;
		Vector3 effectSpawnLocalPos = new Vector3(0, 30, -5);

		//! Return boost information
		public BoostsManager.Boost boost
		{
			get {
				if (BoostsManager.Instance.boosts == null)
					return null;

				return BoostsManager.Instance.boosts[boostType];
			}
		}
	
		// Update is called once per frame
		void Update () 
		{
			if (boost == null)
				return;

			//! If boost is locked
			if (!boost.isAvailable)
			{
				workTimeProgressBar.gameObject.SetActive (false);
				sprite_active.gameObject.SetActive (false);
				sprite_coolDownLine.gameObject.SetActive (false);

				sprite_background.gameObject.SetActive(true);
				sprite_background.color = new Color (0.5f, 0.5f, 0.5f);
				sprite_foreground.gameObject.SetActive(false);

				// Turning the script off stops Update, so a locked boost stays grey until
				// something enables the script again.
				enabled = false;
				return;
			}

			// The line is still active from the previous frame only while a cooldown was running.
			// It is switched off just below, so the completion fires once per cooldown.
			if (sprite_coolDownLine.gameObject.activeSelf && boost.isReadyToUse) {
				if (BoostCooldownCompleteHandler != null) {
					BoostCooldownCompleteHandler (boostType);
				}
				OnBoostCooldownComplete ();
			}
			
			sprite_active.gameObject.SetActive (boost.isWorking);
			workTimeProgressBar.gameObject.SetActive (boost.isWorking && !boost.isToggled);
			sprite_background.gameObject.SetActive(!boost.isWorking);
			sprite_foreground.gameObject.SetActive (!boost.isWorking);
			sprite_coolDownLine.gameObject.SetActive(!boost.isReadyToUse && !boost.isWorking);

			if (!boost.isReadyToUse && !boost.isWorking)
			{
				// For example, with a 60 s cooldown and 15 s left, percent is 0.75. The fill is
				// 0.75 × 0.908 + 0.092 = 0.773, and the line's y is -69.6 + 0.75 × 88.6 = -3.15.
				var percent = 1 - (boost.RemainingCooldownTime / BoostsManager.BoostCooldownTime[boostType]);
				sprite_foreground.fillValue = percent * (fill_maxVal - fill_minVal) + fill_minVal;
				// Snaps the fill to full at the end of the cooldown.
				if (Mathf.Approximately (percent, 1)) {
					sprite_foreground.fillValue = 1;
				}
				sprite_foreground.Build ();
				sprite_coolDownLine.transform.localPosition = percent * (coolDownLine_maxPos - coolDownLine_minPos) + coolDownLine_minPos;
			}

			if (boost.isWorking)
			{        
				workTimeProgressBar.Value = boost.remainingWorkTime / BoostsManager.BoostWorkTime[boostType];
			}
		}

		void OnBoostCooldownComplete() {
			// On level 10 the effect and sound are skipped; the static handler has already been
			// invoked.
			if (Player.I.CurrentLevel == 10) {
				return;
			}
			EffectManager.I.CreateEffect(EffectType.kEffect_BoostAvailable, transform.position + effectSpawnLocalPos);
			AudioManager.I.PlaySound (AudioClipId.sound_bonus_ready);
		}

		//! Instantly use boost
		void OnClick()
		{
			BoostsManager.Instance.UseBoost(boostType);
		}
	}
}

/*
 * Shows a building's countdown text. Panels above the "UpperLimitMarker" object are moved down 250
 * units in Start. UpdateTimer also invokes TimerCallEvent once the span has gone below zero.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

namespace TimeManagerEngine
{
	/// <summary>
	/// Shows building timer and other informations
	/// </summary>
	public class WorkPanel : MonoBehaviour 
	{
		[SerializeField]
		private Text timerLabel;

		public Action TimerCallEvent;

		void Start ()
		{
			if (transform.position.y > GameObject.Find ("UpperLimitMarker").transform.position.y) {
				transform.Translate (Vector2.down * 250);
			}
		}

		public void UpdateTimer (TimeSpan t) {
			// One second is added so the display rounds up. For example, 0:59 shows "01:00" and
			// 1:30 shows "01:31". TimeSpan.Seconds goes negative only once the span is at least
			// one second below zero.
			timerLabel.text = String.Format("{0:D2}:{1:D2}", t.Minutes + (t.Seconds + 1) / 60, (t.Seconds + 1) % 60);
			if (t.Seconds < 0 && TimerCallEvent != null) {
				TimerCallEvent ();
			}
		}

	}
}

/*
 * End-of-level window. When it opens, it picks the buttons and title from the star count: a
 * negative count means a loss, and reaching MAX_STARS switches to the expert buttons. It also
 * fills the trophy slots from the achievements earned this run, shifts the trophy row by how many
 * slots are filled, and saves the level data. After the show animation finishes, it sends a stars
 * analytics event and shows the stars one at a time. Continue and Restart close the window and
 * hand control back to the level manager.
 */
#region using

using System;
using System.Collections;
using DG.Tweening;
using UnityEngine;

#endregion

namespace TimeManagerEngine
{
	public class FinishPanel : wqWindowCustomClip
	{
		public GameObject buttonEye;
		public GameObject buttonGroupNormal;
	    public GameObject buttonGroupExpert;
		public GameObject buttonContinue;

        public GameObject textTitle;
	    public GameObject textTitleLose;

	    public GameObject trophiesGroup;
		public GameObject [] stars;
		public AchievementElement[] trophies;

		private float trophiesOffsetX = 160f;
		private Vector3 pos = Vector3.zero;
		/// <summary>
		/// Trophy row position from the first show; it is cached so that later shows start from it
		/// and the shift doesn't add up.
		/// </summary>
		private Vector3? trophiesGroupPos;
		private int i;
		private int counter = 0;

		protected override void OnStartShow ()
		{
			base.OnStartShow ();

			if (buttonEye)
			    buttonEye.SetActive(false);
			
			// A negative star count means the level was lost. That hides Continue and the normal
			// title and shows the lose title, while the normal button group still shows because
			// the count is below MAX_STARS.
			buttonGroupNormal.SetActive (Player.Instance.currStarsAmount < Player.MAX_STARS);
		    buttonContinue.SetActive(Player.Instance.currStarsAmount >= 0);
            textTitle.SetActive(Player.Instance.currStarsAmount >= 0);
		    textTitleLose.SetActive(Player.Instance.currStarsAmount < 0);
            buttonGroupExpert.SetActive (Player.Instance.currStarsAmount >= Player.MAX_STARS);

			// The shift step is the distance of the first trophy slot from the row's centre, taken
			// as a positive value: a slot at x -160 gives 160.
			trophiesOffsetX = Mathf.Abs(trophies[0].transform.localPosition.x);

			counter = 0;
			for (i = 0; i < trophies.Length; i++)
			{
				if (i < AchievementManager.Instance.earnedList.Count)
				{
					trophies [i].Init (AchievementManager.Instance.earnedList [i], true);
					trophies [i].gameObject.SetActive (true);
					counter++;
				}
				else
				{
					trophies [i].gameObject.SetActive (false);
				}
			}
			// With one trophy the row moves by the full step (160 in the example above), with two
			// by half a step (80), and with any other count it stays at its cached position.
			if (trophiesGroupPos == null)
				trophiesGroupPos = trophiesGroup.transform.localPosition;
			pos = trophiesGroupPos.Value;
			if (counter == 1)
			{
				pos.x += trophiesOffsetX;
			}
			else if (counter == 2)
			{
				pos.x += (trophiesOffsetX / 2f);
			}
			trophiesGroup.transform.localPosition = pos;
			Player.I.SaveLevelData();
		}

		protected override void OnFinishShow ()
		{
			base.OnFinishShow ();

			AnalyticsEvents.SendEvent (AnalyticsEvents.m_LevelStars + Player.I.CurrentLevel + " - " + Player.I.currStarsAmount);

			StartCoroutine (IE_ShowStars ());
		}

		public void OnButtonContinue_Click ()
		{
			GameGUIManager.Instance.windowManager.HideWnd(this);
			GameGUIManager.Instance.MoveToGame(false);
			LevelDataManager.Instance.NextLevel();
		}

		public void OnButtonRestart_Click ()
		{
			AnalyticsEvents.SendEvent (AnalyticsEvents.m_RestartLevel + Player.I.CurrentLevel);
			
			GameGUIManager.Instance.windowManager.HideWnd(this);
			GameGUIManager.Instance.MoveToGame(true);
			LevelDataManager.Instance.RestartLevel ();
		}

		IEnumerator IE_ShowStars ()
		{
			// Shows one star every 0.2 seconds: three stars appear at 0.2, 0.4 and 0.6 s. A zero
			// or negative count shows none.
			for (i = 0; i < Player.Instance.currStarsAmount; i++)
			{
				yield return new WaitForSeconds (0.2f);
				stars [i].SetActive (true);
			}
		}
	}
}

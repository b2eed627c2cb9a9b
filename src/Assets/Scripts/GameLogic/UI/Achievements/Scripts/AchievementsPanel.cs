/*
 * Achievements window. It hides any open trophy description when it starts showing and when OK is
 * clicked, before asking the window manager to hide itself.
 */
using UnityEngine;

namespace TimeManagerEngine
{
	/// <summary>
	/// Handles achievements window 
	/// </summary>
	public class AchievementsPanel : wqWindowCustomClip 
	{
		protected override void OnStartShow()
		{
			base.OnStartShow();

			AchievementDescription.Instance.Hide();
		}

		public void OnButtonOk_Clicked()
        {
            AchievementDescription.Instance.Hide();
            wqSingleWindowManager.Instance.wndManager.HideWnd(this, true, false);
		}
	}
}

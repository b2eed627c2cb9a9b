/*
 * A confirmation window that shows the title and body text held in GUIPanelsParams when it starts
 * showing. Its Yes and No buttons call the callbacks stored there. When a callback is absent, the
 * window hides itself through the main menu window manager.
 */
using UnityEngine;

namespace TimeManagerEngine
{
	public class ConfirmPanel : wqWindowCustomClip
	{
		[SerializeField]
		private tk2dTextMesh textTitle;
		[SerializeField]
		private tk2dTextMesh textBody;
		
		protected override void OnStartShow()
		{
			// The title mesh is optional, while the body mesh is used without a check. The base
			// show runs only after both texts are committed.
			if (textTitle)
			{
			    textTitle.text = GUIPanelsParams.confirmTitle;
			    textTitle.Commit();
			}

            textBody.text = GUIPanelsParams.confirmBody;
			textBody.Commit();

			base.OnStartShow();
		}

		public void OnButtonClick_Yes()
		{
            if (GUIPanelsParams.OnConfirmYes != null)
                GUIPanelsParams.OnConfirmYes();
            else
                MainMenuManager.Instance.windowManager.HideWnd(this, true, false);
		}
		
		public void OnButtonClick_No()
		{
			if (GUIPanelsParams.OnConfirmNo != null)
                GUIPanelsParams.OnConfirmNo();
			else 
                MainMenuManager.Instance.windowManager.HideWnd(this, true, false);
		}
	}
}

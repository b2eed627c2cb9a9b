/*
 * Shows a message whose title and body are read from GUIPanelsParams, so the caller must set them
 * before opening. OK runs the caller's OnMessageOk if one is set; otherwise the panel hides
 * itself.
 */
#region using

using UnityEngine;

#endregion

namespace TimeManagerEngine
{
	public class MessagePanel : wqWindowCustomClip
	{
		[SerializeField] private tk2dTextMesh textTitle;
		[SerializeField] private tk2dTextMesh textBody;

		protected override void OnStartShow ()
		{
			if (textTitle != null)
			{
				// The texts are set before base.OnStartShow, so they are already in place when the
				// show starts.
				textTitle.text = GUIPanelsParams.messageTitle;
				textTitle.Commit ();
			}
			textBody.text = GUIPanelsParams.messageBody;
			textBody.Commit ();

			base.OnStartShow ();
		}

		public void OnButtonClick_Ok ()
		{
			if (GUIPanelsParams.OnMessageOk != null)
				GUIPanelsParams.OnMessageOk ();
			else
				MainMenuManager.Instance.windowManager.HideWnd (this);
		}
	}
}

/*
 * Message panel whose OK button closes it through the meta map window manager.
 */
using UnityEngine;

namespace TimeManagerEngine
{
	public class LockMessagePanel : wqWindowCustomClip
	{
		[SerializeField] private tk2dTextMesh textTitle;
		[SerializeField] private tk2dTextMesh textBody;
		
		public void OnButtonClick_Ok()
	    {
	        MetaMapManager.Instance.windowManager.HideWnd(this, true);
	    }
	}
}

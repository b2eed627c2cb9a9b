using UnityEngine;


namespace TimeManagerEngine
{
	public class wqSingleWindowManager : wqLocalSingletonBehaviour<wqSingleWindowManager>
	{
		//the scene's window manager (the one its MainMenuManager / MetaMapManager / GameGUIManager holds)
		public wqWindowManager wndManager;

		public override void DoAwake()
		{
			base.DoAwake();

			if (wndManager == null)
			{
				wndManager = GetComponent<wqWindowManager>();
			}
			if (wndManager == null)
			{
				wndManager = FindObjectOfType<wqWindowManager>();
			}
		}
	}
}

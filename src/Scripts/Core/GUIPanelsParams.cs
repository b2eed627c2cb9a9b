/*
 * Static slots, shared across code, for the confirm and message panel texts and the callbacks of
 * their buttons.
 */
using UnityEngine;

namespace TimeManagerEngine
{
	public static class GUIPanelsParams
	{
		public static string confirmTitle="";
		public static string confirmBody="";
		
		public static string messageTitle="";
		public static string messageBody="";
		
		public delegate void PanelButtonClick();
		
		public static PanelButtonClick OnConfirmYes;
		public static PanelButtonClick OnConfirmNo;
		
		public static PanelButtonClick OnMessageOk;
		
	}
}

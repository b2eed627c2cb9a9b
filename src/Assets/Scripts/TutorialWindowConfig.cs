using System;

namespace TimeManagerEngine
{
	/// <summary>
	/// Message window of a tutorial step.
	/// </summary>
	[Serializable]
	public class TutorialWindowConfig
	{
		public WindowType windowType;
		public string windowMsg;
		public WindowPosition windowPosition;
	}
}

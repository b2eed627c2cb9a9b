using System;
using System.Collections.Generic;

namespace TimeManagerEngine
{
	/// <summary>
	/// One tutorial step: the objects to point at and the message window.
	/// </summary>
	[Serializable]
	public class TutorElement
	{
		public List<TutorSavedObject> tutorObjects = new List<TutorSavedObject>();
		public TutorialWindowConfig windowsConfig;
		public bool isJustClick;
	}
}

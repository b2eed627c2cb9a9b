using System;
using System.Collections.Generic;
using UnityEngine;

namespace TimeManagerEngine
{
	/// <summary>
	/// Tutorial of one level: its steps and the window prefab that shows their messages.
	/// </summary>
	[Serializable]
	public class TutorConfig
	{
		public int levelNumber;
		public GameObject windowPrefab;
		public List<TutorElement> tutorElemens = new List<TutorElement>();
	}
}

using System;
using UnityEngine;

namespace TimeManagerEngine
{
	/** The prefab of an animated environment object type **/
	[Serializable]
	public class EnvironmentPrefab
	{
		public EnvironmentType EnvironmentType;
		public GameObject EnvirnmentPrefab;
	}
}

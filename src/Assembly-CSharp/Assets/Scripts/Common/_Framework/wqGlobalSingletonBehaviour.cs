using UnityEngine;

namespace TimeManagerEngine
{
	// The scene singleton, kept across scene loads.
	public class wqGlobalSingletonBehaviour<T> : wqLocalSingletonBehaviour<T> where T : wqGlobalSingletonBehaviour<T>
	{
		public override void DoAwake()
		{
			DontDestroyOnLoad(gameObject);
		}
	}
}

using UnityEngine;

namespace TimeManagerEngine
{
	public class wqGlobalSingletonBehaviour<T> : MonoBehaviour where T : wqGlobalSingletonBehaviour<T>
	{
		private static T instance;

		public static bool Inited
		{
			get { return instance != null; }
		}

		public static T Instance
		{
			get
			{
				if (instance == null)
					instance = FindObjectOfType<T>() ?? new GameObject(typeof(T).Name).AddComponent<T>();
				return instance;
			}
		}

		public static T I
		{
			get { return Instance; }
		}

		public virtual void Awake()
		{
			if (instance != null && instance != this)
			{
				Destroy(gameObject);
				return;
			}
			instance = (T)this;
			DontDestroyOnLoad(gameObject);
			DoAwake();
		}

		public virtual void OnDestroy()
		{
			if (instance != this)
				return;
			instance = null;
			DoDestroy();
		}

		public virtual void DoAwake()
		{
		}

		public virtual void DoDestroy()
		{
		}
	}
}

/*
 * Keeps one static instance per subclass T: Instance finds a T in the scene or makes a new object
 * with one, Awake claims the slot, and OnDestroy frees it only for its holder.
 */
using UnityEngine;

namespace TimeManagerEngine
{
	public class wqLocalSingletonBehaviour<T> : MonoBehaviour where T : wqLocalSingletonBehaviour<T>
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

		protected virtual void Awake()
		{
			if (instance != null && instance != this)
			{
				// Removes only the duplicate component, not its object.
				Destroy(this);
				return;
			}
			instance = (T)this;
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

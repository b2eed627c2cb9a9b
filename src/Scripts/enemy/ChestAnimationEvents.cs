using System;
using UnityEngine;

namespace TimeManagerEngine
{
	/// <summary>
	/// Delegate for chest animation events. Called by animation.
	/// </summary>
	public class ChestAnimationEvents : MonoBehaviour
	{
		#region Fields
		/// <summary>
		/// Must be set in the inspector to the chest whose death this animation reports.
		/// </summary>
		[SerializeField]
		private Chest m_Target;
		#endregion
		
		#region Methods
		/// <summary>
		/// Invoked by name from an animation event. It forwards to Chest.OnDead.
		/// </summary>
		private void DeadEvent()
		{
			m_Target.OnDead();
		}
		#endregion
	}
}

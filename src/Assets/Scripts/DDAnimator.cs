using UnityEngine;

namespace DDay
{
	/// <summary>
	/// Holds the animation of the button that the tutorial arrows point at.
	/// </summary>
	public class DDAnimator : MonoBehaviour
	{
		public Animation buttonAnimation;
	}
}

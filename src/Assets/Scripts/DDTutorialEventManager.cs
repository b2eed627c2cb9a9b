using UnityEngine;

namespace DDay
{
	/// <summary>
	/// Tutorial events of the scene; BaseObject.Init looks it up.
	/// </summary>
	public class DDTutorialEventManager : MonoBehaviour
	{
	}
}

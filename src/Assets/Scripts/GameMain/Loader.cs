using UnityEngine;
using System.Collections;

namespace TimeManagerEngine
{
	/// <summary>
	/// Leaves the scene after a delay. The first scene sets nextScene and goes through "Loader";
	/// the "Loader" scene leaves nextScene empty and loads Player.I.NextScene.
	/// </summary>
	public class Loader : MonoBehaviour
	{
		public string nextScene;
		public float delay;

		IEnumerator Start()
		{
			yield return new WaitForSeconds(delay);
			if (string.IsNullOrEmpty(nextScene))
			{
				Application.LoadLevel(Player.I.NextScene);
			}
			else
			{
				Player.I.NextScene = nextScene;
				Application.LoadLevel("Loader");
			}
		}
	}
}

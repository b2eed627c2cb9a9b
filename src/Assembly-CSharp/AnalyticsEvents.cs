/*
 * Holds text prefixes for level event names; SendEvent only writes the given name to the Unity
 * log.
 */
using UnityEngine;

namespace TimeManagerEngine
{
	public static class AnalyticsEvents
	{
		public const string m_PlayingOnLevel = "Playing on level ";
		public const string m_RestartLevel = "Restart level ";
		public const string m_LevelStars = "Stars on level ";

		public static void SendEvent(string eventName)
		{
			Debug.Log("Analytics event: " + eventName);
		}
	}
}

/*
 * Static front for ScheduleHelper's delayed calls. Scheduling goes straight to ScheduleHelper.I,
 * while removal is skipped unless ScheduleHelper.Inited is true.
 */
namespace TimeManagerEngine
{
	/// <summary>
	/// Delayed calls; ScheduleHelper runs them.
	/// </summary>
	public static class Schedule
	{
		public static void Action(System.Action action, float delay, bool isGameTime = false)
		{
			ScheduleHelper.I.ScheduleAction(action, delay, isGameTime);
		}

		public static void RemoveAction(System.Action action)
		{
			if (ScheduleHelper.Inited)
				ScheduleHelper.I.RemoveAction(action);
		}
	}
}

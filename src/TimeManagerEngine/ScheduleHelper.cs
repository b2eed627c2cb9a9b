using System;
using System.Collections.Generic;
using UnityEngine;

namespace TimeManagerEngine
{
	/// <summary>
	/// Delayed calls of the scene, run from Update. A delay in game time counts AppTimer's gameDTime, so it stands
	/// still while the game is paused; any other delay counts real time. A call comes one frame after it was
	/// scheduled at the soonest, so a 0 delay can still be removed by whatever runs in the same frame.
	/// </summary>
	public class ScheduleHelper : wqLocalSingletonBehaviour<ScheduleHelper>
	{
		private class ScheduledAction
		{
			public Action action;
			public float delay;
			public bool isGameTime;
		}

		private List<ScheduledAction> actions = new List<ScheduledAction>();
		private List<ScheduledAction> newActions = new List<ScheduledAction>(); // scheduled since the last Update

		public void ScheduleAction(Action action, float delay, bool isGameTime = false)
		{
			newActions.Add(new ScheduledAction { action = action, delay = delay, isGameTime = isGameTime });
		}

		public void RemoveAction(Action action)
		{
			actions.RemoveAll(a => a.action == action);
			newActions.RemoveAll(a => a.action == action);
		}

		private void Update()
		{
			float gameDTime = AppTimer.I.gameDTime;
			List<ScheduledAction> ready = new List<ScheduledAction>();

			foreach (ScheduledAction a in actions)
			{
				a.delay -= a.isGameTime ? gameDTime : Time.deltaTime;
				if (a.delay <= 0)
					ready.Add(a);
			}

			// a call may remove or schedule others
			foreach (ScheduledAction a in ready)
				if (actions.Remove(a))
					a.action();

			actions.AddRange(newActions);
			newActions.Clear();
		}
	}
}

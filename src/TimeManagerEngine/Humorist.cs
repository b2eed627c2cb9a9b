/*
 * Drives a worker's visit to a target. On arrival at a ProductionBuilding it records that building
 * and sets itself as the building's CurrentHumorist. At a production building it also hides its
 * model; at an altar it idles and starts the altar's animation. The work phase is a countdown
 * whose length depends on the house level. OnWorkComplete and RunToHouse clear the building's
 * humorist reference, and RunToHouse also shows the model again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace TimeManagerEngine
{
	public class Humorist : Unit
	{
		private BaseObject _targetProductionBuilding;

		/// <summary>
		/// Work length in game seconds: 20 with no house or at level 1, 4 at level 2, 5 at level 3,
		/// and 6 at any other level.
		/// </summary>
		private float SpeedUpTime
		{
			get
			{
				if (objectHouse == null)
					return 20;

				if (objectHouse.level == 1)
					return 20;

				if (objectHouse.level == 2)
					return 4;

				if (objectHouse.level == 3)
					return 5;
				else
					return 6;
			}
		}

		public void SetVisible()
		{
			SetVisibleCharacterModel(true);
		}

		/// <summary>
		/// Ignores duration and loops for SpeedUpTime, adding AppTimer's game delta each frame. At
		/// house level 2 it runs 4 game seconds while the work panel counts down, then invokes the
		/// callback.
		/// </summary>
		protected override IEnumerator AnimateWork(float duration, System.Action callback)
		{
			PlayAnimation(ActionType.Act_None, "idle");
			float currentTime = 0;
			float maxTime = SpeedUpTime;
			PlayAnimation(currentAction, "Work");
			CallSoundAccordingToAction(currentAction);

			while (currentTime < maxTime)
			{
				currentTime += AppTimer.I.gameDTime;
				if (currWorkPanel != null)
					currWorkPanel.UpdateTimer(System.TimeSpan.FromSeconds(maxTime - currentTime));
				yield return null;
			}
			callback?.Invoke();
		}

		protected override void OnWorkObjectReached()
		{
			if (target is ProductionBuilding)
			{
				// Kept in a field so OnWorkComplete and RunToHouse can clear this building's
				// CurrentHumorist later.
				_targetProductionBuilding = target;
				(target as ProductionBuilding).CurrentHumorist = this;
			}if (target.IsProductionBuilding)
				SetVisibleCharacterModel(false);
			else
			{
				PlayAnimation(ActionType.Act_None, "Idle");
				if (target.IsAltar)
					(target as Altar).PlayAnimation();
			}
			base.OnWorkObjectReached();
		}

		protected override void OnWorkComplete()
		{
			ProductionBuilding building = _targetProductionBuilding as ProductionBuilding;
			if (building != null)
				building.CurrentHumorist = null;
			base.OnWorkComplete();
		}

		protected override void RunToHouse()
		{
			ProductionBuilding building = _targetProductionBuilding as ProductionBuilding;
			if (building != null)
				building.CurrentHumorist = null;
			SetVisibleCharacterModel(true);
			base.RunToHouse();
		}
	}
}

/*
 * Shows an icon on a building whose available action is an upgrade. The icon tells whether the
 * upgrade can be done now and uses a "_bonuce" sprite while a free-upgrade boost works. Start
 * requires a BaseBuilding on the same object and subscribes to resource changes and used boosts
 * only when the icon is shown. OnDestroy removes both handlers.
 */
using UnityEngine;

namespace TimeManagerEngine
{
	/// <summary>
	/// Represents building that can be upgraded in future
	/// </summary>
	public class UpgradeableBuilding : MonoBehaviour
	{
		[SerializeField]
		private tk2dSprite upgradeableIcon;

		private BaseBuilding curBuilding;

		void Start()
		{
			curBuilding = GetComponent<BaseBuilding> (); 
			if (curBuilding == null) {
				return;
			}
			if (GameLogicManager.I.GetAvailableAction (curBuilding, true) != ActionType.Act_Obj_Upgrade) {
				upgradeableIcon.gameObject.SetActive (false);
				return;
			}
			upgradeableIcon.gameObject.SetActive(true);
			Player.I.event_resourcesAmountChanged += UpdateIcon;
			BoostsManager.I.event_boostUsed += UpdateIcon;
			UpdateIcon (Player.I.ResourcesHave);
		}

		/// <summary>
		/// Only the two free-upgrade boosts refresh the icon. The amount argument is not read, so
		/// null is passed.
		/// </summary>
		void UpdateIcon(BoostsManager.BoostType boostType) {
			if (boostType == BoostsManager.BoostType.FreeUpgrade || boostType == BoostsManager.BoostType.FreeUpgradeBonused) {
				UpdateIcon ((ResourcesAmount)null);
			}
		}

		void UpdateIcon(ResourcesAmount amount)
		{
			var canBeUpgraded = GameLogicManager.I.CheckIfActionCanBeDone (ActionType.Act_Obj_Upgrade, curBuilding);

			string spriteName = canBeUpgraded ? "building_enough_resources_to_upgrade" : "building_not_enough_resources_to_upgrade";

			if (canBeUpgraded && (BoostsManager.I.boosts [BoostsManager.BoostType.FreeUpgrade].isWorking ||
			    BoostsManager.I.boosts [BoostsManager.BoostType.FreeUpgradeBonused].isWorking)) {
				spriteName += "_bonuce";
			}

			upgradeableIcon.SetSprite(spriteName);
		}

		/// <summary>
		/// Removing a handler that was never added does nothing, so this runs safely even when
		/// Start returned early.
		/// </summary>
		void OnDestroy() {
			if (Player.I != null) {
				Player.I.event_resourcesAmountChanged -= UpdateIcon;
				BoostsManager.I.event_boostUsed -= UpdateIcon;
			}
		}
	}
}

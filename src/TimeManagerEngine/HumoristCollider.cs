/*
 * Trigger component that claims a ProductionBuilding for its Humorist on entering its collider,
 * but only when no humorist is already set.
 */
using UnityEngine;

namespace TimeManagerEngine
{
	public class HumoristCollider : MonoBehaviour
	{
		public Humorist m_UnitReference;

		private void	OnTriggerEnter(Collider other)
		{
			ProductionBuilding productionBuilding = other.gameObject.GetComponent<ProductionBuilding>();
			if (productionBuilding == null)
				return;

			if (productionBuilding.CurrentHumorist == null)
			{
				productionBuilding.CurrentHumorist = m_UnitReference;
			}
		}

		private void	OnTriggerExit(Collider other)
		{
			ProductionBuilding productionBuilding = other.gameObject.GetComponent<ProductionBuilding>();
			if (productionBuilding == null)
				return;

			if (productionBuilding.CurrentHumorist == null)
				return;

			// Clears the building's humorist only if this humorist holds it, so one humorist
			// leaving never releases another's claim.
			if (productionBuilding.CurrentHumorist == m_UnitReference)
			{
				productionBuilding.CurrentHumorist = null;
			}
		}
	}
}

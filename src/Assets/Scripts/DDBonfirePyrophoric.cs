/*
 * Bonfire in a numbered group that other bonfires light by group number. Once lit, it enables its
 * trigger collider so clouds that touch it hide, then removes itself a second later.
 */
using UnityEngine;

namespace DDay
{
	public class DDBonfirePyrophoric : MonoBehaviour
	{
		public int myGroupNumber;
		public bool isLight { get; private set; }

		public void Enlight()
		{
			// The guard makes repeated Enlight calls harmless and schedules only one destroy.
			if(!isLight)
			{
				Debug.LogFormat("<color=red>Зажигание объекта {0}</color>", gameObject.name);
				gameObject.GetComponent<CapsuleCollider>().enabled = true;
				isLight = true;
				Destroy(this.gameObject, 1);
			}
		}
        
		private void OnTriggerEnter(Collider other)
		{
			if (other.name == "Cloud")
			{
				other.gameObject.GetComponent<DDCloud>().HideCloud();
			}
		}
	}
}

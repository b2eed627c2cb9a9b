/*
 * Enemy base obstacle whose stored state and sprite follow its damage. Init marks it with
 * additionalInfo_1 = 2, and Downgrade picks a damaged sprite for levels 2 and 1 and the destroyed
 * sprite plus additionalInfo_1 = 0 for level 0.
 */
using TimeManagerEngine;
using UnityEngine;
 namespace DDay
{
	public class DDEnemybase : MonoBehaviour 
	{
		public GameObject humorist;

		// Use this for initialization
		private void Start()
		{
		}
		public void Init()
		{
			this.gameObject.GetComponent<Obstacle>().additionalInfo_1 = 2;
			Debug.Log("______DDEnemybase.init");
		}
        
		public void Downgrade(int lvl)
		{
			string newSprite = "";
			switch (lvl)
			{
				case 2:
					newSprite = "obst_enemybase02";
					break;
				case 1:
					newSprite = "obst_enemybase01";
					break;
				case 0:
					newSprite = "obst_enemybase_destr";
					this.gameObject.GetComponent<Obstacle>().additionalInfo_1 = 0;
					break;
			}
			this.gameObject.GetComponent<tk2dSprite>().SetSprite(newSprite);
		}
        
		/// <summary>
		/// Activates the first worker of the first house flagged IsHumoristHouse, then sets the
		/// humorist resource to 1 whether or not such a house was found.
		/// </summary>
		public void GoHumorist()
		{
			House[] houses = GameObject.FindObjectsOfType<House>();
			foreach (var house in houses)
			{
				if (house.IsHumoristHouse)
				{
					house.workers[0].gameObject.SetActive(true);
					break;
				}
			}
			Player.I.ResourcesHave.humorist = 1;
		}
	}
}

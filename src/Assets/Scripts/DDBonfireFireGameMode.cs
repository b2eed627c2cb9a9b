/*
 * Attached to a spawned bonfire, it hides any object named Cloud that enters its trigger and
 * lights DDBonfirePyrophoric objects that share its group number. Init first makes sure a
 * DDBonfireClouds exists. A non-house bonfire then gives each house lacking a bonfire child its
 * bonfire through DDBonfireFire.Init. A house bonfire lights its group at once and removes itself
 * about a second later.
 */
using System.Collections;
using System.Collections.Generic;
using TimeManagerEngine;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace DDay
{
	public class DDBonfireFireGameMode : MonoBehaviour
	{
		bool isAbilityToLight;
		DDBonfireClouds dDBonfireClouds;
		List<Collider> myClouds = new List<Collider>();
		string currentSceneName;
		string myGOName;
		List<DDBonfireFire> bonfiresList = new List<DDBonfireFire>();
		List<DDBonfireFire> housesList = new List<DDBonfireFire>();
		List<DDBonfirePyrophoric> bonfiresPyrophoric = new List<DDBonfirePyrophoric>();
		float distanceToPyrophoric;

		public bool IsAbilityToLight
		{
			get
			{
				return isAbilityToLight;
			}
			// Setting the value, true or false, also lights the matching pyrophoric bonfires.
			set
			{
				isAbilityToLight = value;
				LightPyrophoricBonfire();
			}
		}
		public bool IsHouse;
		public int myGroupNumber;

		public void Init()
		{
			distanceToPyrophoric = gameObject.GetComponent<CapsuleCollider>().radius * 2f;
			currentSceneName = SceneManager.GetActiveScene().name;
			myGOName = this.gameObject.name;
			dDBonfireClouds = FindObjectOfType<DDBonfireClouds>();
			// When no clouds exist they are created, and BaseActions is handed to them as a
			// callback instead of running here.
			if (dDBonfireClouds == null)
				CreateClouds();
			else
				BaseActions();
			// Houses never set myGroupNumber, so it stays 0 and they light group 0.
			if (IsHouse)
			{
				LightPyrophoricBonfire();
				StartCoroutine(SelfDeactivation());
			}
		}

		public IEnumerator SelfDeactivation()
		{
			// Waits one frame, then schedules this object's destruction one second later.
			yield return null;
			Destroy(this.gameObject, 1);
		}

		//слушатель события попадания облаков
		private void OnTriggerEnter(Collider other)
		{
			if (other.name == "Cloud")
			{
				other.gameObject.GetComponent<DDCloud>().HideCloud();
			}
		}

		private void CreateClouds()
		{
			dDBonfireClouds = Instantiate(Resources.Load("DDBonfireClouds") as GameObject).GetComponent<DDBonfireClouds>();
			dDBonfireClouds.Init(BaseActions);
		}

		void BaseActions()
		{
			if (!IsHouse)
				AddBonfireToExistingHouses();
		}
		void AddBonfireToExistingHouses()
		{
			foreach (var houseBonfire in GetHousesBonfire("house"))
			{
				if(houseBonfire.gameObject.transform.Find("bonfire") == null)
				{
					houseBonfire.Init();
				}
			}
		}

		/// <summary>
		/// Reuses housesList, cleared on each call, so a returned list is overwritten by the next
		/// call.
		/// </summary>
		List <DDBonfireFire> GetHousesBonfire(string attributeName)
		{
			DDBonfireFire[] bonfires = FindObjectsOfType<DDBonfireFire>();
			housesList.Clear();
			foreach(DDBonfireFire bonfire in bonfires)
			{
				if(bonfire.gameObject.GetComponent<House>() != null)
				{
					housesList.Add(bonfire.gameObject.GetComponent<DDBonfireFire>());
				}
			}

			return housesList;
		}

		void LightPyrophoricBonfire()
		{
			DDBonfirePyrophoric[] pyrophoricBonfires = FindObjectsOfType<DDBonfirePyrophoric>();
			for (int i = 0; i < pyrophoricBonfires.Length; i++)
			{
				if (myGroupNumber == pyrophoricBonfires[i].myGroupNumber)
				{
					pyrophoricBonfires[i].Enlight();
				}
			}
		}
	}
}

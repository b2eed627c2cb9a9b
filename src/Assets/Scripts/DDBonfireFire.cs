/*
 * Turns a bonfire obstacle or a house into a live bonfire, or replaces the obstacle with a
 * pyrophoric bonfire. For a live bonfire it spawns the bonfire resource as a child and attaches
 * DDBonfireFireGameMode to it. Init picks the branch from the House component, the obstacle's
 * sprite name and additionalInfo_1. additionalInfo_2 is the group number that links bonfires to
 * pyrophoric ones.
 */
using UnityEngine;
using DG.Tweening;
using TimeManagerEngine;
using UnityEngine.SceneManagement;

namespace DDay
{
	public class DDBonfireFire : MonoBehaviour
	{
		GameObject bonfirePrefab;
		GameObject bonfire;
		string spriteName;
		string sceneName;
		bool isHouse;
		TimeManagerEngine.Obstacle myObstacle;
		private const float houseLightRadiusScale = 2;

		public void Init()
		{
			Vector3 oldPosition = transform.localPosition;
			myObstacle = gameObject.GetComponent<TimeManagerEngine.Obstacle>();
			spriteName = gameObject.GetComponent<tk2dSprite>().CurrentSprite.name;
			sceneName = SceneManager.GetActiveScene().name;
			isHouse = gameObject.GetComponent<House>() != null;
			// Houses get a bonfire only when DDBonfireClouds already exists; otherwise Init stops
			// here, and DDBonfireFireGameMode calls Init again later for houses still lacking a
			// bonfire child. The radius is doubled after the child's own Init has read it.
			if (isHouse)
			{
				//если облака в сцене нет, то костёр не активируется
				if (FindObjectOfType<DDBonfireClouds>() != null)
				{
					ActivateBonfirePrefab(true);
					bonfire.GetComponent<CapsuleCollider>().radius *= houseLightRadiusScale;
				}
				else
					return;
			}
			if (spriteName == "obst_bonfire")
			{
				Debug.Log("<color=yellow>Additional info 2 = </color>" + myObstacle.additionalInfo_2);
				//пиромания
				if (Mathf.Abs(myObstacle.additionalInfo_1) == 2)
				{
					ActivateBonfirePrefab(false);
					//Смещение вниз для модели костра
					if (Mathf.Sign(myObstacle.additionalInfo_1) < 0)
					{
						oldPosition.z = -390;
					}
					else
					{
						oldPosition.z = 0;
					}
					transform.localPosition = oldPosition;
				}
				else
				{
					ActivatePyrophoricBonfire();
				}
			}
		}

		public void ActivateBonfirePrefab(bool isColliderOn)
		{
			bonfirePrefab = Resources.Load("bonfire") as GameObject;
			// The child is named bonfire so house checks can find it with transform.Find; in the
			// scene named Editor the collider is left as the prefab has it.
			bonfire = Instantiate(bonfirePrefab, gameObject.transform, false);
			bonfire.name = "bonfire";
			if (SceneManager.GetActiveScene().name != "Editor")
			{
				bonfire.GetComponent<CapsuleCollider>().enabled = isColliderOn;
			}
			ExecuteSpecificScript();
		}

		/// <summary>
		/// Needs the child from ActivateBonfirePrefab; setting IsAbilityToLight also lights its
		/// group, and the removal coroutine runs on this component but destroys the bonfire child.
		/// </summary>
		public void BonfireIgnition()
		{
			bonfire.GetComponent<DDBonfireFireGameMode>().IsAbilityToLight = true;
			bonfire.GetComponent<CapsuleCollider>().enabled = true;
			gameObject.GetComponent<AtlasPicker>().PlayAnimation("obst_bonfire_burn", isPlayAutomatically: true);
			StartCoroutine(bonfire.GetComponent<DDBonfireFireGameMode>().SelfDeactivation());
		}

		void ActivatePyrophoricBonfire()
		{
			bonfirePrefab = Resources.Load("bonfire") as GameObject;
			bonfire = Instantiate(bonfirePrefab, gameObject.transform, false);
			bonfire.name = "bonfirePyrophoric_group" + myObstacle.additionalInfo_2;
			// Reparenting to the obstacle's parent keeps the new bonfire alive when the obstacle
			// destroys itself below.
			bonfire.transform.SetParent(gameObject.transform.parent);
			DDBonfirePyrophoric bonfireScript = bonfire.AddComponent<DDBonfirePyrophoric>();
			bonfireScript.myGroupNumber = myObstacle.additionalInfo_2;
			Destroy(gameObject);
		}

		void ExecuteSpecificScript()
		{
			DDBonfireFireGameMode bonfireScript = bonfire.AddComponent<DDBonfireFireGameMode>();
			if (!isHouse)
			{
				bonfireScript.myGroupNumber = myObstacle.additionalInfo_2;
			}
			bonfireScript.IsHouse = isHouse;
			bonfireScript.Init();
		}
	}
}

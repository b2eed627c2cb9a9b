/*
 * Shows short-lived hint panels above a game object when an action can't be done: no way, no well,
 * no raptor station, or not enough resources. Each ShowPanel_ method first calls HideAll, so at
 * most one hint is visible at a time, records the object in currObj, and then positions and
 * activates the panel through ShowPanel. ShowPanel starts a two-second countdown that Update runs
 * down with the game timer; when it ends, HideAll closes every panel and clears currObj. Listeners
 * can react to the no-way and missing-resources hints through the two events.
 */
#region using

using System;
using System.Collections.Generic;
using UnityEngine;

#endregion

namespace TimeManagerEngine
{
	[ExecuteInEditMode]
	public class ActionPanelsManager : wqLocalSingletonBehaviour<ActionPanelsManager>
	{
		public GameObject             panelsContainer;
		public GameObject             noWayPanel;
		public GameObject             noWellPanel;
		public GameObject             noRaptorStationPanel;
		public GameObject             workPanel;
		public NoResourcesPanel[]			noResourcesPanels;

		public Vector3 PanelOffset
		{
			get { return panelOffset; }
		}

		/// <summary>
		/// Seconds a hint stays visible; ShowPanel copies it into currTimeToHide each time a panel
		/// is shown.
		/// </summary>
		private float    timeToHide = 2f;
		private float    currTimeToHide;
		/// <summary>
		/// True while no hint is visible, so Update skips the countdown.
		/// </summary>
		private bool     isAllHidden = true;
		private Vector3  pos = Vector3.zero;
		/// <summary>
		/// World-space lift from the object to the panel; ShowPanel subtracts three times this when
		/// the panel would pass the upper limit.
		/// </summary>
		private Vector3  panelOffset = new Vector3(0,100f, 0f);
		/// <summary>
		/// Object whose hint is currently shown, or null after HideAll.
		/// </summary>
		private BaseObject currObj;
		private List<int> neededResources = new List<int> ();
		/// <summary>
		/// Loop counter kept as a field and reused by both loops in ShowPanel_NotEnoughResources.
		/// </summary>
		private int i;
		private Transform upperLimitMarker;

		public event Action noWayPanelShowed_event;
		public event Action<ResourcesAmount> noResourcesPanelShowed_event;

		void Start ()
		{
			// If the scene has no object with this name, a new empty GameObject is created at the
			// world origin, so the limit becomes y = 0.
			GameObject limitContainer = GameObject.Find ("UpperLimitMarker");
			if (limitContainer == null)
				limitContainer = new GameObject();

			upperLimitMarker = limitContainer.transform;
		}

		/// <summary>
		/// Returns false only for the object whose hint is on screen; once the timer runs out and
		/// HideAll clears currObj, every object passes again.
		/// </summary>
		public bool IsCanShowInfo (BaseMapObject obj)
		{
			return currObj != obj;
		}

		void Update ()
		{
			if (!isAllHidden)
			{
				currTimeToHide -= AppTimer.Instance.gameDTime;
				if (currTimeToHide <= 0)
				{
					HideAll ();
					isAllHidden = true;
				}
			}
		}

		public void ShowPanel_NoWell (BaseObject obj)
		{
			HideAll ();
			currObj = obj;
			ShowPanel (obj, noWellPanel);
		}

		public void ShowPanel_NoWay (BaseObject obj)
		{
			HideAll ();
			currObj = obj;
			ShowPanel (obj, noWayPanel);
			if (noWayPanelShowed_event != null)
				noWayPanelShowed_event ();
		}

		public void ShowPanel_NoRaptorStation (BaseObject obj)
		{
			HideAll ();
			currObj = obj;
			ShowPanel (obj, noRaptorStationPanel);
		}

		public void ShowPanel_NotEnoughResources (BaseObject obj, ResourcesAmount resNeed)
		{
			HideAll ();
			currObj = obj;
			neededResources.Clear ();
			// Collects the index of each resource type the player has less of than required. Types
			// 4 to 7 are inserted at the front, so they come first and end up in reverse order: if
			// 2, 5 and 6 are short, the list becomes [6, 5, 2].
			for (i = 0; i < (int)ResourceType.Res_MaxIndex; i++)
			{
                if (Player.Instance.ResourcesHave [i] < resNeed [i])
                {
                    //some magic ordering
                    if (i == 4 || i == 5 || i == 6 || i == 7)
                    {
                        neededResources.Insert(0, i);
                    }
                    else
                    {
                        neededResources.Add(i);
                    }
                }
			}

			// The panel is chosen by how many types are short: three missing types use the third
			// panel, which has three icon and text slots.
			NoResourcesPanel neededPanel = noResourcesPanels [neededResources.Count - 1];	
			for (i = 0; i < neededResources.Count; i++)
			{
				neededPanel.icon [i].SetIcon (((ResourceType)neededResources [i]));
				// Each slot shows the shortfall, need minus have: needing 10 while holding 4 shows
				// 6.
				neededPanel.textValue [i].text = (resNeed [neededResources [i]] - Player.Instance.ResourcesHave [neededResources [i]]).ToString ();
				neededPanel.textValue [i].Commit ();
			}
			if (noResourcesPanelShowed_event != null)
				noResourcesPanelShowed_event (resNeed);
			ShowPanel (obj, neededPanel.gameObject);
		}

		public void ShowPanel (BaseObject obj, GameObject wnd)
		{
			// Puts the panel 100 units above the object, or 200 below it if that would pass the
			// upper marker. Example: object at y 50 with the marker at y 120 gives 150, which is
			// over the limit, so the panel goes to 150 - 300 = -150. The z value is kept from the
			// container so its depth doesn't change.
			pos = obj.transform.position;
			pos += panelOffset;
		    if (pos.y > upperLimitMarker.position.y)
		    {
		        pos -= 3 * panelOffset;
		    }
			pos.z = panelsContainer.transform.position.z;
			panelsContainer.transform.position = pos;
			wnd.SetActive (true);
			isAllHidden = false;
			currTimeToHide = timeToHide;
		}

		public void HideAll ()
		{
			// Clears currObj as well, so IsCanShowInfo allows every object again. workPanel is not
			// changed here.
			currObj = null;
			//do not create array to iterate
			noWayPanel.SetActive (false);
			noRaptorStationPanel.SetActive(false);
			noWellPanel.SetActive (false);
			foreach (var panel in noResourcesPanels)
			{
				panel.gameObject.SetActive (false);
			}
		}
	}
}

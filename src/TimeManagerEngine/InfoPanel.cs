/*
 * Fills a tooltip-like panel with a localized title plus optional suffix, one "give" resource and
 * a list of "need" resources. Each need amount is coloured by whether the player holds enough.
 * Show keeps its arguments and subscribes UpdatePanel to the player's resource-change event, so
 * any change to the player's resources runs Show again with the same data. Hide and OnDestroy
 * remove that subscription.
 */
using System.Collections.Generic;
using TimeManagerEngine;
using UnityEngine;
namespace TimeManagerEngine
{
	public class InfoPanel : MonoBehaviour
	{
		public tk2dTextMesh textTitle;
		public tk2dTextMesh textNeed;
		public tk2dTextMesh textGive;
		public GameObject needGroup;
		public GameObject giveGroup;
		public GameIconView[] needIcons;
		public tk2dTextMesh[] needValues;
		public GameIconView giveIcons;
		public tk2dTextMesh giveValues;
		public Color enoughColor;
		public Color notEnoughColor;
		/// <summary>
		/// Counts how many give entries are shown; the give loop stops at its first hit, so the
		/// count is only ever 0 or 1.
		/// </summary>
		private int counter;
		private int i;
		private string titleLabel;
		private string needLabel;
		private string giveLabel;
		private string addLaybel = string.Empty;
		private ResourcesAmount need;
		private ResourcesAmount give;
		private Vector3 textPos = Vector3.zero;
		private List<int> resIndexes = new List<int>();
		/// <summary>
		/// Guards against subscribing again, since UpdatePanel calls Show repeatedly while the
		/// panel is open.
		/// </summary>
		private bool resourcesChangedEventHandlerAssigned;
		public void Show(string titleLabel, string needLabel, string giveLabel, ResourcesAmount need, ResourcesAmount give, string addLaybel)
		{
			this.titleLabel = titleLabel;
			this.needLabel = needLabel;
			this.giveLabel = giveLabel;
			this.need = need;
			this.give = give;
			if (!string.IsNullOrEmpty(addLaybel))
			{
				this.addLaybel = addLaybel;
			}
			else
			{
				this.addLaybel = string.Empty;
			}
			textTitle.text = LocalizationManager.GetLocalizedString(titleLabel);
			textTitle.text += addLaybel;
			textTitle.Commit();
			textNeed.text = LocalizationManager.GetLocalizedString(needLabel);
			textNeed.Commit();
			textGive.text = LocalizationManager.GetLocalizedString(giveLabel);
			textGive.Commit();
			counter = 0;
			// Only the lowest-index resource with a positive give amount is shown; any others are
			// ignored.
			for (i = 0; i < (int)ResourceType.Res_MaxIndex; i++)
			{
				if (give[i] > 0)
				{
					counter++;
					giveIcons.SetIcon((ResourceType)i);
					giveValues.text = give[i].ToString();
					giveValues.Commit();
					break;
				}
			}
			if (counter == 0)
			{
				giveGroup.SetActive(value: false);
			}
			else
			{
				giveGroup.SetActive(value: true);
			}
			resIndexes.Clear();
			for (i = 0; i < (int)ResourceType.Res_MaxIndex; i++)
			{
				if (need[i] > 0)
				{
					// Resources 4, 5 and 6 are inserted at the front, so they come before all
					// others but in reverse order: needs at indices 1, 4 and 6 give the list [6,
					// 4, 1].
					if (i == 4 || i == 5 || i == 6)
					{
						resIndexes.Insert(0, i);
					}
					else
					{
						resIndexes.Add(i);
					}
				}
			}
			if (resIndexes.Count > 0)
			{
				// needIcons and needValues must have at least as many entries as there are needed
				// resources, or the indexing fails.
				for (i = 0; i < resIndexes.Count; i++)
				{
					needIcons[i].SetIcon((ResourceType)resIndexes[i]);
					needValues[i].text = need[resIndexes[i]].ToString();
					needValues[i].Commit();
					// Green or red status is a plain comparison with ResourcesHave; an equal
					// amount counts as enough.
					if (need[resIndexes[i]] <= Player.I.ResourcesHave[resIndexes[i]])
					{
						needValues[i].color = enoughColor;
					}
					else
					{
						needValues[i].color = notEnoughColor;
					}
				}
				needGroup.SetActive(value: true);
			}
			else
			{
				needGroup.SetActive(value: false);
			}
			// Vertical layout depends on which groups are visible: the title only sits at y 6, a
			// single group puts the title at 28 and the group at -16, and both groups place the
			// title at 51, need at 6 and give at -38.
			if (!needGroup.activeSelf && !giveGroup.activeSelf)
			{
				textPos = textTitle.transform.localPosition;
				textPos.y = 6f;
				textTitle.transform.localPosition = textPos;
			}
			else if (needGroup.activeSelf && !giveGroup.activeSelf)
			{
				textPos = textTitle.transform.localPosition;
				textPos.y = 28f;
				textTitle.transform.localPosition = textPos;
				textPos = needGroup.transform.localPosition;
				textPos.y = -16f;
				needGroup.transform.localPosition = textPos;
			}
			else if (!needGroup.activeSelf && giveGroup.activeSelf)
			{
				textPos = textTitle.transform.localPosition;
				textPos.y = 28f;
				textTitle.transform.localPosition = textPos;
				textPos = giveGroup.transform.localPosition;
				textPos.y = -16f;
				giveGroup.transform.localPosition = textPos;
			}
			else
			{
				textPos = textTitle.transform.localPosition;
				textPos.y = 51f;
				textTitle.transform.localPosition = textPos;
				textPos = needGroup.transform.localPosition;
				textPos.y = 6f;
				needGroup.transform.localPosition = textPos;
				textPos = giveGroup.transform.localPosition;
				textPos.y = -38f;
				giveGroup.transform.localPosition = textPos;
			}
			base.gameObject.SetActive(value: true);
			if (!resourcesChangedEventHandlerAssigned)
			{
				Player.I.event_resourcesAmountChanged += UpdatePanel;
				resourcesChangedEventHandlerAssigned = true;
			}
		}
		public void Hide()
		{
			// Unsubscribing here and clearing the flag lets the next Show subscribe again exactly
			// once.
			if (resourcesChangedEventHandlerAssigned)
			{
				Player.I.event_resourcesAmountChanged -= UpdatePanel;
				resourcesChangedEventHandlerAssigned = false;
			}
			base.gameObject.SetActive(value: false);
		}
		private void OnDestroy()
		{
			if (resourcesChangedEventHandlerAssigned)
			{
				Player.I.event_resourcesAmountChanged -= UpdatePanel;
			}
		}
		/// <summary>
		/// The event's argument is ignored; the panel is rebuilt from the values saved by the last
		/// Show.
		/// </summary>
		private void UpdatePanel(ResourcesAmount ra = null)
		{
			Show(titleLabel, needLabel, giveLabel, need, give, addLaybel);
		}
	}
}

/*
 * Queues window show and hide requests and plays them out frame by frame over windows registered
 * from a serialized array. ShowWnd, HideWnd, HideAll and ChangeWndTo only move windows between the
 * pending-show, pending-hide and shown lists. Update then activates, shows, hides and deactivates
 * them in one of three orders chosen by the serialized flags. Each request also claims or returns
 * a depth slot from currWindowLayer, shown windows are restacked from windowLayer whenever the
 * shown list changes, and a shared shadow fades in with windows and out when the last one leaves.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using DG.Tweening;

namespace TimeManagerEngine
{
	public class wqWindowManager : MonoBehaviour
	{
		public string ManagerName
		{
			get { return managerName; }
			set { managerName = value; }
		}

		public event Action<wqWindow> OnWindowShowed;
		public event Action<wqWindow> OnWindowHided;

		public wqWindow CurrentWindow
		{
			get { return currentWindow; }
		}


		/// <summary>
		/// Lookup by WindowName for the string overloads.
		/// </summary>
		private Dictionary<string, wqWindow> allWindows = new Dictionary<string, wqWindow>();
		/// <summary>
		/// Position in the serialized array; ChangeWndTo compares these to pick forward or reverse
		/// animations.
		/// </summary>
		private Dictionary<wqWindow, int> allWindowsIndex = new Dictionary<wqWindow, int>();

		/// <summary>
		/// Base depth for restacking: shown windows step by offWindowLayer from here, giving 900,
		/// 890, 880 with the defaults.
		/// </summary>
		[SerializeField]
		private float windowLayer = 900f;
		[SerializeField]
		private float offWindowLayer = -10f;
		[SerializeField]
		private string managerName;
		public GameObject shadow;
		[SerializeField]
		private wqWindow[] windows;
		/// <summary>
		/// Windows still animating in; Update moves each one to showedWndList once it reports
		/// IsShowed.
		/// </summary>
		private List<wqWindow> toShowWndList = new List<wqWindow>();
		/// <summary>
		/// Windows still animating out; each one leaves the list once IsHidden, after being
		/// deactivated.
		/// </summary>
		private List<wqWindow> toHideWndList = new List<wqWindow>();
		/// <summary>
		/// Fully shown windows in show order; the last entry is treated as the top one.
		/// </summary>
		private List<wqWindow> showedWndList = new List<wqWindow>();
		/// <summary>
		/// Depth for the next shown window. Each ShowWnd adds offWindowLayer and each finished hide
		/// subtracts it, so with the defaults two shows take it from 900 to 880 and one hide back
		/// to 890.
		/// </summary>
		private float currWindowLayer;

		//for possible animated shadows
		private float maxShadowAlpha = 0.4f;
		/// <summary>
		/// Working copy of the shadow sprite colour whose alpha the fades change.
		/// </summary>
		private Color currShadowColor = Color.black;
		/// <summary>
		/// Alpha change per second, so a fade from 0.4 to 0 takes 0.2 s.
		/// </summary>
		private float shadowEffectSpeed = 2f;

		//animation flags 
		[SerializeField]
		private bool isShowThenHide;
		/// <summary>
		/// isShowHideTogether takes priority over isShowThenHide; with neither set, hides finish
		/// before shows start. isGroupAnimation handles whole queues at once instead of only their
		/// first entry, and isNeedReverseAnims gates every reverse request.
		/// </summary>
		[SerializeField]
		private bool isShowHideTogether;
		[SerializeField]
		private bool isGroupAnimation;
		[SerializeField]
		private bool isNeedReverseAnims;

		private wqWindow currentWindow;
		/// <summary>
		/// Never assigned in this class, so fade-outs run to alpha 0.
		/// </summary>
		private float minShadowAlpha;
		private tk2dBaseSprite shadowSprite;
		/// <summary>
		/// True while a fade-out runs; ShowWnd uses it to restart the fade-in.
		/// </summary>
		private bool isHidinfStarted = false;
		private Coroutine shadowShowingRoutine;
		private Coroutine shadowHidingRoutine;

		/// <summary>
		/// RemoveAll predicate for the entries the update loops set to null. Nulling during the
		/// indexed loop keeps indices stable until the list is compacted.
		/// </summary>
		private static bool NullWindows(wqWindow w)
		{
			return w == null;
		}

		public bool isContainersEmpty()
		{
			return toShowWndList.Count == 0 && toHideWndList.Count == 0 && showedWndList.Count == 0;
		}

		/// <summary>
		/// True only while the last remaining window is hiding and nothing else is shown or
		/// pending, which is when the shadow should fade.
		/// </summary>
		public bool isNeedToHideShadow()
		{
			return toShowWndList.Count == 0 && toHideWndList.Count == 1 && showedWndList.Count == 0;
		}

		/// <summary>
		/// The pending queues decide this, not the windows' own animation flags.
		/// </summary>
		public bool isAnimatePlaying()
		{
			return toShowWndList.Count != 0 || toHideWndList.Count != 0;
		}

		private void Awake()
		{
			currWindowLayer = windowLayer;
			for (int i = 0; i < windows.Length; i++)
			{
				// An empty WindowName falls back to the GameObject name. Dictionary.Add throws on
				// a duplicate name or on a window listed twice.
				if (string.IsNullOrEmpty(windows[i].WindowName))
				{
					windows[i].WindowName = windows[i].name;
				}
				allWindows.Add(windows[i].WindowName, windows[i]);
				allWindowsIndex.Add(windows[i], i);
			}
		}

		private void Update()
		{
			// The flags are read every frame, so changing one at runtime switches the mode on the
			// next Update.
			if (isShowHideTogether)
			{
				UpdateShowHideTogether();
				return;
			}

			if (isShowThenHide)
			{
				UpdateShowThenHide();
				return;
			}

			UpdateHideThenShow();
		}

		private void UpdateShowHideTogether()
		{
			// Only the head of each queue is handled per frame unless isGroupAnimation is set, so
			// queued windows animate one after another. In this mode shows and hides progress in
			// the same frame.
			int cnt = 1;
			//show wnd;
			if (toShowWndList.Count > 0)
			{
				cnt = 1;
				if (isGroupAnimation)
				{
					cnt = toShowWndList.Count;
				}

				for (int i = 0; i < cnt; i++)
				{
					// A finished window moves to the shown list, and its slot is nulled rather
					// than removed, so i still indexes the right entries.
					if (toShowWndList[i].IsShowed)
					{
						//window showed; remove from current list
						showedWndList.Add(toShowWndList[i]);
						toShowWndList[i] = null;
						RecalculateLayers();
					}
					else
					{
						// Show is started only when the window is not already animating, so it
						// isn't restarted every frame.
						if (!toShowWndList[i].IsAnimatePlaying)
						{
							toShowWndList[i].gameObject.SetActive(true);
							toShowWndList[i].Show();
							currentWindow = toShowWndList[i];
						}
					}
				}
				toShowWndList.RemoveAll(NullWindows);
			}

			if (toHideWndList.Count > 0)
			{
				cnt = 1;
				if (isGroupAnimation)
				{
					cnt = toHideWndList.Count;
				}

				for (int i = 0; i < cnt; i++)
				{
					if (toHideWndList[i].IsHidden)
					{
						// The finished window is deactivated and its depth slot handed back.
						toHideWndList[i].gameObject.SetActive(false);
						toHideWndList[i] = null;
						currWindowLayer -= offWindowLayer;
						RecalculateLayers();
					}
					else
					{
						if (!toHideWndList[i].IsAnimatePlaying)
						{
							toHideWndList[i].Hide();
						}
					}
				}
				toHideWndList.RemoveAll(NullWindows);
			}

			//hide shadow when needed
			if (shadow != null && isNeedToHideShadow())
			{
				// This mode deactivates the shadow at once before starting the fade, unlike the
				// other two modes.
				shadow.SetActive(false);
				// isHidinfStarted stops a new fade coroutine from starting on every frame the
				// condition holds.
				if (!isHidinfStarted) shadowHidingRoutine = StartCoroutine(ShadowHiding());
			}
		}

		private void UpdateShowThenHide()
		{
			int cnt = 1;
			// Hides wait until the show queue is empty.
			if (toShowWndList.Count > 0)
			{
				cnt = 1;
				if (isGroupAnimation)
				{
					cnt = toShowWndList.Count;
				}

				for (int i = 0; i < cnt; i++)
				{
					if (toShowWndList[i].IsShowed)
					{
						//window showed; remove from current list
						showedWndList.Add(toShowWndList[i]);
						toShowWndList[i] = null;
						RecalculateLayers();
					}
					else
					{
						if (!toShowWndList[i].IsAnimatePlaying)
						{
							toShowWndList[i].gameObject.SetActive(true);
							toShowWndList[i].Show();
							currentWindow = toShowWndList[i];
						}
					}
				}
				toShowWndList.RemoveAll(NullWindows);
			}
			else if (toHideWndList.Count > 0)
			{
				cnt = 1;
				if (isGroupAnimation)
				{
					cnt = toHideWndList.Count;
				}

				for (int i = 0; i < cnt; i++)
				{
					if (toHideWndList[i].IsHidden)
					{
						toHideWndList[i].gameObject.SetActive(false);
						toHideWndList[i] = null;
						currWindowLayer -= offWindowLayer;
						RecalculateLayers();
					}
					else
					{
						if (!toHideWndList[i].IsAnimatePlaying)
						{
							toHideWndList[i].Hide();
						}
					}
				}
				toHideWndList.RemoveAll(NullWindows);
			}

			//hide shadow when needed
			if (shadow != null && isNeedToHideShadow())
			{
				if (!isHidinfStarted) shadowHidingRoutine = StartCoroutine(ShadowHiding());
			}
		}

		private void UpdateHideThenShow()
		{
			// Default mode: shows wait until every pending hide has finished.
			int cnt = 1;
			//hide first
			if (toHideWndList.Count > 0)
			{
				cnt = 1;
				if (isGroupAnimation)
				{
					cnt = toHideWndList.Count;
				}

				for (int i = 0; i < cnt; i++)
				{
					if (toHideWndList[i].IsHidden)
					{
						toHideWndList[i].gameObject.SetActive(false);
						toHideWndList[i] = null;
						
						currWindowLayer -= offWindowLayer;
						RecalculateLayers();
					}
					else
					{
						if (!toHideWndList[i].IsAnimatePlaying)
						{
							toHideWndList[i].Hide();
						}
					}
				}
				toHideWndList.RemoveAll(NullWindows);
			}
			else if (toShowWndList.Count > 0)
			{
				cnt = 1;
				if (isGroupAnimation)
				{
					cnt = toShowWndList.Count;
				}

				for (int i = 0; i < cnt; i++)
				{
					if (toShowWndList[i].IsShowed)
					{
						//window showed; remove from current list
						showedWndList.Add(toShowWndList[i]);
						toShowWndList[i] = null;
						RecalculateLayers();
					}
					else
					{
						if (!toShowWndList[i].IsAnimatePlaying)
						{
							toShowWndList[i].gameObject.SetActive(true);
							toShowWndList[i].Show();
							currentWindow = toShowWndList[i];
						}
					}
				}
				toShowWndList.RemoveAll(NullWindows);
			}

			//hide shadow when needed
			if (shadow != null && isNeedToHideShadow())
			{
				if (!isHidinfStarted) shadowHidingRoutine = StartCoroutine(ShadowHiding());
			}
		}

		/// <summary>
		/// Restacks the shown windows from windowLayer in show order, so the first gets 900 and
		/// later ones 890, 880. currWindowLayer is left untouched.
		/// </summary>
		private void RecalculateLayers()
		{
			float tmpLayer = windowLayer;

			for (int i = 0; i < showedWndList.Count; i++)
			{
				showedWndList[i].SetLayer(tmpLayer);
				tmpLayer += offWindowLayer;
			}
		}

		public void ShowWnd(wqWindow wnd, bool isAnimated = true, bool isReverse = false, bool showShadow = true)
		{
			// currentWindow stays cleared until Update actually starts the window's show.
			currentWindow = null;
			//first set wnd layer:
			wnd.SetLayer(currWindowLayer);

			// The shadow fades in if it is off or mid fade-out, and is placed one unit beyond
			// windowLayer. The shadow handling and the layer set above run before the duplicate
			// checks, so they apply even when the request is then dropped.
			if (showShadow && shadow != null && (!shadow.activeSelf || isHidinfStarted))
			{
				shadowShowingRoutine = StartCoroutine(ShadowShowing());
				shadow.transform.position = new Vector3(0f, 0f, windowLayer + 1f);
			}
			else if (!showShadow && shadow != null)
			{
				if (!isHidinfStarted) shadowHidingRoutine = StartCoroutine(ShadowHiding());
			}

			// A request is dropped if the window is already pending show, or is shown and not
			// pending hide. In show-hide-together mode it is also dropped while the window is
			// still animating. A shown window that is pending hide can be queued again.
			if (toShowWndList.Contains(wnd))
			{
				return;
			}

			if (showedWndList.Contains(wnd) && !toHideWndList.Contains(wnd))
			{
				return;
			}

			if (wnd.IsAnimatePlaying && isShowHideTogether)
			{
				return;
			}

			wnd.IsAnimated = isAnimated;
			// Reverse applies only when the manager enables reverse animations.
			wnd.IsReverse = isReverse && isNeedReverseAnims;

			toShowWndList.Add(wnd);
			// Claims a depth slot for the next window.
			currWindowLayer += offWindowLayer;

			// Raised when the request is queued, not when the window finishes showing.
			if (OnWindowShowed != null)
			{
				OnWindowShowed(wnd);
			}
		}

		public void ShowWnd(string wndName, bool isAnimated = true, bool isReverse = false, bool showShadow = true)
		{
			if (allWindows.ContainsKey(wndName))
			{
				ShowWnd(allWindows[wndName], isAnimated, isReverse, showShadow);
			}
			else
			{
				// Unknown names are logged and ignored; the HideWnd and ChangeWndTo string
				// overloads ignore them silently.
				Debug.Log("Cant find window with name " + wndName);
			}
		}

		public void HideWnd(wqWindow wnd, bool isAnimated = true, bool isReverse = false)
		{
			currentWindow = null;
			// A window already hiding is ignored, so repeated calls don't queue it twice.
			if (toHideWndList.Contains(wnd))
			{
				return;
			}

			// A window that is only pending show is dropped from that queue, then queued to hide
			// like any other.
			if (!showedWndList.Contains(wnd) && toShowWndList.Contains(wnd))
			{
				toShowWndList.Remove(wnd);
			}

			wnd.IsAnimated = isAnimated;
			wnd.IsReverse = isReverse && isNeedReverseAnims;

			// No depth slot is returned here; Update returns it once the window reports IsHidden.
			showedWndList.Remove(wnd);
			toHideWndList.Add(wnd);

			if (OnWindowHided != null)
			{
				OnWindowHided(wnd);
			}
		}

		public void HideWnd(string wndName, bool isAnimated = true, bool isReverse = false)
		{
			if (allWindows.ContainsKey(wndName))
			{
				HideWnd(allWindows[wndName], isAnimated, isReverse);
			}
		}

		public void HideAll(bool isAnimated = true)
		{
			// Pending shows that are already active and not being hidden are treated as shown, so
			// they get hidden too. The rest are dropped and their claimed depth slot returned.
			foreach (var item in toShowWndList)
			{
				if (item.gameObject.activeSelf && !toHideWndList.Contains(item))
				{
					showedWndList.Add(item);
				}
				else
				{
					currWindowLayer -= offWindowLayer;
				}
			}
			toShowWndList.Clear();

			// IsReverse is left as it was, and OnWindowHided is not raised for these windows.
			foreach (var item in showedWndList)
			{
				item.IsAnimated = isAnimated;
				toHideWndList.Add(item);
			}
			showedWndList.Clear();
		}

		public void ChangeWndTo(wqWindow wnd, bool isAnimatedHide = true, bool isAnimatedShow = true, bool showShadow = true)
		{
			// Compares the target's array index with the top shown window's. For example, with top
			// 2 and target 4 both the hide and the show play forward, and with target 1 both play
			// in reverse. With nothing shown the index stays -1, so every window takes the forward
			// branch and nothing is hidden.
			int lastShowedWndIndex = -1;
			if (showedWndList.Count > 0)
			{
				lastShowedWndIndex = allWindowsIndex[showedWndList[showedWndList.Count - 1]];
			}

			// Throws KeyNotFoundException if wnd is not in the serialized windows array.
			if (allWindowsIndex[wnd] > lastShowedWndIndex)
			{
				if (lastShowedWndIndex != -1)
				{
					HideWnd(showedWndList[showedWndList.Count - 1], isAnimatedHide);
				}
				ShowWnd(wnd, isAnimatedShow, false, showShadow);
			}
			else
			{
				HideWnd(showedWndList[showedWndList.Count - 1], isAnimatedHide, true);
				ShowWnd(wnd, isAnimatedShow, true, showShadow);
			}
		}

		public void ChangeWndTo(string wndName, bool isAnimatedHide = true, bool isAnimatedShow = true, bool showShadow = true)
		{
			if (allWindows.ContainsKey(wndName))
			{
				ChangeWndTo(allWindows[wndName], isAnimatedHide, isAnimatedShow, showShadow);
			}
		}

		//***********************************************************
		//SHADOW
		//***********************************************************

		private IEnumerator ShadowShowing()
		{
			shadow.SetActive(true);
			// Cancels a running fade-out so the two coroutines don't fight over the alpha.
			if (isHidinfStarted) StopCoroutine(shadowHidingRoutine);
			isHidinfStarted = false;
			shadowSprite = shadow.GetComponent<tk2dBaseSprite>();
			// The fade starts from the sprite's current alpha, so a reversed fade continues from
			// where the other stopped.
			currShadowColor = shadowSprite.color;

			// Mathf.Min pins alpha exactly at maxShadowAlpha, so the exact equality check ends the
			// loop; from 0 at speed 2 it takes 0.2 s.
			while (!Equals(currShadowColor.a, maxShadowAlpha))
			{
				currShadowColor.a = Mathf.Min(currShadowColor.a + shadowEffectSpeed * Time.deltaTime, maxShadowAlpha);
				shadowSprite.color = currShadowColor;
				yield return 0;
			}
		}

		private IEnumerator ShadowHiding()
		{
			// Guards against a second fade-out; callers check the flag too.
			if (isHidinfStarted)
			{
				yield break;
			}

			isHidinfStarted = true;
			// shadowShowingRoutine is null until the first fade-in, hence the check.
			if (shadowShowingRoutine != null) StopCoroutine(shadowShowingRoutine);
			shadowSprite = shadow.GetComponent<tk2dBaseSprite>();
			currShadowColor = shadowSprite.color;

			while (!Equals(currShadowColor.a, minShadowAlpha))
			{
				currShadowColor.a = Mathf.Max(currShadowColor.a - shadowEffectSpeed * Time.deltaTime, minShadowAlpha);
				shadowSprite.color = currShadowColor;
				yield return 0;
			}

			// The shadow is deactivated only after reaching the minimum; ShowWnd restarts the
			// fade-in if it is called before then.
			shadow.SetActive(false);
			isHidinfStarted = false;
		}
	}
}

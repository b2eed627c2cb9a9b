/*
 * Runs a multi-step tutorial that moves on when the home worker returns or when a panel appears.
 * Start polls each frame until a house with IsHouse exists and caches that house's first worker.
 * Click handlers then hook one follow-up handler to that worker's return event. Each follow-up
 * unhooks itself and then calls Next or shows an arrow. The cachedWorkerEventAssociated flag
 * records that a guarded handler is hooked, so repeated clicks don't add a second copy, and
 * OnDestroy removes whatever may still be hooked.
 */
using UnityEngine;
using System.Collections;

namespace TimeManagerEngine
{
    public class DDTutorialImplementation01 : TutorialImplementation
    {
        [SerializeField] private GameObject _stoneHelper;
        [SerializeField] private GameObject _gemHelper;
        [SerializeField] private GameObject _mineHelper;
        [SerializeField] private GameObject label_01;
        [SerializeField] private GameObject label_02;

        [SerializeField] private GameObject _mineApdateHelper;
        [SerializeField] private GameObject pitArrow;
        [SerializeField] private GameObject _stoneNewArrow;

        #region variables

        /// <summary>
        /// Counts resource clicks; only when it reaches exactly 2 is the current step hidden, and
        /// later clicks don't hide it again.
        /// </summary>
        int resourcesPicked;
        private House cachedHouse;
        private Worker cachedWorker;
        /// <summary>
        /// Shared by every flag-guarded return handler: a click subscribes only while it is false,
        /// and the handler clears it when it unsubscribes itself.
        /// </summary>
        private bool cachedWorkerEventAssociated;

        /// <summary>
        /// Set while NoWayPanelShowedHandler is hooked to the action panels manager, so OnDestroy
        /// knows it must remove it.
        /// </summary>
        private bool noWayPanelEventAssociated;

        // первый шаг проходить по второму возвращению
        private int returnedToHomeCount;

        #endregion variables

        #region mono

        protected override void Awake()
        {
            base.Awake();
            cachedWorkerEventAssociated = false;
            noWayPanelEventAssociated = false;

            resourcesPicked = 0;
            returnedToHomeCount = 0;
        }

        private IEnumerator Start()
        {
            cachedHouse = null;
            // Polls once per frame because the house may not exist yet when Start runs; if several
            // houses qualify, the last one in the array is kept.
            while (cachedHouse == null)
            {
                yield return null;

                House[] houses = FindObjectsOfType<House>();
                for (int i = 0; i < houses.Length; i++)
                {
                    if (houses[i].IsHouse)
                        cachedHouse = houses[i];
                }
            }

            // cachedWorker stays null until this loop ends, so the worker-based click handlers
            // need Start to have finished.
            cachedWorker = cachedHouse.workers[0] as Worker;
        }

        #endregion mono

        #region string 1

        private void OnStoneClick(tk2dUIItem btn)
        {
            ObjButton_Clicked(btn);
            btn.gameObject.SetActive(false);
            _stoneHelper.SetActive(false);

            // The guard means repeated stone clicks before the worker returns add only one
            // AfterStoneAdded handler.
            if (cachedWorkerEventAssociated == false)
            {
                cachedWorker.unitReturnedHome_event += AfterStoneAdded;
                cachedWorkerEventAssociated = true;
            }
        }

        private void OnStoneClickNew(tk2dUIItem btn)
        {
            ObjButton_Clicked(btn);
            _stoneNewArrow.SetActive(false);

            if (cachedWorkerEventAssociated == false)
            {
                cachedWorker.unitReturnedHome_event += ActivateArrow;
                cachedWorkerEventAssociated = true;
            }
            HideCurrent();
        }

        private void ActivateArrow()
        {
            // Clears the shared flag as it unhooks, so the next click handler can subscribe again.
            cachedWorkerEventAssociated = false;
            cachedWorker.unitReturnedHome_event -= ActivateArrow;

            Next();
        }

        private void AfterStoneAdded()
        {
            cachedWorkerEventAssociated = false;
            cachedWorker.unitReturnedHome_event -= AfterStoneAdded;

            // Unlike the other return handlers, this one doesn't call Next; it only reveals the
            // pit arrow.
            pitArrow.SetActive(true);
        }

        #endregion string 1

        #region string 2

        /// <summary>
        /// Counts clicks in OnStoneClickSecond; only the first click hooks AfterStoneReturn.
        /// </summary>
        private int stonesClick = 0;

        private void OnPitClick(tk2dUIItem btn)
        {
            ObjButton_Clicked(btn);

            if (_mineApdateHelper.activeInHierarchy)
                _mineApdateHelper.SetActive(false);

            if (cachedWorkerEventAssociated == false)
            {
                cachedWorker.unitReturnedHome_event += AfterPitRemoved;
                cachedWorkerEventAssociated = true;
            }

            HideCurrent();
        }

        private void AfterPitRemoved()
        {
            cachedWorkerEventAssociated = false;
            cachedWorker.unitReturnedHome_event -= AfterPitRemoved;

            Next();
        }

        private void OnPitClickTen(tk2dUIItem btn)
        {
            ObjButton_Clicked(btn);

            if (cachedWorkerEventAssociated == false)
            {
                cachedWorker.unitReturnedHome_event += AfterPitRemovedTen;
                cachedWorkerEventAssociated = true;
            }

            HideCurrent();
        }

        private void ShowLabel2()
        {
            label_01.SetActive(false);
            label_02.SetActive(true);
        }

        private void AfterPitRemovedTen()
        {
            cachedWorkerEventAssociated = false;
            cachedWorker.unitReturnedHome_event -= AfterPitRemovedTen;

            Next();
        }

        private void OnStoneClickSecond(tk2dUIItem btn)
        {
            ObjButton_Clicked(btn);

            // The first click hooks AfterStoneReturn without the shared flag; every later click
            // hides the current step instead.
            if (stonesClick == 0)
            {
                cachedWorker.unitReturnedHome_event += AfterStoneReturn;
            }
            else
            {
                HideCurrent();
            }

            stonesClick++;
        }

        /// <summary>
        /// Counts the worker returns seen by AfterStoneReturn.
        /// </summary>
        private int returnCount = 0;

        private void AfterStoneReturn()
        {
            returnCount++;

            // Moves on at exactly the second return: a count of 1 does nothing, and a count of 2
            // unhooks the handler and calls Next.
            if(returnCount == 2)
            {
                cachedWorker.unitReturnedHome_event -= AfterStoneReturn;
                Next();
            }
        }

        void OnResourceButton_Clicked(tk2dUIItem btn)
        {
            ObjButton_Clicked(btn);
            resourcesPicked++;

            if (resourcesPicked == 2)
                HideCurrent();

            // Hides the gem helper if it is showing and otherwise the mine helper, so one click
            // hides at most one helper.
            if (_gemHelper && _gemHelper.activeInHierarchy)
            {
                _gemHelper.SetActive(false);
            }
            else
            {
                if (_mineHelper && _mineHelper.activeInHierarchy)
                    _mineHelper.SetActive(false);
            }


            if (cachedWorkerEventAssociated == false)
            {
                cachedWorker.unitReturnedHome_event += HandleWorkerReturnedHome;
                cachedWorkerEventAssociated = true;
            }
        }

        #endregion string 2

        private void OnDestroy()
        {
            // Removing a handler that isn't hooked has no effect, so every flag-guarded handler is
            // removed together whenever the flag says one may be hooked.
            if (cachedWorkerEventAssociated && (cachedWorker != null))
            {
                cachedWorker.unitReturnedHome_event -= HandleWorkerReturnedHome;
                cachedWorker.unitReturnedHome_event -= AfterStoneAdded;
                cachedWorker.unitReturnedHome_event -= ActivateArrow;
                cachedWorker.unitReturnedHome_event -= AfterPitRemoved;
                cachedWorker.unitReturnedHome_event -= AfterPitRemovedTen;
            }

            // AfterStoneReturn isn't tracked by the flag, so it is removed whenever the worker
            // exists.
            if (cachedWorker != null)
                cachedWorker.unitReturnedHome_event -= AfterStoneReturn;

            // Inited is checked first so the manager singleton is only reached when it is
            // initialised.
            if(noWayPanelEventAssociated && wqLocalSingletonBehaviour<ActionPanelsManager>.Inited)
                wqLocalSingletonBehaviour<ActionPanelsManager>.I.noWayPanelShowed_event -= NoWayPanelShowedHandler;
        }

        #region string 3

        private void HandleWorkerReturnedHome()
        {
            returnedToHomeCount++;
            // The first return is ignored. returnedToHomeCount is only reset in Awake, so from the
            // second return on, every call unhooks the handler and advances.
            if (returnedToHomeCount == 1)
                return;

            cachedWorkerEventAssociated = false;
            cachedWorker.unitReturnedHome_event -= HandleWorkerReturnedHome;

            Next();
        }

        private void OnRemoveObstacle_Clicked(tk2dUIItem btn)
        {
            ObjButton_Clicked(btn);
            // While fewer than three returns have been counted, this hides the step and waits for
            // another return; for example, at a count of 2 the next return makes 3 and calls Next.
            // At three or more it advances at once. The flag is set here without being checked
            // first.
            if (returnedToHomeCount < 3)
            {
                HideCurrent();
                cachedWorker.unitReturnedHome_event += HandleWorkerReturnedHome;
                cachedWorkerEventAssociated = true;
                return;
            }

            Next();
        }

        #endregion string 3

        #region string 5

        private void NoWayPanelShowedHandler()
        {
            // Advances only when exactly one worker is at home as the no-way panel shows;
            // otherwise it stays hooked and waits for the panel to show again.
            if (cachedHouse.workersAtHomeCount == 1)
            {
                // далее
                Next();
                wqLocalSingletonBehaviour<ActionPanelsManager>.I.noWayPanelShowed_event -= NoWayPanelShowedHandler;
                noWayPanelEventAssociated = false;
            }
        }

        private void OnFarmOk_Clicked()
        {
            HideCurrent();

            // Hooks the panel event and records it for OnDestroy, then turns the UI blocker off so
            // the player can act.
            wqLocalSingletonBehaviour<ActionPanelsManager>.I.noWayPanelShowed_event += NoWayPanelShowedHandler;
            noWayPanelEventAssociated = true;
            wqLocalSingletonBehaviour<GameGUIManager>.I.UIBlockerSetActive(false);
        }

        #endregion string 5
    }
}

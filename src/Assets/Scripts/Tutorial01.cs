/*
 * Runs step-by-step tutorials whose steps are the child objects of this component. The base class
 * hides every child on Awake and shows one at a time. Next waits for the pinch camera to zoom out
 * (when there is one), hides the current step, calls the ApplyStep hook, and shows the following
 * step with the UI blocker on and the timer paused. Subclasses hook tk2d button handlers and game
 * events (a worker returning home, building work finishing, products being made, the "no way"
 * panel) and count clicks and returns to choose when to call Next or HideCurrent. curTutorialIndex
 * is shared by all of them and starts at -1 before the first step. Once it passes the last child,
 * the blocker is released.
 */
using System.Collections;
using UnityEngine;
using priritor_Kit;

namespace TimeManagerEngine
{
    public class TutorialImplementation : MonoBehaviour 
    {
        /// <summary>
        /// Index into tutorials of the step being shown. -1 means nothing is shown yet, and a value
        /// at or past the list count means the steps have run out.
        /// </summary>
        protected int curTutorialIndex;

        /// <summary>
        /// Direct children, in hierarchy order, become the steps, so reordering children reorders
        /// the tutorial. Each is hidden so that only NextStep reveals it.
        /// </summary>
        protected virtual void Awake()
        {
            // May be null, in which case Next advances at once without zooming.
            pinchCamera = FindObjectOfType<PinchToZoomCamera2DTK>();
            tutorials = new System.Collections.Generic.List<GameObject>();
            foreach (Transform child in transform)
            {
                child.gameObject.SetActive(false);
                tutorials.Add(child.gameObject);
            }
        }

        private System.Collections.Generic.List<GameObject> tutorials;
        private PinchToZoomCamera2DTK pinchCamera;

        private void Main()
        {
            m_TimerPanel = FindObjectOfType<TimerPanel>();
		}

        /// <summary>
        /// Releases the timer pause so switching the tutorial off mid-step does not leave the timer
        /// stopped.
        /// </summary>
        private void OnDisable()
        {
            if (m_TimerPanel) m_TimerPanel.PauseTimer = false;
        }

        private TimerPanel m_TimerPanel;

        /// <summary>
        /// Hook called with the new index after the old step is hidden and before the new one is
        /// shown. The index may already be past the last child. The base version does nothing.
        /// </summary>
        protected virtual void ApplyStep(int id)
            { }

        /// <summary>
        /// Setting -1 makes Next skip the camera zoom, and NextStep raises the index to 0, so the
        /// first child appears straight away.
        /// </summary>
        public virtual void Launch()
        {
            curTutorialIndex = -1;
            Next();
        }

        /// <summary>
        /// The current step is shown again and the blocker turned on, then Next hides it. With a
        /// camera the hide happens only in the zoom-out callback, so the step stays visible until
        /// the zoom finishes.
        /// </summary>
        public void LaunchEvent()
        {
            ShowCurrent();
            GameGUIManager.I.UIBlockerSetActive(true);

			Next();
        }

        /// <summary>
        /// Hides the current step and frees the UI without moving the index, so the tutorial waits
        /// until a handler calls Next.
        /// </summary>
        protected void WaitEvent()
        {
            Finish();
        }

        protected void HideCurrent()
        {
            // The -1 check covers the state before Launch reaches step 0. The count check covers
            // an index pushed past the last child by NextStep.
            if (curTutorialIndex != -1 && curTutorialIndex < tutorials.Count) 
                tutorials[curTutorialIndex].SetActive(false);

            if (m_TimerPanel) m_TimerPanel.PauseTimer = false;
        }

        protected void ShowCurrent()
        {
            if (curTutorialIndex != -1 && curTutorialIndex < tutorials.Count)
                tutorials[curTutorialIndex].SetActive(true);

            if (m_TimerPanel) m_TimerPanel.PauseTimer = true;
        }

        /// <summary>
        /// At index -1, or with no camera, the step changes at once. Otherwise it changes in the
        /// zoom-out callback, so code after a Next call runs before the new step is shown.
        /// </summary>
        protected void Next()
        {
            if (pinchCamera != null && curTutorialIndex != -1) {
                pinchCamera.FullZoomOut(0.27f, () => { NextStep(); } );
            } else {
                NextStep();
            }
        }

        /// <summary>
        /// Example with three children at index 2: child 2 is hidden, the index becomes 3,
        /// ApplyStep(3) runs, no child 3 exists, and the blocker is released. If this object is
        /// inactive, no step is shown either.
        /// </summary>
        private void NextStep()
        {
            HideCurrent();
            curTutorialIndex++;
            ApplyStep(curTutorialIndex);
            if (gameObject.activeSelf && tutorials.Count > curTutorialIndex)
            {
                GameGUIManager.I.UIBlockerSetActive(true);
                tutorials[curTutorialIndex].SetActive(true);

                if (m_TimerPanel) m_TimerPanel.PauseTimer = true;
			}
            else
            {
                GameGUIManager.I.UIBlockerSetActive(false);
            }
        }

        /// <summary>
        /// Hiding the overlay button first also disables its collider, so the mouse raycast cannot
        /// hit it again. Every tk2dUIItem under the pointer then gets a simulated click, passing
        /// the player's tap through to the real game object.
        /// </summary>
        protected void ObjButton_Clicked(tk2dUIItem button)
        {
            button.gameObject.SetActive(false);

            RaycastHit[] allHits = Physics.RaycastAll(Camera.main.ScreenPointToRay(Input.mousePosition));
            foreach (var hit in allHits) {
                tk2dUIItem ui = hit.transform.GetComponent<tk2dUIItem>();
                if (ui != null) {
                    ui.SimulateClick();
                }
            }
        }

        protected void Finish()
        {
            HideCurrent();
            GameGUIManager.I.UIBlockerSetActive(false);
        }

        protected void DeactivateUIBlocker()
        {
            GameGUIManager.I.UIBlockerSetActive(false);
		}

        /// <summary>
        /// Clears the cooldown of the given boost through BoostsManager.
        /// </summary>
        public void ResetBooster(BoostsManager.BoostType boostType)
        {
            BoostsManager.I.ResetCoolDown(boostType);
        }

        protected virtual void Handleevent_boostUsed(BoostsManager.BoostType boostType)
        {
            // Nothing happens unless the player is on the higher complexity setting.
            if (!Player.I.HigthComplexity) return;
            
            switch (boostType) {
                case BoostsManager.BoostType.None:
                    
                    break;
                case BoostsManager.BoostType.FreezeTime:
                    
                    break;
                case BoostsManager.BoostType.MovementSpeed:
                    
                    break;
                case BoostsManager.BoostType.WorkSpeed:
                    
                    break;
                case BoostsManager.BoostType.FreeResources:
                    
                    break;
                case BoostsManager.BoostType.FreeUpgrade:
                    
                    break;
                case BoostsManager.BoostType.FreezeTimeBonused:
                    
                    break;
                case BoostsManager.BoostType.MovementSpeedBonused:
                    
                    break;
                case BoostsManager.BoostType.WorkSpeedBonused:
                    
                    break;
                case BoostsManager.BoostType.FreeResourcesBonused:
                    
                    break;
                case BoostsManager.BoostType.FreeUpgradeBonused:
                    
                    break;
            }
        }
    }
    
    public class ChestTutorial : TutorialImplementation
    {
        
    }
    
    public class TutorialImplementation01 : TutorialImplementation
    {
        /// <summary>
        /// Counts resource clicks. The second one hides the step while the worker goes to collect.
        /// </summary>
        private int resourcesPicked = 0;
        private House cachedHouse = null;
        private Worker cachedWorker = null;
        /// <summary>
        /// The two flags record live event subscriptions, so handlers are not added twice and
        /// OnDestroy removes only what was added.
        /// </summary>
        private bool cachedWorkerEventAssociated = false;
        private bool noWayPanelEventAssociated = false;
        /// <summary>
        /// Counts how often the worker has come home. The handlers compare it with 1 and 3 to
        /// decide when to advance.
        /// </summary>
        private int returnedToHomeCount = 0;


        protected override void Awake()
        {
            base.Awake();

            cachedWorkerEventAssociated = false;
            noWayPanelEventAssociated = false;
            resourcesPicked = 0;
            returnedToHomeCount = 0;
        }

        /// <summary>
        /// Polls once per frame until a House exists, then caches its first worker. The click
        /// handlers use cachedWorker and need this to have finished.
        /// </summary>
        private IEnumerator Start()
        {
            cachedHouse = null;
            while (cachedHouse == null) {
                yield return null;
                cachedHouse = FindObjectOfType<House>();
            }
            cachedWorker = cachedHouse.workers[0] as Worker;
        }

        /// <summary>
        /// The first click subscribes to the worker's return-home event once, and the second click
        /// hides the step.
        /// </summary>
        private void OnResourceButton_Clicked(tk2dUIItem btn)
        {
            ObjButton_Clicked(btn);

            resourcesPicked++;
            if (resourcesPicked == 2) {
                HideCurrent();
            }

            if (!cachedWorkerEventAssociated)
            {
                cachedWorker.unitReturnedHome_event += HandleWorkerReturnedHome;
                cachedWorkerEventAssociated = true;
            }
        }

        private void OnRepairFarm_Clicked(tk2dUIItem item)
        {
            ObjButton_Clicked(item);
            Next();
        }

        /// <summary>
        /// Removes only the subscriptions the flags mark as active, checking that their sources
        /// still exist.
        /// </summary>
        private void OnDestroy()
        {
            if (cachedWorkerEventAssociated && cachedWorker != null)
            {
                cachedWorker.unitReturnedHome_event -= HandleWorkerReturnedHome;
            }

            if (noWayPanelEventAssociated && ActionPanelsManager.Inited)
            {
                ActionPanelsManager.I.noWayPanelShowed_event -= NoWayPanelShowedHandler;
            }
        }

        /// <summary>
        /// The first return home is ignored. Later returns unsubscribe and advance. Example: return
        /// 1 does nothing, return 2 calls Next, and after OnRemoveObstacle subscribes again, return
        /// 3 calls Next again.
        /// </summary>
        private void HandleWorkerReturnedHome()
        {
            returnedToHomeCount++;
            if (returnedToHomeCount == 1)
            {
                return;
            }

            cachedWorkerEventAssociated = false;
            cachedWorker.unitReturnedHome_event -= HandleWorkerReturnedHome;

            Next();
        }

        /// <summary>
        /// Until the worker has come home three times, the step is hidden and the next return
        /// (through HandleWorkerReturnedHome) advances it. From the third return on, the click
        /// advances directly.
        /// </summary>
        private void OnRemoveObstacle_Clicked(tk2dUIItem btn)
        {
            ObjButton_Clicked(btn);

            if (returnedToHomeCount < 3)
            {
                HideCurrent();
                cachedWorker.unitReturnedHome_event += HandleWorkerReturnedHome;
                cachedWorkerEventAssociated = true;
            }
            else
            {
                Next();
            }
        }

        /// <summary>
        /// Advances only if exactly one worker is at home when the panel appears, then unsubscribes
        /// so this happens once.
        /// </summary>
        private void NoWayPanelShowedHandler()
        {
            if (cachedHouse.workersAtHomeCount == 1)
            {
                Next();
                ActionPanelsManager.I.noWayPanelShowed_event -= NoWayPanelShowedHandler;
                noWayPanelEventAssociated = false;
            }
        }

        /// <summary>
        /// Hides the step and frees the UI so the player can act, then waits for the "no way" panel
        /// to advance.
        /// </summary>
        private void OnFarmOk_Clicked()
        {
            HideCurrent();
            ActionPanelsManager.I.noWayPanelShowed_event += NoWayPanelShowedHandler;
            noWayPanelEventAssociated = true;
            GameGUIManager.I.UIBlockerSetActive(false);
        }
    }

    public class TutorialImplementation02 : TutorialImplementation
    {

        /// <summary>
        /// Counts clicks from both resource handlers. OnResourceButton_Clicked hides the step at
        /// particular totals.
        /// </summary>
        private int resourcesPicked = 0;
        /// <summary>
        /// Separate counter for HandleRes2Clicked. Its second click starts waiting for the workers.
        /// </summary>
        private int resourcedPicked2 = 0;
        private House cachedHouse = null;
        private Worker cachedWorker = null;
        private BuildingArea cachedBuildingArea = null;
        private ProductionBuilding cachedProductionBuilding = null;

        private bool cachedWorkerEventAssociated = false;
        private bool cachedBuildingAreaEventAssociated = false;
        private bool productCreatedEventAssociated = false;
        private bool houseWasUpgradedEventAssociated = false;

        /// <summary>
        /// Set once the building area is clicked. The next counted worker return then waits for a
        /// product instead of advancing directly.
        /// </summary>
        private bool m_IsNeedToWaitForProduct = false;
        /// <summary>
        /// Counts worker returns. Returns 4 and 6 are skipped in HandleWorkerReturnedHome.
        /// </summary>
        private int returnedToHomeCount = 0;

        protected override void Awake()
        {
            base.Awake();

            cachedWorkerEventAssociated = false;
            resourcesPicked = 0;
            resourcedPicked2 = 0;
            returnedToHomeCount = 0;
        }

        /// <summary>
        /// Polls each frame until a House exists, then caches its first worker and any BuildingArea
        /// present.
        /// </summary>
        private IEnumerator Start()
        {
            cachedHouse = null;
            while (cachedHouse == null) {
                yield return null;
                cachedHouse = FindObjectOfType<House>();
            }
            cachedWorker = cachedHouse.workers[0] as Worker;
            cachedBuildingArea = FindObjectOfType<BuildingArea>();
        }

        private void OnDestroy()
        {
            if (cachedWorkerEventAssociated && cachedWorker != null)
            {
                cachedWorker.unitReturnedHome_event -= HandleWorkerReturnedHome;
            }

            if ((cachedBuildingArea != null) && cachedBuildingAreaEventAssociated) {
                cachedBuildingArea.workFinished_event -= HandleBuildingAreaWorkFinished;
            }

            if ((cachedProductionBuilding != null) && productCreatedEventAssociated) {
                cachedProductionBuilding.productCreated_event -= ShowNextWhenFarmCollectedAndWoodProduced;
            }

            if ((cachedHouse != null) && houseWasUpgradedEventAssociated) {
                cachedHouse.workFinished_event -= HandleHouseWasUpgradedEvent;
            }
        }

        /// <summary>
        /// Returns numbered 4 and 6 keep the subscription and do nothing. Any other return
        /// unsubscribes and either advances or waits for production. Example: return 4 is ignored
        /// and return 5 advances.
        /// </summary>
        private void HandleWorkerReturnedHome()
        {
            returnedToHomeCount++;

            if (returnedToHomeCount == 4)
            {
                return;
            }

            if (returnedToHomeCount == 6)
            {
                return;
            }

            cachedWorkerEventAssociated = false;
            cachedWorker.unitReturnedHome_event -= HandleWorkerReturnedHome;

            if (m_IsNeedToWaitForProduct) {
                WaitForEndProduction();
            } else {
                Next();
            }
        }


        private void HandleButtonAndHide(tk2dUIItem btn)
        {
            ObjButton_Clicked(btn);
            HideCurrent();
        }

        /// <summary>
        /// Adds to the same counter as OnResourceButton_Clicked but never hides the step.
        /// </summary>
        private void OnResourceChain_Clicked(tk2dUIItem btn)
        {
            ObjButton_Clicked(btn);

            resourcesPicked++;

            if (!cachedWorkerEventAssociated) {
                cachedWorker.unitReturnedHome_event += HandleWorkerReturnedHome;
                cachedWorkerEventAssociated = true;
            }
        }

        private void OnResourceButton_Clicked(tk2dUIItem btn)
        {
            ObjButton_Clicked(btn);

            resourcesPicked++;
            // Because both handlers share the counter, the step hides on the 2nd, 3rd, 5th and 7th
            // pick in total.
            if (resourcesPicked == 2 || resourcesPicked == 3 || resourcesPicked == 5 || resourcesPicked == 7) {
                HideCurrent();
            }

            if (!cachedWorkerEventAssociated) {
                cachedWorker.unitReturnedHome_event += HandleWorkerReturnedHome;
                cachedWorkerEventAssociated = true;
            }
        }

        private void OnBuildingArea_Clicked(tk2dUIItem btn)
        {
            // Casts along the button's forward axis to find the BuildingArea behind it. If none is
            // hit, the area cached in Start is kept.
            RaycastHit[] allHits = Physics.RaycastAll(btn.transform.position, btn.transform.forward);
            foreach (var hit in allHits) {
                BuildingArea ba = hit.transform.GetComponent<BuildingArea>();
                if (ba != null) {
                    cachedBuildingArea = ba;
                    break;
                }
            }

            HandleButtonAndHide(btn);
            cachedBuildingArea.workFinished_event += HandleBuildingAreaWorkFinished;
            cachedBuildingAreaEventAssociated = true;

            m_IsNeedToWaitForProduct = true;
        }

        /// <summary>
        /// After construction, listening moves to the new ProductionBuilding's product event. The
        /// worker flag is cleared so the next resource click subscribes again.
        /// </summary>
        private void HandleBuildingAreaWorkFinished()
        {
            cachedBuildingArea.workFinished_event -= HandleBuildingAreaWorkFinished;
            cachedBuildingAreaEventAssociated = false;

            cachedProductionBuilding = FindObjectOfType<ProductionBuilding>();
            cachedWorkerEventAssociated = false;
            cachedProductionBuilding.productCreated_event += ShowNextWhenFarmCollectedAndWoodProduced;
            productCreatedEventAssociated = true;

            Next();
        }

        private void WaitForEndProduction()
        {
            StartCoroutine(WaitForProduct());
        }

        /// <summary>
        /// With no production building the tutorial advances at once. Otherwise it polls each frame
        /// until a product exists.
        /// </summary>
        private IEnumerator WaitForProduct()
        {
            var production = FindObjectOfType<ProductionBuilding>();
            if (production == null) {
                m_IsNeedToWaitForProduct = false;
                Next();
                yield break;
            }

            while (production.product == null) {
                yield return null;
            }

            m_IsNeedToWaitForProduct = false;
            Next();
        }

        /// <summary>
        /// The second click hides the step and starts waiting for every worker to be home.
        /// </summary>
        private void HandleRes2Clicked(tk2dUIItem btn)
        {
            ObjButton_Clicked(btn);
            resourcedPicked2++;
            if (resourcedPicked2 == 2) {
                HideCurrent();

                StartCoroutine(WaitAllWorkersArrive());
            }
        }

        /// <summary>
        /// Waits one second first, then polls each frame until no worker of the house is away from
        /// home.
        /// </summary>
        private IEnumerator WaitAllWorkersArrive()
        {
            yield return new WaitForSeconds(1);

            while (LinqExtensions.FirstOrDefault(cachedHouse.workers, x => !x.isAtHome) != null) {
                yield return null;
            }

            Next();
        }

        /// <summary>
        /// Unsubscribes at once, so later products do not start the coroutine again.
        /// </summary>
        private void ShowNextWhenFarmCollectedAndWoodProduced()
        {
            cachedProductionBuilding.productCreated_event -= ShowNextWhenFarmCollectedAndWoodProduced;
            StartCoroutine(ShowNextWhenFarmCollectedAndWoodProducedCoroutine());
        }

        /// <summary>
        /// Polls until the player holds at least 5 wood, then advances and starts listening for the
        /// house finishing its work.
        /// </summary>
        private IEnumerator ShowNextWhenFarmCollectedAndWoodProducedCoroutine()
        {
            while (Player.I.ResourcesHave[ResourceType.Res_Wood] < 5) {
                yield return null;
            }

            cachedProductionBuilding.productCreated_event -= ShowNextWhenFarmCollectedAndWoodProduced;
            productCreatedEventAssociated = false;

            Next();

            cachedHouse.workFinished_event += HandleHouseWasUpgradedEvent;
            houseWasUpgradedEventAssociated = true;
        }

        /// <summary>
        /// Drops the worker subscription along with this one, then advances the tutorial.
        /// </summary>
        private void HandleHouseWasUpgradedEvent()
        {
            cachedWorker.unitReturnedHome_event -= HandleWorkerReturnedHome;
            cachedWorkerEventAssociated = false;
            cachedHouse.workFinished_event -= HandleHouseWasUpgradedEvent;
            houseWasUpgradedEventAssociated = false;

            Next();
        }
    }

    public class TutorialImplementation03 : TutorialImplementation
    {
        /// <summary>
        /// Stays true until Waiter completes. After that, queue clicks no longer freeze the game.
        /// </summary>
        private bool m_IsNeedToRunWaiter = true;

        public void OnActionQueueButton_Clicked(tk2dUIItem btn)
        {
            ObjButton_Clicked(btn);
            Next();

            if (m_IsNeedToRunWaiter) {
                StartCoroutine(Waiter());
            }
        }

        /// <summary>
        /// Restores the game time scale that Waiter set to 0.
        /// </summary>
        public void OnActionDequeuButton_Clicked(tk2dUIItem btn)
        {
            ObjButton_Clicked(btn);
            Next();
            AppTimer.I.gameTimeScale = 1;
        }

        /// <summary>
        /// Waits until any Worker exists, plus 0.1 seconds, then stops game time by setting the
        /// scale to 0.
        /// </summary>
        private IEnumerator Waiter()
        {
            while (FindObjectOfType<Worker>() == null) {
                yield return null;
            }
            yield return new WaitForSeconds(0.1f);
            m_IsNeedToRunWaiter = false;
            AppTimer.I.gameTimeScale = 0;
        }

        
    }
}

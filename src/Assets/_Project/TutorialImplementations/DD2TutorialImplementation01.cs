/*
 * Tutorial whose steps mostly advance on game events rather than directly on button clicks. Click
 * handlers pass the click to the object underneath, hide helpers or arrows, and subscribe one
 * handler to an event: the cached worker's return home, the quarry's product creation, or the
 * no-way panel. That handler unsubscribes itself and usually calls Next. The shared
 * cachedWorkerEventAssociated flag limits the worker to one such handler at a time, and OnDestroy
 * removes any handler that may still be attached.
 */
using UnityEngine;

namespace TimeManagerEngine
{
  public class DD2TutorialImplementation01 : DD2TutorialImplementation
  {
    /// <summary>
    /// Records a live subscription to ActionPanelsManager's no-way event so that OnDestroy can
    /// remove it.
    /// </summary>
    private bool noWayPanelEventAssociated;
    private bool cachedQuarryEventAssociated;
    [SerializeField]
    private GameObject _stoneHelper;
    [SerializeField]
    private GameObject _gemHelper;
    [SerializeField]
    private GameObject _mineHelper;
    [SerializeField]
    private GameObject label_01;
    [SerializeField]
    private GameObject label_02;
    [SerializeField]
    private GameObject _mineApdateHelper;
    [SerializeField]
    private GameObject pitArrow;
    [SerializeField]
    private GameObject _stoneNewArrow;
    [SerializeField]
    private GameObject _stoneQuarryNewArrow;
    /// <summary>
    /// stonesClick counts clicks handled by OnStoneClickSecond; returnCount counts the worker
    /// returns seen by AfterStoneReturn.
    /// </summary>
    private int stonesClick;
    private int returnCount;

    protected override void Awake()
    {
      base.Awake();
      this.noWayPanelEventAssociated = false;
    }

    /// <summary>
    /// Here the worker's return does not advance a step; AfterStoneAdded only reveals the pit
    /// arrow.
    /// </summary>
    private void OnStoneClick(tk2dUIItem btn)
    {
      this.ObjButton_Clicked(btn);
      btn.gameObject.SetActive(false);
      this._stoneHelper.SetActive(false);
      if (this.cachedWorkerEventAssociated)
        return;
      this.cachedWorker.unitReturnedHome_event += new System.Action(this.AfterStoneAdded);
      this.cachedWorkerEventAssociated = true;
    }

    private void OnStoneClickNew(tk2dUIItem btn)
    {
      this.ObjButton_Clicked(btn);
      this._stoneNewArrow.SetActive(false);
      // When another worker handler is already attached, no second one is added and that handler
      // takes the return instead.
      if (!this.cachedWorkerEventAssociated)
      {
        this.cachedWorker.unitReturnedHome_event += new System.Action(this.ActivateArrow);
        this.cachedWorkerEventAssociated = true;
      }
      // Hiding keeps the current index, so the next step arrives only when ActivateArrow runs on
      // the worker's return.
      this.HideCurrent();
    }

    private void OnStoneQuarryClickNew(tk2dUIItem btn)
    {
      this.ObjButton_Clicked(btn);
      this._stoneQuarryNewArrow.SetActive(false);
      if (!this.cachedWorkerEventAssociated)
      {
        this.cachedWorker.unitReturnedHome_event += new System.Action(this.ActivateArrow);
        this.cachedWorkerEventAssociated = true;
      }
      this.HideCurrent();
    }

    private void ActivateArrow()
    {
      this.cachedWorkerEventAssociated = false;
      this.cachedWorker.unitReturnedHome_event -= new System.Action(this.ActivateArrow);
      this.Next();
    }

    private void AfterStoneAdded()
    {
      this.cachedWorkerEventAssociated = false;
      this.cachedWorker.unitReturnedHome_event -= new System.Action(this.AfterStoneAdded);
      this.pitArrow.SetActive(true);
    }

    private void OnPitClick(tk2dUIItem btn)
    {
      this.ObjButton_Clicked(btn);
      // The update helper is optional and is hidden only when it is assigned and visible.
      if (this._mineApdateHelper && this._mineApdateHelper.activeInHierarchy)
        this._mineApdateHelper.SetActive(false);
      if (!this.cachedWorkerEventAssociated)
      {
        this.cachedWorker.unitReturnedHome_event += new System.Action(this.AfterPitRemoved);
        this.cachedWorkerEventAssociated = true;
      }
      this.HideCurrent();
    }

    private void OnQuarryClick(tk2dUIItem btn)
    {
      this.ObjButton_Clicked(btn);
      if (this._mineApdateHelper && this._mineApdateHelper.activeInHierarchy)
        this._mineApdateHelper.SetActive(false);
      // The quarry uses its own flag, so a quarry subscription can coexist with a worker
      // subscription.
      if (!this.cachedQuarryEventAssociated)
      {
        this.cachedQuarry.productCreated_event += new System.Action(this.AfterQuarryProductCreated);
        this.cachedQuarryEventAssociated = true;
      }
      this.HideCurrent();
    }

    private void AfterQuarryProductCreated()
    {
      this.cachedQuarryEventAssociated = false;
      this.cachedQuarry.productCreated_event -= new System.Action(this.AfterQuarryProductCreated);
      this.Next();
    }

    private void AfterPitRemoved()
    {
      this.cachedWorkerEventAssociated = false;
      this.cachedWorker.unitReturnedHome_event -= new System.Action(this.AfterPitRemoved);
      this.Next();
    }

    private void OnPitClickTen(tk2dUIItem btn)
    {
      this.ObjButton_Clicked(btn);
      if (!this.cachedWorkerEventAssociated)
      {
        this.cachedWorker.unitReturnedHome_event += new System.Action(this.AfterPitRemovedTen);
        this.cachedWorkerEventAssociated = true;
      }
      this.HideCurrent();
    }

    private void ShowLabel2()
    {
      this.label_01.SetActive(false);
      this.label_02.SetActive(true);
    }

    private void AfterPitRemovedTen()
    {
      this.cachedWorkerEventAssociated = false;
      this.cachedWorker.unitReturnedHome_event -= new System.Action(this.AfterPitRemovedTen);
      this.Next();
    }

    private void OnStoneClickSecond(tk2dUIItem btn)
    {
      this.ObjButton_Clicked(btn);
      // The first click subscribes AfterStoneReturn without setting the shared flag and leaves the
      // panel visible; later clicks only hide the panel.
      if (this.stonesClick == 0)
        this.cachedWorker.unitReturnedHome_event += new System.Action(this.AfterStoneReturn);
      else
        this.HideCurrent();
      ++this.stonesClick;
    }

    private void AfterStoneReturn()
    {
      ++this.returnCount;
      // Advances on exactly the second return. For example, two stones are sent: return 1 is
      // ignored, and return 2 unsubscribes the handler and calls Next.
      if (this.returnCount != 2)
        return;
      this.cachedWorker.unitReturnedHome_event -= new System.Action(this.AfterStoneReturn);
      this.Next();
    }

    private void OnResourceButton_Clicked(tk2dUIItem btn)
    {
      this.ObjButton_Clicked(btn);
      ++this.resourcesPicked;
      // The panel hides on the second pick. Each pick hides the gem helper if it is visible,
      // otherwise the mine helper. The return then goes to the base handler, which advances on the
      // second return home.
      if (this.resourcesPicked == 2)
        this.HideCurrent();
      if (this._gemHelper && this._gemHelper.activeInHierarchy)
        this._gemHelper.SetActive(false);
      else if (this._mineHelper && this._mineHelper.activeInHierarchy)
        this._mineHelper.SetActive(false);
      if (this.cachedWorkerEventAssociated)
        return;
      this.cachedWorker.unitReturnedHome_event += new System.Action(this.HandleWorkerReturnedHome);
      this.cachedWorkerEventAssociated = true;
    }

    private void OnDestroy()
    {
      // The single flag does not record which worker handler is attached, so every one is removed;
      // removing a handler that is not attached has no effect.
      if (this.cachedWorkerEventAssociated && this.cachedWorker != null)
      {
        this.cachedWorker.unitReturnedHome_event -= new System.Action(this.HandleWorkerReturnedHome);
        this.cachedWorker.unitReturnedHome_event -= new System.Action(this.AfterStoneAdded);
        this.cachedWorker.unitReturnedHome_event -= new System.Action(this.ActivateArrow);
        this.cachedWorker.unitReturnedHome_event -= new System.Action(this.AfterPitRemoved);
        this.cachedWorker.unitReturnedHome_event -= new System.Action(this.AfterPitRemovedTen);
      }
      // OnStoneClickSecond never sets the flag, so this handler is removed whenever a worker
      // exists.
      if (this.cachedWorker != null)
        this.cachedWorker.unitReturnedHome_event -= new System.Action(this.AfterStoneReturn);
      if (this.cachedQuarryEventAssociated && this.cachedQuarry != null)
        this.cachedQuarry.productCreated_event -= new System.Action(this.AfterQuarryProductCreated);
      // Checks Inited before touching ActionPanelsManager.I.
      if (!this.noWayPanelEventAssociated || !ActionPanelsManager.Inited)
        return;
      ActionPanelsManager.I.noWayPanelShowed_event -= new System.Action(this.NoWayPanelShowedHandler);
    }

    private void OnRemoveObstacle_Clicked(tk2dUIItem btn)
    {
      this.ObjButton_Clicked(btn);
      // Trace of returnedToHomeCount: at 0 the click subscribes, return 1 is ignored, and return 2
      // advances. At 2 the next click subscribes again and return 3 advances. Once the count
      // reaches 3, a click advances at once.
      if (this.returnedToHomeCount < 3)
      {
        this.HideCurrent();
        this.cachedWorker.unitReturnedHome_event += new System.Action(this.HandleWorkerReturnedHome);
        this.cachedWorkerEventAssociated = true;
      }
      else
        this.Next();
    }

    private void NoWayPanelShowedHandler()
    {
      // Advances only when exactly one worker is at home as the panel appears; otherwise it stays
      // subscribed for the panel's next showing.
      if (this.cachedHouse.workersAtHomeCount != 1)
        return;
      this.Next();
      ActionPanelsManager.I.noWayPanelShowed_event -= new System.Action(this.NoWayPanelShowedHandler);
      this.noWayPanelEventAssociated = false;
    }

    private void OnFarmOk_Clicked()
    {
      // Hides the step and frees input, so the player acts freely until a no-way panel with one
      // worker at home triggers the next step.
      this.HideCurrent();
      ActionPanelsManager.I.noWayPanelShowed_event += new System.Action(this.NoWayPanelShowedHandler);
      this.noWayPanelEventAssociated = true;
      GameGUIManager.I.UIBlockerSetActive(false);
    }

    private void OnMineHumorist_Clicked(tk2dUIItem btn)
    {
      this.ObjButton_Clicked(btn);
      this.HideCurrent();
      this.Next();
    }
  }
}

/*
 * Base for step-by-step tutorials in which each child of this object is one step panel, hidden in
 * Awake and shown in order by index. Launch sets the index to -1 and calls Next. When a pinch
 * camera exists and a step is showing, Next first zooms out fully; NextStep then hides the current
 * panel, advances the index, lets subclasses act through ApplyStep, and shows the next panel with
 * the UI blocker on. When no panels are left, it turns the blocker off instead. Coroutines started
 * in Start find the house's first worker and the quarry, whose events subclasses hook to advance
 * steps.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using priritor_Kit;
using UnityEngine;

namespace TimeManagerEngine
{
  public class DD2TutorialImplementation : TutorialImplementation
  {
    protected int curTutorialIndex;
    private List<GameObject> tutorials;
    private PinchToZoomCamera2DTK pinchCamera;
    private TimerPanel m_TimerPanel;
    [SerializeField]
    protected bool useCachedHouse;
    protected House cachedHouse;
    protected Worker cachedWorker;
    [SerializeField]
    protected bool useCachedQuarry;
    protected ProductionBuilding cachedQuarry;
    protected bool cachedWorkerEventAssociated;
    protected int returnedToHomeCount;
    protected int resourcesPicked;

    protected virtual void Awake()
    {
      this.cachedWorkerEventAssociated = false;
      this.resourcesPicked = 0;
      this.returnedToHomeCount = 0;
      this.pinchCamera = FindObjectOfType<PinchToZoomCamera2DTK>();
      this.tutorials = new List<GameObject>();
      // Enumerating a Transform yields only direct children, so a step's index is its sibling
      // order.
      foreach (Transform child in this.transform)
      {
        child.gameObject.SetActive(false);
        this.tutorials.Add(child.gameObject);
      }
    }

    protected virtual IEnumerator Start()
    {
      this.StartCoroutine(this.FindHouseAndWorker());
      this.StartCoroutine(this.FindQuarry());
      yield return null;
    }

    private void Main() => this.m_TimerPanel = FindObjectOfType<TimerPanel>();

    private void OnDisable()
    {
      if (!this.m_TimerPanel)
        return;
      this.m_TimerPanel.PauseTimer = false;
    }

    private void OnDestroy()
    {
      if (this.cachedWorkerEventAssociated && this.cachedWorker != null)
        this.cachedWorker.unitReturnedHome_event -= new System.Action(this.HandleWorkerReturnedHome);
    }

    private IEnumerator FindHouseAndWorker()
    {
      if (this.useCachedHouse)
      {
        this.cachedHouse = null;
        // Polls once a frame until some House reports IsHouse and takes the first match. The
        // worker is that house's first worker, which the as cast turns into null if it is not a
        // Worker.
        while (this.cachedHouse == null)
        {
          yield return null;
          House[] houseArray = FindObjectsOfType<House>();
          for (int index = 0; index < houseArray.Length; ++index)
          {
            if (houseArray[index].IsHouse)
            {
              this.cachedHouse = houseArray[index];
              break;
            }
          }
        }
        this.cachedWorker = this.cachedHouse.workers[0] as Worker;
      }
      yield return null;
    }

    private IEnumerator FindQuarry()
    {
      this.cachedQuarry = null;
      // Unlike the house search there is no break, so the last quarry in the array is kept. The
      // search keeps polling each frame until a quarry exists.
      while (this.cachedQuarry == null)
      {
        yield return null;
        ProductionBuilding[] productionBuildingArray = FindObjectsOfType<ProductionBuilding>();
        for (int index = 0; index < productionBuildingArray.Length; ++index)
        {
          if (productionBuildingArray[index].IsQuarry)
            this.cachedQuarry = productionBuildingArray[index];
        }
      }
      yield return null;
    }

    protected void HandleWorkerReturnedHome()
    {
      ++this.returnedToHomeCount;
      // The first return home is skipped. On the second (count 2) the handler unsubscribes itself
      // and advances one step.
      if (this.returnedToHomeCount == 1)
        return;
      this.cachedWorkerEventAssociated = false;
      this.cachedWorker.unitReturnedHome_event -= new System.Action(this.HandleWorkerReturnedHome);
      this.Next();
    }

    protected void ObjButton_Clicked(tk2dUIItem button)
    {
      // Deactivating the overlay button first keeps its collider out of the raycast. Every
      // tk2dUIItem hit by the ray from the mouse then receives a simulated click, passing the tap
      // through to the game object beneath.
      button.gameObject.SetActive(false);
      foreach (RaycastHit raycastHit in Physics.RaycastAll(Camera.main.ScreenPointToRay(Input.mousePosition)))
      {
        tk2dUIItem component = raycastHit.transform.GetComponent<tk2dUIItem>();
        if (component != null)
          component.SimulateClick();
      }
    }

    protected virtual void OnTutorialButton_Clicked(tk2dUIItem btn)
    {
      this.ObjButton_Clicked(btn);
      this.Next();
    }

    protected virtual void ApplyStep(int id)
    {
    }

    public override void Launch()
    {
      // -1 means no step is showing, so Next skips the zoom and NextStep moves straight to panel
      // 0.
      this.curTutorialIndex = -1;
      this.Next();
    }

    public void LaunchEvent()
    {
      this.ShowCurrent();
      GameGUIManager.I.UIBlockerSetActive(true);
      this.Next();
    }

    protected void WaitEvent() => this.Finish();

    protected void ShowCurrent()
    {
      // Skips the panel list when no step is active or the index has passed the last panel.
      if (this.curTutorialIndex != -1 && this.curTutorialIndex < this.tutorials.Count)
        this.tutorials[this.curTutorialIndex].SetActive(true);
      if (!this.m_TimerPanel)
        return;
      this.m_TimerPanel.PauseTimer = true;
    }

    protected void HideCurrent()
    {
      if (this.curTutorialIndex != -1 && this.curTutorialIndex < this.tutorials.Count)
        this.tutorials[this.curTutorialIndex].SetActive(false);
      if (!this.m_TimerPanel)
        return;
      this.m_TimerPanel.PauseTimer = false;
    }

    protected void Next()
    {
      if (this.pinchCamera != null && this.curTutorialIndex != -1)
      {
        // The step change waits for the zoom-out to complete, because NextStep runs only in its
        // completion callback.
        this.pinchCamera.FullZoomOut(0.27f, () => this.NextStep());
      }
      else
      {
        this.NextStep();
      }
    }

    private void NextStep()
    {
      this.HideCurrent();
      ++this.curTutorialIndex;
      this.ApplyStep(this.curTutorialIndex);
      // If ApplyStep deactivated this object or the index has run past the last panel, nothing is
      // shown and the blocker is released, which ends the sequence.
      if (this.gameObject.activeSelf && this.tutorials.Count > this.curTutorialIndex)
      {
        GameGUIManager.I.UIBlockerSetActive(true);
        this.tutorials[this.curTutorialIndex].SetActive(true);
        if (!this.m_TimerPanel)
          return;
        this.m_TimerPanel.PauseTimer = true;
      }
      else
        GameGUIManager.I.UIBlockerSetActive(false);
    }

    /// <summary>
    /// Hides the current panel without advancing the index, then frees the input.
    /// </summary>
    protected void Finish()
    {
      this.HideCurrent();
      GameGUIManager.I.UIBlockerSetActive(false);
    }

    protected void DeactivateUIBlocker() => GameGUIManager.I.UIBlockerSetActive(false);

    public void ResetBooster(BoostsManager.BoostType boostType) => BoostsManager.I.ResetCoolDown(boostType);

    /// <summary>
    /// Returns early unless Player.I.HigthComplexity is set. Every case only breaks, so this method
    /// changes nothing here; subclasses can override it.
    /// </summary>
    protected virtual void Handleevent_boostUsed(BoostsManager.BoostType boostType)
    {
      if (!Player.I.HigthComplexity)
        return;
      switch (boostType)
      {
        case BoostsManager.BoostType.None:
        case BoostsManager.BoostType.FreezeTime:
        case BoostsManager.BoostType.MovementSpeed:
        case BoostsManager.BoostType.WorkSpeed:
        case BoostsManager.BoostType.FreeResources:
        case BoostsManager.BoostType.FreeUpgrade:
        case BoostsManager.BoostType.FreezeTimeBonused:
        case BoostsManager.BoostType.MovementSpeedBonused:
        case BoostsManager.BoostType.WorkSpeedBonused:
        case BoostsManager.BoostType.FreeResourcesBonused:
        case BoostsManager.BoostType.FreeUpgradeBonused:
          break;
      }
    }
  }
}

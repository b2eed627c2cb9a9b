/*
 * Tutorial variant that can freeze game time during a step. A click schedules SetPause, which sets
 * AppTimer's gameTimeScale to 0, marks the pause as its own and listens for scale changes. While
 * that mark holds, the listener forces the scale back to 0. A later click clears the mark, unhooks
 * the listener and restores scale 1. Its own worker handler advances on every return home, not on
 * the second as in the base.
 */
using System;
using UnityEngine;

namespace TimeManagerEngine
{
  public class DD2TutorialImplementation02 : DD2TutorialImplementation
  {
    private bool isPausedByScript;

    protected override void Awake() => base.Awake();

    private void OnResourceButton_AndStartPause(tk2dUIItem btn)
    {
      // Invoke calls SetPause by name 0.1 s later, so the click has been passed on and the panel
      // hidden before time stops.
      this.Invoke("SetPause", 0.1f);
      this.ObjButton_Clicked(btn);
      this.HideCurrent();
    }

    private void SetPause()
    {
      AppTimer.I.gameTimeScale = 0.0f;
      AppTimer.I.event_GameTimeScaleChanged += new Action<float>(this.SetTimeScale0);
      this.isPausedByScript = true;
      this.Next();
    }

    private void OnDestroy()
    {
      AppTimer.I.event_GameTimeScaleChanged -= new Action<float>(this.SetTimeScale0);
      // The time scale is restored to 1 only if this script froze it.
      if (this.isPausedByScript)
        AppTimer.I.gameTimeScale = 1f;
      this.isPausedByScript = false;
      if (this.cachedWorkerEventAssociated && this.cachedWorker != null)
        this.cachedWorker.unitReturnedHome_event -= new System.Action(this.HandleWorkerReturnedHome);
    }

    private void SetTimeScale0(float timeScale)
    {
      // Removes itself, then re-adds itself only while the pause is its own. If setting the scale
      // to 0 raises the event again, the re-entrant call sees 0 and stops at the Approximately
      // check.
      AppTimer.I.event_GameTimeScaleChanged -= new Action<float>(this.SetTimeScale0);
      if (!this.isPausedByScript)
        return;
      AppTimer.I.event_GameTimeScaleChanged += new Action<float>(this.SetTimeScale0);
      if (Mathf.Approximately(AppTimer.I.gameTimeScale, 0.0f))
        return;
      AppTimer.I.gameTimeScale = 0.0f;
    }

    private void OnResourceButton_AndStopPause(tk2dUIItem btn)
    {
      this.isPausedByScript = false;
      AppTimer.I.event_GameTimeScaleChanged -= new Action<float>(this.SetTimeScale0);
      AppTimer.I.gameTimeScale = 1f;
      this.ObjButton_Clicked(btn);
      this.HideCurrent();
      if (this.cachedWorkerEventAssociated)
        return;
      this.cachedWorker.unitReturnedHome_event += new System.Action(this.HandleWorkerReturnedHome);
      this.cachedWorkerEventAssociated = true;
    }

    private void OnResourceButton_Click(tk2dUIItem btn)
    {
      this.ObjButton_Clicked(btn);
      this.Next();
    }

    private void OnResourceButton_Extend(tk2dUIItem btn)
    {
      this.ObjButton_Clicked(btn);
      ++this.resourcesPicked;
      btn.gameObject.SetActive(false);
      // The second pick ends the tutorial.
      if (this.resourcesPicked != 2)
        return;
      this.Finish();
    }

    /// <summary>
    /// This private handler hides the base one of the same name. It counts each return,
    /// unsubscribes, and advances on every return.
    /// </summary>
    private void HandleWorkerReturnedHome()
    {
      ++this.returnedToHomeCount;
      this.cachedWorkerEventAssociated = false;
      this.cachedWorker.unitReturnedHome_event -= new System.Action(this.HandleWorkerReturnedHome);
      this.Next();
    }

    /// <summary>
    /// Unlike the base version, this waits for the worker's return before advancing instead of
    /// calling Next right away.
    /// </summary>
    protected override void OnTutorialButton_Clicked(tk2dUIItem btn)
    {
      this.HideCurrent();
      this.ObjButton_Clicked(btn);
      if (this.cachedWorkerEventAssociated)
        return;
      this.cachedWorker.unitReturnedHome_event += new System.Action(this.HandleWorkerReturnedHome);
      this.cachedWorkerEventAssociated = true;
    }
  }
}

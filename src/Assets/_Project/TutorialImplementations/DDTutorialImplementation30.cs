/*
 * Standalone tutorial with its own worker-tracking fields, running only when
 * Player.Instance.HigthComplexity is set. Otherwise Start logs an error, deactivates this object
 * and calls Finish. With the mode set, resource clicks finish the tutorial after two picks and
 * hook the worker's return home, advancing on the second return. Tutorial button clicks advance at
 * once.
 */
using System.Collections;
using UnityEngine;

namespace TimeManagerEngine
{
  public class DDTutorialImplementation30 : TutorialImplementation
  {
    private bool cachedWorkerEventAssociated;
    private House cachedHouse;
    private Worker cachedWorker;
    private int returnedToHomeCount;
    private int resourcesPicked;

    protected override void Awake()
    {
      base.Awake();
      cachedWorkerEventAssociated = false;
      resourcesPicked = 0;
      returnedToHomeCount = 0;
    }

    private IEnumerator Start()
    {
      if (Player.Instance.HigthComplexity)
      {
        cachedHouse = null;
        // Polls once a frame without a break, so the last house reporting IsHouse is kept. The
        // worker is then that house's first worker, which becomes null if it is not a Worker.
        while (cachedHouse == null)
        {
          yield return null;
          House[] houseArray = FindObjectsOfType<House>();
          for (int index = 0; index < houseArray.Length; ++index)
          {
            if (houseArray[index].IsHouse)
              cachedHouse = houseArray[index];
          }
        }
        cachedWorker = cachedHouse.workers[0] as Worker;
      }
      else
      {
        Debug.LogError("FINISH BLEAT");
        this.gameObject.SetActive(false);
        this.Finish();
      }
    }

    private void OnResourceButton_Clicked(tk2dUIItem btn)
    {
      this.ObjButton_Clicked(btn);
      ++this.resourcesPicked;
      // The second pick finishes; the first pick attaches the return handler.
      if (this.resourcesPicked == 2)
        this.Finish();
      if (this.cachedWorkerEventAssociated)
        return;
      this.cachedWorker.unitReturnedHome_event += new System.Action(this.HandleWorkerReturnedHome);
      this.cachedWorkerEventAssociated = true;
    }

    private void HandleWorkerReturnedHome()
    {
      ++this.returnedToHomeCount;
      // The first return is skipped; the second unsubscribes and advances.
      if (this.returnedToHomeCount == 1)
        return;
      this.cachedWorkerEventAssociated = false;
      this.cachedWorker.unitReturnedHome_event -= new System.Action(this.HandleWorkerReturnedHome);
      this.Next();
    }

    private void OnDestroy()
    {
      // Removes the handler only while the flag shows it is attached.
      if (this.cachedWorkerEventAssociated && this.cachedWorker != null)
        this.cachedWorker.unitReturnedHome_event -= new System.Action(this.HandleWorkerReturnedHome);
    }

    private void OnTutorialButton_Clicked(tk2dUIItem btn)
    {
      this.ObjButton_Clicked(btn);
      this.Next();
    }
  }
}

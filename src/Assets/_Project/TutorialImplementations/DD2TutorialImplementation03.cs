/*
 * Tutorial variant in which the second resource click finishes the tutorial, while the first click
 * hooks the base worker handler, which advances on the second return home.
 */
using UnityEngine;

namespace TimeManagerEngine
{
  public class DD2TutorialImplementation03 : DD2TutorialImplementation
  {
    private void OnResourceButton_Clicked(tk2dUIItem btn)
    {
      this.ObjButton_Clicked(btn);
      ++this.resourcesPicked;
      if (this.resourcesPicked == 2)
        this.Finish();
      if (this.cachedWorkerEventAssociated)
        return;
      this.cachedWorker.unitReturnedHome_event += new System.Action(this.HandleWorkerReturnedHome);
      this.cachedWorkerEventAssociated = true;
    }
  }
}

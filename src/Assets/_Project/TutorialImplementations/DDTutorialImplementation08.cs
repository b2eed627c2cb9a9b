/*
 * Drives a tutorial from clicks and the worker's returns home. Resource clicks finish it on the
 * second click, and return handling ignores the first return before calling Next. Because Finish
 * is declared private here, calls inside this class use it: it hides the current step and turns
 * off the UI blocker.
 */
using UnityEngine;

namespace TimeManagerEngine
{
    public class DDTutorialImplementation08 : TutorialImplementation
    {
        #region variables

        private bool cachedWorkerEventAssociated;
        private Worker cachedWorker;
        private int returnedToHomeCount;
        private int resourcesPicked;


        #endregion variables

        #region mono

        protected override void Awake()
        {
            base.Awake();
            cachedWorkerEventAssociated = false;
            resourcesPicked = 0;
            returnedToHomeCount = 0;
        }

        private void Start()
        {
            // This is one lookup with no waiting, so a house with IsHouse must exist when Start
            // runs, or reading workers from the null result throws.
            cachedWorker = LinqExtensions.FirstOrDefault(FindObjectsOfType<House>(), x => x.IsHouse).workers[0] as Worker;
        }

        private void OnResourceButton_Clicked(tk2dUIItem btn)
        {
            ObjButton_Clicked(btn);
            resourcesPicked++;

            if (resourcesPicked == 2)
                Finish();

            if (cachedWorkerEventAssociated == false)
            {
                cachedWorker.unitReturnedHome_event += HandleWorkerReturnedHome;
                cachedWorkerEventAssociated = true;
            }
        }

        private void HandleWorkerReturnedHome()
        {
            returnedToHomeCount++;
            // A count of 1 returns early; a count of 2 or more unhooks the handler and calls Next.
            if (returnedToHomeCount == 1)
                return;

            cachedWorkerEventAssociated = false;
            cachedWorker.unitReturnedHome_event -= HandleWorkerReturnedHome;

            Next();
        }

        #endregion mono

        #region string 5

        private void OnTutorialButton_Clicked(tk2dUIItem btn)
        {
            ObjButton_Clicked(btn);
            Next();
        }

        #endregion string 5

        #region string 6

        private void Finish()
        {
            HideCurrent();

            wqLocalSingletonBehaviour<GameGUIManager>.I.UIBlockerSetActive(false);
        }
        #endregion string 6
    }
}

/*
 * Runs a tutorial that moves on through clicks and the worker's returns home. Start polls each
 * frame for a house with IsHouse and caches its first worker. Resource clicks hook
 * HandleWorkerReturnedHome once. On the second click they call the private Finish, which hides the
 * current step and switches the UI blocker off.
 */
using UnityEngine;
using System.Collections;

namespace TimeManagerEngine
{
    public class DDTutorialImplementation16 : TutorialImplementation
    {
        #region variables

        private bool cachedWorkerEventAssociated;
        private House cachedHouse;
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

        private IEnumerator Start()
        {
            cachedHouse = null;
            // Waits one frame before each scan; if several houses qualify, the last one in the
            // array is kept.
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

            cachedWorker = cachedHouse.workers[0] as Worker;
        }

        private void OnResourceButton_Clicked(tk2dUIItem btn)
        {
            ObjButton_Clicked(btn);
            resourcesPicked++;

            // Finish runs on exactly the second click; the guarded hook below still runs
            // afterwards.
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
            // A count of 1 returns early; from the second return on, the handler clears the flag,
            // unhooks itself and calls Next.
            if (returnedToHomeCount == 1)
                return;

            cachedWorkerEventAssociated = false;
            cachedWorker.unitReturnedHome_event -= HandleWorkerReturnedHome;

            Next();
        }

        #endregion mono

        private void OnTutorialButton_Clicked(tk2dUIItem btn)
        {
            ObjButton_Clicked(btn);
            Next();
        }

        #region string 6

        private void Finish()
        {
            HideCurrent();

            wqLocalSingletonBehaviour<GameGUIManager>.I.UIBlockerSetActive(false);
        }

        #endregion
    }
}

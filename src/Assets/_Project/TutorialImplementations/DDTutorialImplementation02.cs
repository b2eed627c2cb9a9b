/*
 * Pauses game time for one tutorial step and resumes it on a later click, then advances on the
 * worker's return and finishes after two more resource clicks. SetPause runs 0.75 seconds after
 * the first click. It sets AppTimer's game time scale to zero and listens for scale changes, so
 * any other change is pushed back to zero while isPausedByScript holds. The stop-pause click
 * clears that flag, unhooks the listener and sets the scale back to 1.
 */
using UnityEngine;
using System.Collections;

namespace TimeManagerEngine
{
    public class DDTutorialImplementation02 : TutorialImplementation
    {
        #region variables

        private bool cachedWorkerEventAssociated;
        private House cachedHouse;
        private Worker cachedWorker;
        private int returnedToHomeCount;
        private int resourcesPicked;

        /// <summary>
        /// True only between SetPause and the stop-pause click; OnDestroy uses it to decide whether
        /// to set the time scale back to 1.
        /// </summary>
        private bool isPausedByScript;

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

        #region string 1

        private void OnResourceButton_AndStartPause(tk2dUIItem btn)
        {
            // Invoke finds SetPause by its name, so the string must follow any rename; the click
            // handling and HideCurrent run at once, before the pause starts.
            Invoke("SetPause", 0.75f);
            ObjButton_Clicked(btn);
            HideCurrent();
        }

        private void SetPause()
        {
            wqGlobalSingletonBehaviour<AppTimer>.I.gameTimeScale = 0f;
            wqGlobalSingletonBehaviour<AppTimer>.I.event_GameTimeScaleChanged += SetTimeScale0;
            isPausedByScript = true;

            Next();
        }

        #endregion string 1

        #region mono 2

        private void OnDestroy()
        {
            wqGlobalSingletonBehaviour<AppTimer>.I.event_GameTimeScaleChanged -= SetTimeScale0;
            // Only a pause set by this script is undone, so destroying the object doesn't unpause
            // a zero time scale set elsewhere.
            if (isPausedByScript == true)
            {
                wqGlobalSingletonBehaviour<AppTimer>.I.gameTimeScale = 1f;
            }
            isPausedByScript = false;
            if (cachedWorkerEventAssociated && (cachedWorker != null))
                cachedWorker.unitReturnedHome_event -= HandleWorkerReturnedHome;
        }

        private void SetTimeScale0(float timeScale)
        {
            // Unhooks first and hooks again only while the script's pause is on, so the listener
            // removes itself once the pause has ended.
            wqGlobalSingletonBehaviour<AppTimer>.I.event_GameTimeScaleChanged -= SetTimeScale0;
            if (isPausedByScript == true)
            {
                wqGlobalSingletonBehaviour<AppTimer>.I.event_GameTimeScaleChanged += SetTimeScale0;
                // Approximately skips the write when the scale is already zero; for example, a
                // change to 1 is pushed back to 0, but a change to 0 is left alone.
                if (Mathf.Approximately(wqGlobalSingletonBehaviour<AppTimer>.I.gameTimeScale, 0f) == false)
                {
                    wqGlobalSingletonBehaviour<AppTimer>.I.gameTimeScale = 0f;
                }
            }
        }

        #endregion mono 2

        #region string 2

        private void OnResourceButton_AndStopPause(tk2dUIItem btn)
        {
            isPausedByScript = false;
            wqGlobalSingletonBehaviour<AppTimer>.I.event_GameTimeScaleChanged -= SetTimeScale0;
            wqGlobalSingletonBehaviour<AppTimer>.I.gameTimeScale = 1f;
            ObjButton_Clicked(btn);
            HideCurrent();

            if (cachedWorkerEventAssociated == false)
            {
                cachedWorker.unitReturnedHome_event += HandleWorkerReturnedHome;
                cachedWorkerEventAssociated = true;
            }
        }

        #endregion string 2

        #region string 3

        private void OnResourceButton_Click(tk2dUIItem btn)
        {
            ObjButton_Clicked(btn);
            Next();
        }

        private void OnResourceButton_Extend(tk2dUIItem btn)
        {
            ObjButton_Clicked(btn);
            resourcesPicked++;
            btn.gameObject.SetActive(false);

            // Each clicked button is deactivated so it can't count twice, and Finish runs on
            // exactly the second click.
            if (resourcesPicked == 2)
                Finish();
        }

        private void HandleWorkerReturnedHome()
        {
            returnedToHomeCount++;

            // This handler advances on the very first return; returnedToHomeCount is only counted
            // and doesn't gate anything.
            cachedWorkerEventAssociated = false;
            cachedWorker.unitReturnedHome_event -= HandleWorkerReturnedHome;

            Next();
        }

        #endregion string 3

        #region string 4

        private void OnTutorialButton_Clicked(tk2dUIItem btn)
        {
            HideCurrent();
            ObjButton_Clicked(btn);

            if (cachedWorkerEventAssociated == false)
            {
                cachedWorker.unitReturnedHome_event += HandleWorkerReturnedHome;
                cachedWorkerEventAssociated = true;
            }
        }

        #endregion string 4

        #endregion mono
    }
}

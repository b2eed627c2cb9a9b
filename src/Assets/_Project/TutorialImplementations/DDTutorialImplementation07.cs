/*
 * Moves a tutorial on when either of two scene obstacles, an accelerator or a human warrior, fires
 * its tutorial7Action, and also on clicks and the worker's returns home. Start launches one search
 * coroutine for each obstacle type; each polls every frame until it finds a match and hooks its
 * handler. Start then polls for the house and caches its first worker. NextWithBoost uses the
 * movement speed boost and stops all these coroutines before advancing.
 */
using UnityEngine;
using System.Collections;

namespace TimeManagerEngine
{
    public class DDTutorialImplementation07 : TutorialImplementation
    {
        #region variables

        private bool cachedWorkerEventAssociated;
        private House cachedHouse;
        private Worker cachedWorker;
        private int returnedToHomeCount;
        private int resourcesPicked;

        private Obstacle cachedAccelerator;
        /// <summary>
        /// Holds the human-warrior obstacle found by FindHumanWarrior.
        /// </summary>
        private Obstacle cashedRaptor;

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
            StartCoroutine(FindAccelerator());
            StartCoroutine(FindHumanWarrior());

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

        private IEnumerator FindAccelerator()
        {
            cachedAccelerator = null;
            while (cachedAccelerator == null)
            {
                yield return null;
                Obstacle[] obstacles = FindObjectsOfType<Obstacle>();
                for (int i = 0; i < obstacles.Length; i++)
                {
                    // Only the first match in the array is hooked, and break ends the scan so no
                    // second obstacle of that type gets the handler.
                    if (ObjectType.Obst_Accelerator == obstacles[i].ObjectType)
                    {
                        obstacles[i].tutorial7Action += OnAcceleratorRemoved;
                        cachedAccelerator = obstacles[i];
                        break;
                    }
                }
            }
        }

        private IEnumerator FindHumanWarrior()
        {
            cashedRaptor = null;
            while (cashedRaptor == null)
            {
                yield return null;
                Obstacle[] obstacles = FindObjectsOfType<Obstacle>();
                for (int i = 0; i < obstacles.Length; i++)
                {
                    if (ObjectType.Obst_HumanWarrior == obstacles[i].ObjectType)
                    {
                        obstacles[i].tutorial7Action += OnHumanWarriorRemoved;
                        cashedRaptor = obstacles[i];
                        break;
                    }
                }
            }
        }

        private void OnDisable()
        {
            // Assigning null drops every handler on the obstacle's delegate, not only this
            // class's.
            if (cachedAccelerator != null)
                cachedAccelerator.tutorial7Action = null;

            if (cashedRaptor != null)
                cashedRaptor.tutorial7Action = null;
        }

        private void OnAcceleratorRemoved()
        {
            Next();
        }

        private void OnHumanWarriorRemoved()
        {
            Next();
        }

        private void OnResourceButton_Clicked(tk2dUIItem btn)
        {
            ObjButton_Clicked(btn);
            resourcesPicked++;

            // Finish runs on exactly the second click, and the return hook below still runs after
            // it.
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
            // The first return after hooking is ignored; from the second return on, the handler
            // unhooks itself and advances.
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

        private void NextWithBoost()
        {
            wqLocalSingletonBehaviour<BoostsManager>.I.UseBoost(BoostsManager.BoostType.MovementSpeed);
            // StopAllCoroutines also stops Start's house search and any obstacle search still
            // running, so an obstacle not found yet will not be hooked.
            StopAllCoroutines();
            Next();
        }
    }
}

/*
 * Chooses and runs a tutorial for each level. When a level starts with tutorials enabled, it looks
 * up the prefab description for the player's current level and instantiates that prefab as a child
 * at depth tutorialZ. It then waits for the game time scale to return to 1 before calling Launch
 * on the new tutorial. Turning tutorials on reloads the current scene, and turning them off hides
 * the running tutorial and releases the UI blocker. Level 30 has a tutorial only when high
 * complexity is on.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

namespace TimeManagerEngine
{
    public class TutorialsManager : wqLocalSingletonBehaviour<TutorialsManager>
    {
        /// <summary>
        /// Maps a level number to its tutorial prefab, though only targetPrefab is instantiated by
        /// this class.
        /// </summary>
        [Serializable]
        public class ImplementationPrefabDescription
        {
            public int targetLevel;
            public GameObject targetPrefab;
            public GameObject targePrefabWithTopBanner;
        }

        private TutorialImplementation implementation;

        [SerializeField]
        private ImplementationPrefabDescription[] implementationsPrefabsDescriptions;

        public float tutorialZ = 100;

        bool needToLaunchTutorial;
        public bool NeedToLaunchTutorial
        {
            get
            {
                return needToLaunchTutorial;
            }

            set
            {
                needToLaunchTutorial = value;
            }
        }

        bool gameTimeEventAssociated;

        void Awake()
        {
            base.Awake();
            NeedToLaunchTutorial = false;
        }

        void OnEnable()
        {
            wqLocalSingletonBehaviour<GameLogicManager>.I.event_levelStarted += this.LevelStarted_handler;
            Player.I.event_tutorial_enabled_changed += TutorialEnabledChanged_handler;
        }

        private void LevelStarted_handler(int targetLevel)
        {
            // Unsubscribes at once, so only the first level start after enabling sets up a
            // tutorial.
            wqLocalSingletonBehaviour<GameLogicManager>.I.event_levelStarted -= this.LevelStarted_handler;

            if (!Player.I.TutorialEnabled)
            {
                return;
            }

            // FirstOrDefault returns the first description whose targetLevel matches, or null if
            // none matches, so any later duplicate for the same level is ignored.
            var descr = this.implementationsPrefabsDescriptions.FirstOrDefault(x => x.targetLevel.Equals(Player.I.CurrentLevel));
            if (descr != null)
            {
                if (Player.I.CurrentLevel == 30 && !Player.Instance.HigthComplexity)
                {
                    return;
                }

                this.implementation = Instantiate(descr.targetPrefab).GetComponent<TutorialImplementation>();
                implementation.transform.parent = transform;
                implementation.transform.localPosition = new Vector3(0f, 0f, tutorialZ);

                // This flag tells OnDisable that the time-scale handler has to be removed.
                this.gameTimeEventAssociated = true;
                wqGlobalSingletonBehaviour<AppTimer>.I.event_GameTimeScaleChanged += this.GameTimeScaled_handler;
            }
        }

        private void TutorialEnabledChanged_handler()
        {
            if (Player.I.TutorialEnabled)
            {
                Application.LoadLevel(Application.loadedLevelName);
            }
            else
            {
                if(this.implementation != null)
                {
                    this.implementation.gameObject.SetActive(false);
                }

                wqLocalSingletonBehaviour<GameGUIManager>.I.UIBlockerSetActive(false);
            }
        }

        void OnDisable()
        {
            Player.I.event_tutorial_enabled_changed -= TutorialEnabledChanged_handler;
            if (this.gameTimeEventAssociated)
            {
                this.gameTimeEventAssociated = false;
                wqGlobalSingletonBehaviour<AppTimer>.I.event_GameTimeScaleChanged -= this.GameTimeScaled_handler;
            }
        }

        private void GameTimeScaled_handler(float val)
        {
            // Launch waits until the scale is exactly 1, and the handler removes itself, so Launch
            // runs at most once per level.
            if (val.Equals(1.0f))
            {
                wqGlobalSingletonBehaviour<AppTimer>.I.event_GameTimeScaleChanged -= this.GameTimeScaled_handler;
                this.LaunchImplementation();
            }
        }

        private void LaunchImplementation()
        {
            if (!Player.I.TutorialEnabled)
            {
                return;
            }

            this.implementation.Launch();
        }

        public bool HasImplementationForLevel(int level)
        {
            // Applies the same level 30 rule as LevelStarted_handler, so callers get the same
            // answer that setup would give.
            if (level == 30 && !Player.Instance.HigthComplexity )
            {
                return false;
            }

            var descr = this.implementationsPrefabsDescriptions.FirstOrDefault(x => x.targetLevel.Equals(level));
            return descr != null;
        }
    }
}

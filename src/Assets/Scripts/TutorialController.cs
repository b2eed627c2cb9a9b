/*
 * Runs the data-driven tutorial for the current level. On enable it picks the TutorConfig whose
 * levelNumber matches the player's level and subscribes to game events, and the start message then
 * triggers the first Next. Each Next reads the element at index, registers its target ids in
 * currentobjects, places arrows over them or over produced goods, opens any configured window,
 * then increments index. While a step is shown, index is therefore one past it. Game events (work
 * finished, teleporting finished, clicks on the right object, window closes, pets caught, boosters
 * used) either remove ids until the list empties or call Next directly. Branches keyed on
 * levelNumber and index grant resources, show booster arrows, and hold or skip steps.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using TMPro;
using System.Collections;


namespace TimeManagerEngine
{
    [System.Serializable]
    public class TutorialController : MonoBehaviour
    {
        /// <summary>
        /// Singleton reference. A second instance destroys itself in Awake, and OnDisable clears
        /// the reference.
        /// </summary>
        public static TutorialController Instance;
        [SerializeField]
        private GameObject arrowPrefab;
        [SerializeField]
        private GameObject arrowOnBooster;
        [SerializeField]
        private GameObject arrow17lvl;
        [SerializeField]
        private GameObject arrow33lvl;
        [SerializeField]
        private GameObject arrow39lvl;
        [SerializeField]
        private GameObject arrow49lvl;
        [SerializeField]
        private GameObject booster;
        [SerializeField]
        private GameObject tutorialButton;
        [SerializeField]
        private List<TutorConfig> allConfigs;

        private TutorConfig config;

        /// <summary>
        /// Each assignment is also written to the log through Debug.LogError.
        /// </summary>
        public TutorConfig Config 
        {
            get { return config; }
            set
            {
                Debug.LogError("config " + value);
                config = value;
            }
        }

        /// <summary>
        /// Position of the next element Next will read. It starts at 0 in OnEnable.
        /// </summary>
        public int index = 0;
        public List<GameObject> currentArrows;
        /// <summary>
        /// Ids the current step waits on. When RemoveObjectFromList empties this list, the tutorial
        /// advances unless isEmptyTask is set.
        /// </summary>
        public List<int> currentobjects;
        public GameObject currentWindow;
        public bool targetObjectIsTrigger;

        private ResourcesAmount resForCarUpgrade;
        private ResourcesAmount resForWarriorsHouse;
        private ResourcesAmount resForMarket;

        /// <summary>
        /// Marks steps that end through something other than clearing currentobjects, such as a gem
        /// count or a pet catch. While set, RemoveObjectFromList does not advance.
        /// </summary>
        private bool isEmptyTask = false;
        private bool isStarted = false;
        /// <summary>
        /// Maps each boost type to the level whose tutorial teaches it. OnBoosterClick ignores a
        /// boost used on any other level.
        /// </summary>
        Dictionary<BoostsManager.BoostType, int> boosters;

        private void Awake()
        {
            if (Instance == null)
                Instance = this;
            else
            {
                Destroy(gameObject);
                return;
            }

            currentArrows = new List<GameObject>();
            currentobjects = new List<int>();

            // These amounts are granted at fixed steps in Next: levels 4, 10 and 24 respectively.
            resForCarUpgrade = new ResourcesAmount(0, 3, 2, 0);
            resForWarriorsHouse = new ResourcesAmount(0, 1, 3, 1);
            resForMarket = new ResourcesAmount(0, 0, 2, 0);
            boosters = new Dictionary<BoostsManager.BoostType, int>()
            {
                {BoostsManager.BoostType.MovementSpeed, 10 },
                {BoostsManager.BoostType.WorkSpeed, 17 },
                {BoostsManager.BoostType.FreezeTime, 33 },
                {BoostsManager.BoostType.FreeResources, 39 },
                {BoostsManager.BoostType.FreeUpgrade, 49 }
            };
        }

        /// <summary>
        /// Resets progress and takes the first config matching the current level. Config is
        /// assigned only on a match, and the tutorial button is hidden when Config is null. If the
        /// player has tutorials turned off, the object deactivates itself, which runs OnDisable.
        /// </summary>
        private void OnEnable()
        {
            Debug.LogError("enable");
            Subscribe();
            index = 0;
            isOn = false;

            foreach (TutorConfig conf in allConfigs)
            {
                if (conf.levelNumber == Player.Instance.CurrentLevel)
                {
                    Config = conf;
                    tutorialButton.SetActive(true);
                    isOn = true;
                    break;
                }
            }

            if(Config == null)
            {
                tutorialButton.SetActive(false);
            }

            if (!Player.I.TutorialEnabled)
            {
                gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Also removes the tutorial-enabled handler, which UnSubscribe leaves in place so
        /// SwitchTutorial still receives toggles after the last step.
        /// </summary>
        private void OnDisable()
        {
            Instance = null;
            UnSubscribe();
            Player.Instance.event_tutorial_enabled_changed -= SwitchTutorial;
        }

        private void Subscribe()
        {
            Debug.LogError("Subscribe");
            StartMessage.ClickToStartGame += StartTutorial;
            GameLogicManager.OnClickRightObject += OnTargetObjectClicked;
            ActionsQueueManager.OnWorkerFinishedWork += RemoveObjectFromList;
            TutorWindow.OnWindowClose += OnTutorialWindowClose;
            MachinePortal.OnTeleportingFinished += RemoveObjectFromList;
            BaseMoveableObject.OnPetCatched += PetCatched;
            Player.Instance.event_tutorial_enabled_changed += SwitchTutorial;
        }

        /// <summary>
        /// Also removes the booster handlers, which Next adds only on certain levels. Removing a
        /// handler that was never added has no effect.
        /// </summary>
        private void UnSubscribe()
        {
            Debug.LogError("UnSubscribe");
            StartMessage.ClickToStartGame -= StartTutorial;
            GameLogicManager.OnClickRightObject -= OnTargetObjectClicked;
            ActionsQueueManager.OnWorkerFinishedWork -= RemoveObjectFromList;
            TutorWindow.OnWindowClose -= OnTutorialWindowClose;
            MachinePortal.OnTeleportingFinished -= RemoveObjectFromList;
            BoostsManager.OnBoosterActivate -= OnBoosterClick;
            UIBoostItem.BoostCooldownCompleteHandler -= BoostCooldownComplete;
            BaseMoveableObject.OnPetCatched -= PetCatched;
        }

        /// <summary>
        /// The isStarted guard makes repeated start clicks do nothing. The timer stays paused
        /// during the tutorial.
        /// </summary>
        private void StartTutorial()
        {
            if (isStarted)
                return;

            isStarted = true;
            TimerPanel.I.PauseTimer = true;
            Next();
        }

        private void SpawnArrow(TutorSavedObject obj)
        {
            // The arrow is placed 150 units up and 150 units along negative z from the saved
            // position.
            GameObject arrow = Instantiate(arrowPrefab, obj.Pos + new Vector3(0, 150, -150), Quaternion.identity);
            currentArrows.Add(arrow);
        }

        private void SpawnArrow(Vector3 pos)
        {
            GameObject arrow = Instantiate(arrowPrefab, pos + new Vector3(0, 150, -150), Quaternion.identity);
            currentArrows.Add(arrow);
        }

        private void OnTutorialWindowClose(bool isNeedCallNext)
        {
            if (isNeedCallNext)
                Next();
        }

        /// <summary>
        /// Clears the trigger flag and closes any open window before reading the next element.
        /// </summary>
        public void Next()
        {
            targetObjectIsTrigger = false;
            if (currentWindow)
                Destroy(currentWindow);

            // With no config for this level, the tutorial turns itself off.
            if(Instance.Config == null)
            {
                isOn = false;
                gameObject.SetActive(false);
                return;
            }
            // Past the last element, the tutorial ends and unsubscribes, but the object stays
            // active.
            if ((Instance.Config.tutorElemens.Count <= index))
            {
                isOn = false;
                UnSubscribe();
                return;
            }
            // On level 1 without high complexity, element 8 is skipped, so index 8 shows element
            // 9.
            if (Instance.Config.levelNumber == 1 && !Player.I.HigthComplexity && index == 8)
                index++;
            if (Instance.Config.levelNumber == 3 && index == 0)
                isEmptyTask = true;

            if (Instance.Config.levelNumber == 4 && index == 0)
                Player.Instance.AddResources(resForCarUpgrade);

            if (Instance.Config.levelNumber == 10 && index == 3)
                Player.Instance.AddResources(resForWarriorsHouse);

            if(Instance.Config.levelNumber == 10 && index == 0)
                booster.SetActive(false);

            // The last element of level 10 reveals the booster with its arrow and starts listening
            // for booster activation.
            if (Instance.Config.levelNumber == 10 && (index == Instance.Config.tutorElemens.Count - 1))
            {
                arrowOnBooster.SetActive(true);
                booster.SetActive(true);
                BoostsManager.OnBoosterActivate += OnBoosterClick;
            }

            // On these booster levels, cooldown and activation handlers are added once, at the
            // first element.
            if (Instance.Config.levelNumber == 17 || Instance.Config.levelNumber == 33 ||Instance.Config.levelNumber == 39 || Instance.Config.levelNumber == 49)
            {
                if(index == 0)
                {
                    UIBoostItem.BoostCooldownCompleteHandler += BoostCooldownComplete;
                    BoostsManager.OnBoosterActivate += OnBoosterClick;
                }
            }

            if (Instance.Config.levelNumber == 24 && index == 5)
                Player.Instance.AddResources(resForMarket);

            if ((Instance.Config.levelNumber == 26 || Instance.Config.levelNumber == 37 || Instance.Config.levelNumber == 50))
            {
                if (index == 0)
                    isEmptyTask = true;
            }

            // If the first target is a trigger, all ids are registered without arrows or a window.
            // The step then ends through RemoveObjectFromList.
            if (Instance.Config.tutorElemens[index].tutorObjects.Count > 0 && Instance.Config.tutorElemens[index].tutorObjects[0].isTrigger)
            {
                targetObjectIsTrigger = true;
                foreach (var item in Instance.Config.tutorElemens[index].tutorObjects)
                {
                    currentobjects.Add(item.id);
                }
            }
            else
            {
                targetObjectIsTrigger = false;
                foreach (var item in Instance.Config.tutorElemens[index].tutorObjects)
                {
                    if (item.isBuildingsResources)
                    {
                        // The cast assumes the id belongs to a ProductionBuilding. Production is
                        // forced, and the arrow is added once the product appears.
                        ProductionBuilding building = (ProductionBuilding)FindObject(item.id);
                        building.ForceProduce();
                        StartCoroutine(WaitForResources(building));
                    }
                    else
                    {
                        currentobjects.Add(item.id);
                        SpawnArrow(item);
                    }
                }

                {
                    TutorialWindowConfig windowConfig = Instance.Config.tutorElemens[index].windowsConfig;
                    if (windowConfig != null && windowConfig.windowType != WindowType.None)
                    {
                        ShowWindow(windowConfig);
                    }
                }
            }
            // After this, index names the next element. For example, level 17 with index 1 means
            // element 0 is on screen.
            index++;
        }

        /// <summary>
        /// When the booster taught on this level finishes its cooldown while the matching element
        /// is shown, its arrow appears and the tutorial advances to the "use it" step.
        /// </summary>
        private void BoostCooldownComplete(BoostsManager.BoostType boostType)
        {
            if (Instance.Config.levelNumber == 17 && index == 1 && boostType == BoostsManager.BoostType.WorkSpeed)
            {
                arrow17lvl.SetActive(true);
                Next();
            }

            if (Instance.Config.levelNumber == 33 && index == 2 && boostType == BoostsManager.BoostType.FreezeTime)
            {
                arrow33lvl.SetActive(true);
                Next();
            }

            if (Instance.Config.levelNumber == 39 && index == 1 && boostType == BoostsManager.BoostType.FreeResources)
            {
                arrow39lvl.SetActive(true);
                Next();
            }

            if (Instance.Config.levelNumber == 49 && index == 1 && boostType == BoostsManager.BoostType.FreeUpgrade)
            {
                arrow49lvl.SetActive(true);
                Next();
            }
        }

        /// <summary>
        /// Polls at each end of frame until the building has a product, then waits on that
        /// product's id and points an arrow at it.
        /// </summary>
        private IEnumerator WaitForResources(ProductionBuilding building)
        {
            while (building.product == null)
            {
                yield return new WaitForEndOfFrame();
            }

            currentobjects.Add(building.product.ObjectID);
            SpawnArrow(building.product.transform.position);
            yield return null;
        }

        private void ShowWindow(TutorialWindowConfig windowConfig)
        {
            // The window comes from the config's prefab, created at this controller's position.
            currentWindow = Instantiate(Instance.Config.windowPrefab, transform.position, Quaternion.identity);
            currentWindow.GetComponent<TutorWindow>().Show(windowConfig);
        }

        /// <summary>
        /// During the booster-cooldown steps (levels 17, 39 and 49 at index 1, level 33 at index
        /// 2), finished work does not count. Otherwise the matching id is removed together with the
        /// arrow at the same position, and the tutorial advances once no ids remain.
        /// </summary>
        public void RemoveObjectFromList(int id)
        {
            if (Instance.Config.levelNumber == 17 && index == 1)
                return;
            if (Instance.Config.levelNumber == 33 && index == 2)
                return;
            if (Instance.Config.levelNumber == 39 && index == 1)
                return;
            if (Instance.Config.levelNumber == 49 && index == 1)
                return;

            for (int i = 0; i < currentobjects.Count; i++)
            {
                if (currentobjects[i] == id)
                {
                    currentobjects.RemoveAt(i);
                    if (currentArrows.Count > 0)
                    {
                        Destroy(currentArrows[i]);
                        currentArrows.RemoveAt(i);
                    }
                }
            }

            if (currentobjects.Count == 0 && !isEmptyTask)
            {
                Next();
            }
        }

        /// <summary>
        /// Reads the element on screen (index - 1). For isJustClick steps, any click on the right
        /// object clears all targets and arrows and advances.
        /// </summary>
        private void OnTargetObjectClicked()
        {
            if (Instance.Config.tutorElemens[index - 1].isJustClick)
            {
                currentobjects.Clear();
                foreach (GameObject item in currentArrows)
                {
                    Destroy(item);
                }
                currentArrows.Clear();
                Next();
            }

        }

        /// <summary>
        /// Linear search over all registered objects. Returns null when no object has the id.
        /// </summary>
        private BaseObject FindObject(int id)
        {
            foreach (var item in ObjectsManager.I.objectsList)
            {
                if (id == item.ObjectID)
                    return item;
            }
            return null;
        }

        /// <summary>
        /// On level 3, the empty first step ends once the player has at least 4 gems. Clearing
        /// isEmptyTask afterwards makes this fire once.
        /// </summary>
        private void FixedUpdate()
        {
            if (isOn)
            {
                if(Instance.Config.levelNumber == 3 && Player.Instance.ResourcesHave.gem >= 4 && isEmptyTask)
                {
                    Next();
                    isEmptyTask = false;
                }
            }
        }

        private void OnBoosterClick(BoostsManager.BoostType boostType)
        {
            // Uses of a boost outside the level mapped to it are ignored.
            if (Instance.Config.levelNumber != boosters[boostType])
                return;

            switch (boostType)
            {
                case BoostsManager.BoostType.None:
                    break;
                case BoostsManager.BoostType.FreezeTime:
                    // FreezeTime advances only at index 3, after its cooldown step at index 2 has
                    // passed.
                    if (index == 3)
                    {
                        arrow33lvl.SetActive(false);
                        Next();
                    }
                    break;
                case BoostsManager.BoostType.MovementSpeed:
                    arrowOnBooster.SetActive(false);
                    Next();
                    break;
                case BoostsManager.BoostType.WorkSpeed:
                    arrow17lvl.SetActive(false);
                    Next();
                    break;
                case BoostsManager.BoostType.FreeResources:
                    arrow39lvl.SetActive(false);
                    Next();
                    break;
                case BoostsManager.BoostType.FreeUpgrade:
                    arrow49lvl.SetActive(false);
                    Next();
                    break;
            }
        }

        /// <summary>
        /// Replaces the first target of the next element with the caught pet's id, position and
        /// type, so that element points at it. Unsubscribes so only the first catch counts.
        /// </summary>
        private void PetCatched(BaseMapObject obj)
        {
            TutorSavedObject pet = new TutorSavedObject();
            pet.id = obj.ObjectID;
            pet.Pos = obj.transform.position;
            pet.objectType = obj.ObjectType;
            Instance.Config.tutorElemens[index].tutorObjects[0] = pet;
            BaseMoveableObject.OnPetCatched -= PetCatched;
            isEmptyTask = false;
            Next();
        }

        /// <summary>
        /// Turning tutorials off empties the last element and sets index to the element count, so
        /// Next ends the tutorial and unsubscribes. The try/catch logs when the config has no
        /// elements. Turning them on reloads the scene so the tutorial starts over.
        /// </summary>
        public void SwitchTutorial()
        {
            if (!Player.Instance.TutorialEnabled)
            {
                try
                {
                    Instance.Config.tutorElemens[Instance.Config.tutorElemens.Count - 1].tutorObjects.Clear();
                    Instance.Config.tutorElemens[Instance.Config.tutorElemens.Count - 1].windowsConfig = null;
                }
                catch
                {
                    Debug.LogError("Check tutorial");
                }
                index = Instance.Config.tutorElemens.Count - 1;
                currentobjects.Clear();
                foreach (GameObject item in currentArrows)
                {
                    Destroy(item);
                }
                currentArrows.Clear();
                index = Instance.Config.tutorElemens.Count;
                Next();
            }
            else
                Application.LoadLevel(Application.loadedLevelName);
        }

        /// <summary>
        /// Set in OnEnable when a config matches and cleared when the tutorial ends. FixedUpdate
        /// checks the gem condition only while it is set.
        /// </summary>
        public bool isOn = true;
    }
}

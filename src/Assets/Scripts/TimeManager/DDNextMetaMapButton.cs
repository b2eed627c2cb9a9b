/*
 * Runs a button that switches between the meta map and the secondary meta map. Start hooks the
 * meta map manager's update event and then calls the handler once, so the button is set up before
 * any update fires. Each click sets Player's NextScene and then loads the Loader scene.
 */
using UnityEngine;

using Random = UnityEngine.Random;

namespace TimeManagerEngine
{
    public class DDNextMetaMapButton : MonoBehaviour
    {
        public tk2dSpriteButton tk2dSpriteButton;
        public tk2dUIItem tk2dUIItem;
        public GameObject disabledGameObject;

        [SerializeField] private bool isDebugVersion;
        [SerializeField] public CurrentScene _currentScene;

        public void Start()
        {
            wqLocalSingletonBehaviour<MetaMapManager>.Instance.OnMapButtonUpdate += HandleOnMapButtonUpdate;
            HandleOnMapButtonUpdate();
        }

        public void HandleOnMapButtonUpdate()
        {
            // Standard edition builds hide the whole button unless the debug flag is set, and the
            // early return leaves the overlay as it was.
            if (BuildType.instance.type == BuildTypes.StandartEdition && !isDebugVersion)
            {
                gameObject.SetActive(false);
                return;
            }

            // The disabled overlay stays on until MaxAvailableLevel is strictly above
            // level_world4, so a player at exactly that level still sees it locked.
            if (Player.Instance.MaxAvailableLevel > Player.level_world4)
            {
                disabledGameObject.SetActive(false);
            }
            else
            {
                disabledGameObject.SetActive(true);
            }
        }

        public void HandleOnButtonClick()
        {
            if(_currentScene == CurrentScene.MetaMap)
            {
                if(Player.Instance.MaxAvailableLevel > Player.level_world4)
                {
                    // Slot 7 of comicsShowed is set and saved before loading, so later clicks go
                    // straight to the secondary map; CurrentLevel is set to 51 with it.
                    if(Player.I.comicsShowed[7]  == 0)
                    {
                        Player.I.NextScene = "Comics06";
                        Player.I.comicsShowed[7] = 1;
                        Player.I.CurrentLevel = 51;
                        Player.I.Save();
                    }
                    else
                    {
                        Player.I.NextScene = "SecondaryMetaMap";
                    }
                    Application.LoadLevel("Loader");
                }
                else
                {
                    wqLocalSingletonBehaviour<MetaMapManager>.Instance.windowManager.ShowWnd("LockMessagePanel", true, false, true);
                }
            }
            else
            {
                Player.I.NextScene = "MetaMap";
                Application.LoadLevel("Loader");
            }
 
        }
    }
}

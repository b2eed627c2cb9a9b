/*
 * Builds the level scene in a fixed order. It creates the root objects, then one object per
 * manager, then the effect and map-object prefabs, and then the GUI, the action panels, the info
 * panels and the car. Gui creates the HUD children and the shared window manager before handing
 * both to GameFlow, and it calls List only once every window has been added. ActionPanels and
 * InfoPanels make four panels each, where panel n shows n resource slots.
 */
using System.Linq;
using DayD.Mission;
using TimeManagerEngine;
using UnityEngine;
using UnityEngine.UI;
using static Example.SceneBuilder;
using static Example.Windows;

namespace Example
{
    // The level (Game_temp): its managers, the object prefabs (GamePrefabs), the HUD, the start panel and the
    // mission message, the action and info panels, and the car. LevelDataManager loads Player.I.CurrentLevel into it.
    public static class GameScene
    {
        public static void Build()
        {
            Obj("AppTimer").AddComponent<AppTimer>();
            var camera = Obj("Main Camera");
            camera.tag = "MainCamera";
            camera.AddComponent<Camera>();
            camera.AddComponent<tk2dCamera>();
            // The marker is placed at y 440.
            Obj("UpperLimitMarker").transform.position = new Vector3(0f, 440f, 0f);

            // Each Single call makes a root object named after the component type, such as
            // "LevelDataManager", that carries that component.
            Single<LevelDataManager>();
            Single<ObjectsDataManager>();
            Single<GameLogicManager>();
            Single<TaskManager>();
            Single<PathGraph>();
            Single<HexGrid>();
            Single<BoostsManager>();
            Single<EnemyManager>();
            Single<ScheduleHelper>();
            Single<PathesUtility>();
            Single<ObjectsHighlighter>();
            Single<EnvironmentManager>().baseEnvObjectPrefab = Prefab("EnvObject", go => go.AddComponent<BaseEnvObject>());
            Single<PathesHighlighter>().prefab_PathPoint = Prefab("PathPoint", go => GamePrefabs.Art(go, "path_point_green"));
            var queue = Single<ActionsQueueManager>();
            queue.prefab_checkmark = Prefab("Checkmark", go => GamePrefabs.Art(go, "checkmark"));
            queue.prefab_circle = Prefab("Circle", go => GamePrefabs.Art(go, "circle"));
            // These two calls hand the fresh managers to GamePrefabs, which sets their prefabs.
            GamePrefabs.Effects(Single<EffectManager>());
            GamePrefabs.Objects(Single<ObjectsManager>());

            Gui();
            ActionPanels();
            InfoPanels();
            Car();
        }

        // The HUD (whose panels GameGUIManager slides in), the start panel and the mission message.
        static void Gui()
        {
            var gui = Obj("GameGUI").AddComponent<GameGUIManager>();
            // This one window manager is shared by the start panel, the mission message and
            // everything GameFlow adds.
            var windows = gui.windowManager = Manager();
            Scenes.Set(gui, "shadowScene", Sprite(gui.gameObject, "ShadowScene", "shadow", Color.black));
            var hud = Obj("HUD", gui.gameObject);
            foreach (var panel in new[] { "Bottom", "Resources", "LeftButtons", "Timer", "Boosts" })
                Scenes.Set(gui, char.ToLower(panel[0]) + panel.Substring(1) + "PanelAnim", Obj(panel, hud).AddComponent<Animation>());
            // Find succeeds here only because the loop above has just created the child with this
            // name.
            var resources = hud.transform.Find("Resources").gameObject.AddComponent<ResourcesHavePanel>();
            resources.valueFood = Label(resources.gameObject, "Food");
            resources.valueWood = Label(resources.gameObject, "Wood");
            resources.valueStone = Label(resources.gameObject, "Stone");
            resources.valueGem = Label(resources.gameObject, "Gem");
            var timer = hud.transform.Find("Timer").gameObject.AddComponent<TimerPanel>();
            timer.stars = Enumerable.Range(1, 3).Select(i => Sprite(timer.gameObject, "Star" + i, "star").gameObject).ToArray();
            // Each star gets its own Animation, at the same index as the star.
            timer.starsAnims = timer.stars.Select(star => star.AddComponent<Animation>()).ToArray();
            BoostsAndEnemies.Boosts(hud.transform.Find("Boosts").gameObject);

            var start = Window<StartPanel>(windows, "StartPanel");
            start.textTitleUI = Add<Text>(start.gameObject, "Title");
            // There are four goal objects, Goal1 to Goal4, each with its text as a child.
            start.tasksTexts = Enumerable.Range(1, 4).Select(i => Add<Text>(Obj("Goal" + i, start.gameObject, false), "Text")).ToArray();
            Button(start, "OK", "OnButtonOk_Click");
            var message = Window<StartMessage>(windows, "StartMessage");
            Sprite(message.gameObject, "Message", "mission_message");
            Button(message, "OK", "OnButtonOk_Click");
            Scenes.Set(Obj("Mission").AddComponent<DDMissionImplamentation>(), "missionMessage", message);
            // GameFlow looks up the "Bottom" and "LeftButtons" children made above, so it has to
            // come after the loop.
            GameFlow.Build(gui, windows, hud);
            // List runs last, after the start panel, the message and GameFlow's windows are all in
            // the manager.
            List(windows);
            Placeholders(gui.gameObject);
        }

        // The panels shown over a clicked object: no way, not enough resources (by how many are missing), the work timer.
        static void ActionPanels()
        {
            var manager = Obj("ActionPanels").AddComponent<ActionPanelsManager>();
            manager.panelsContainer = Obj("Panels", manager.gameObject);
            manager.noWayPanel = Panel(manager.panelsContainer, "NoWay", "panel_no_way");
            manager.noWellPanel = Panel(manager.panelsContainer, "NoWell", "panel_no_well");
            manager.noRaptorStationPanel = Panel(manager.panelsContainer, "NoRaptorStation", "panel_no_raptor_station");
            // The n-th panel gets n slots, so NoResources3 has three icons with three value
            // labels. Slots fills textValue through its out parameter.
            manager.noResourcesPanels = Enumerable.Range(1, 4).Select(n =>
            {
                var panel = Panel(manager.panelsContainer, "NoResources" + n, "panel_no_resources").AddComponent<NoResourcesPanel>();
                panel.icon = Slots(panel.gameObject, n, out panel.textValue);
                return panel;
            }).ToArray();
            // The work panel is a prefab rather than a child of panelsContainer, and its timer
            // text is a child of it.
            manager.workPanel = Prefab("WorkPanel", go => Scenes.Set(go.AddComponent<WorkPanel>(), "timerLabel", Add<Text>(go, "Timer")));
        }

        // The hint over a hovered object, by how many resources it needs: title, what it needs, what it gives.
        static void InfoPanels()
        {
            var manager = Obj("InfoPanels").AddComponent<InfoPanelManager>();
            manager.panelsContainer = Obj("Panels", manager.gameObject).transform;
            manager.panels = Enumerable.Range(1, 4).Select(n =>
            {
                var panel = Panel(manager.panelsContainer.gameObject, "Info" + n, "panel_info").AddComponent<InfoPanel>();
                panel.textTitle = Label(panel.gameObject, "Title");
                panel.textNeed = Label(panel.gameObject, "NeedLabel");
                panel.textGive = Label(panel.gameObject, "GiveLabel");
                panel.needGroup = Obj("Need", panel.gameObject);
                panel.needIcons = Slots(panel.needGroup, n, out panel.needValues);
                panel.giveGroup = Obj("Give", panel.gameObject);
                // With a count of 1, Slots returns one-element arrays, so [0] takes the single
                // give icon and its label.
                panel.giveIcons = Slots(panel.giveGroup, 1, out var give)[0];
                panel.giveValues = give[0];
                panel.enoughColor = Color.white;
                panel.notEnoughColor = Color.red;
                return panel;
            }).ToArray();
        }

        // The car drives from the level's car start point to its enter point (CarController), bringing the wizard.
        static void Car()
        {
            var controller = Obj("Car").AddComponent<CarController>();
            var car = Add<MovableCar>(controller.gameObject, "MovableCar");
            // The car starts at world position (−1100, −380).
            car.transform.position = new Vector3(-1100f, -380f, 0f);
            car.animator = car.gameObject.AddComponent<Animator>();
            Scenes.Set(car, "carTransform", Sprite(car.gameObject, "Body", "car").transform);
            // The car's icon list holds a single entry.
            Scenes.Set(car, "icons", new[] { Sprite(car.gameObject, "Icon", "car_icon").gameObject }.ToList());
            Scenes.Set(controller, "car", car);
            Placeholders(controller.gameObject);
        }

        /// <summary>
        /// Creates a root object named after the component type and adds that component to it.
        /// Calling this twice for the same type makes two objects.
        /// </summary>
        static T Single<T>() where T : Component
        {
            return Obj(typeof(T).Name).AddComponent<T>();
        }

        /// <summary>
        /// Makes a sprite child and deactivates it before returning its GameObject, so every panel
        /// built here starts hidden.
        /// </summary>
        static GameObject Panel(GameObject parent, string name, string sprite)
        {
            var panel = Sprite(parent, name, sprite).gameObject;
            panel.SetActive(false);
            return panel;
        }

        // Resource icons with their amounts, side by side.
        static GameIconView[] Slots(GameObject parent, int count, out tk2dTextMesh[] values)
        {
            // The values array and the icons array have the same length, so icon i and label i
            // belong together. A count of 0 leaves both arrays empty.
            values = new tk2dTextMesh[count];
            var icons = new GameIconView[count];
            for (int i = 0; i < count; i++)
            {
                // Slot names are 1-based, from "Icon1" to "Icon" + count. Each value label is a
                // child of its icon.
                icons[i] = GamePrefabs.Icon(parent, "Icon" + (i + 1));
                values[i] = Label(icons[i].gameObject, "Value");
            }
            return icons;
        }
    }
}

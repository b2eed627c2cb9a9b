using System;
using System.Collections.Generic;
using System.Linq;
using DDay;
using priritor_Kit;
using TimeManagerEngine;
using UnityEngine;
using UnityEngine.UI;
using static Example.SceneBuilder;
using static Example.Windows;

namespace Example
{
    // The level's tutorials (Game_temp): the tutorial controller with the steps of levels 1 and 10 (arrows over the
    // marked objects, TutorWindow bubbles), the tutorials manager with the step prefabs of levels 5
    // (DD2TutorialImplementation05) and 8 (DDTutorialImplementation08), whose last steps hold the button tutorials
    // pointing at the pause button, the window manager's relay that hides the bubbles while a window is open, and the
    // camera the steps click through.
    public static class Tutorials
    {
        public static void Build(wqWindowManager windows, GameObject hud)
        {
            // the main camera as tk2d sets it up: orthographic over the level, in front of it; the studio's zoom on it
            var camera = Camera.main;
            // Camera.main is null when no camera carries the MainCamera tag, and this line then
            // throws.
            camera.orthographic = true;
            // Half the view height in world units: the level view is 1080 units tall, the same
            // height as the window manager's shadow collider.
            camera.orthographicSize = 540f;
            // At z -1000 the camera stands well in front of the marked objects and hands, which
            // all sit at z 0.
            camera.transform.position = new Vector3(0f, 0f, -1000f);
            camera.gameObject.AddComponent<PinchToZoomCamera2DTK>();
            Obj("TutorialEventManager").AddComponent<DDTutorialEventManager>();
            windows.gameObject.AddComponent<HideTutorial>();

            // the button the button tutorials point at: its arrow (first child), the older ArrowTutorial image, the
            // tutorialMode animation its DDAnimator plays
            var pause = hud.transform.Find("LeftButtons/Pause").gameObject;
            // Made before ArrowTutorial, so the arrow comes ahead of that image among the pause
            // button's children.
            Arrow(pause);
            Add<Image>(pause, "ArrowTutorial").enabled = false;
            var animation = pause.AddComponent<Animation>();
            var clip = GamePrefabs.Clip("tutorialMode", 1f);
            // Looping keeps the tutorial animation playing until something stops it.
            clip.wrapMode = WrapMode.Loop;
            animation.AddClip(clip, "tutorialMode");
            pause.AddComponent<DDAnimator>().buttonAnimation = animation;

            Controller(hud);
            // the step prefabs of levels 2, 5-9, 11, 12, 14, 16, 21, 30, 34 and 38 (the DDTutorialImplementation of each,
            // DD2TutorialImplementation05 for 5, TutorialImplementation09 for 9), over the wood and the food by the house
            // where the new levels put them
            var wood = ("Wood", -400f, -60f);
            var food = ("Food", -240f, -220f);
            // Levels 5 and 8 both hand over wood at (-400, -200) and food at (-80, -200). Level
            // 5's last step gets a DD2ButtonTutorial with findObjName "Pause"; level 8's gets a
            // DDBttonTutorial with nothing set.
            Scenes.Set(Obj("TutorialsManager").AddComponent<TutorialsManager>(), "implementationsPrefabsDescriptions", new[]
            {
                Implementation<DDTutorialImplementation02>(2, Level02),
                Implementation<DD2TutorialImplementation05>(5, Gathering(("Wood", -400f, -200f), ("Food", -80f, -200f), step => step.AddComponent<DD2ButtonTutorial>().findObjName = "Pause")),
                Implementation<DDTutorialImplementation06>(6, Level06),
                Implementation<DDTutorialImplementation07>(7, Gathering(wood, food, then: Level07)),
                Implementation<DDTutorialImplementation08>(8, Gathering(("Wood", -400f, -200f), ("Food", -80f, -200f), step => step.AddComponent<DDBttonTutorial>())),
                Implementation<TutorialImplementation09>(9, Level09),
                Implementation<DDTutorialImplementation11>(11, Gathering(wood, food)),
                Implementation<DDTutorialImplementation12>(12, Gathering(("Food", -400f, -60f), ("Wood", -240f, -220f))),
                Implementation<DDTutorialImplementation14>(14, Gathering(("Wood", -600f, -100f), ("Food", -800f, -300f))),
                Implementation<DDTutorialImplementation16>(16, Gathering(("Wood", -600f, -100f), ("Gem", -800f, -300f))),
                Implementation<DDTutorialImplementation21>(21, Gathering(wood, food)),
                Implementation<DDTutorialImplementation30>(30, Gathering(wood, food)),
                Implementation<DDTutorialImplementation34>(34, Gathering(wood, food)),
                Implementation<DDTutorialImplementation38>(38, Gathering(wood, food)),
            });
        }

        // The arrows over the boosts (levels 10, 17, 33, 39, 49), the booster level 10 hides until its last step, the
        // in-level tutorial button (shown on the levels with a config), and the configs.
        static void Controller(GameObject hud)
        {
            var controller = Obj("TutorialController").AddComponent<TutorialController>();
            Scenes.Set(controller, "arrowPrefab", Prefab("Arrow", go => GamePrefabs.Art(go, "tutorial_arrow")));
            // Each pair names a controller field and a boost under the hud's Boosts. Find returns
            // null for a missing boost, and .gameObject then throws, so the hud must already hold
            // all five.
            foreach (var (field, boost) in new[] { ("arrowOnBooster", "MovementSpeed"), ("arrow17lvl", "WorkSpeed"), ("arrow33lvl", "FreezeTime"), ("arrow39lvl", "FreeResources"), ("arrow49lvl", "FreeUpgrade") })
                Scenes.Set(controller, field, Arrow(hud.transform.Find("Boosts/" + boost).gameObject));
            // The same MovementSpeed object whose arrow goes into arrowOnBooster.
            Scenes.Set(controller, "booster", hud.transform.Find("Boosts/MovementSpeed").gameObject);
            // LeftButtons/Tutorial must exist in the hud by now, just as LeftButtons/Pause must in
            // Build.
            Scenes.Set(controller, "tutorialButton", hud.transform.Find("LeftButtons/Tutorial").gameObject);
            // A single bubbles prefab serves every config.
            var bubbles = Bubbles();
            // Boost builds its message keys from the level number, so Boost(17) reads tut_l17_wait
            // and tut_l17_boost. Level 24's wood step reuses level 10's key tut_l10_wood.
            Scenes.Set(controller, "allConfigs", new List<TutorConfig>
            {
                // level 1: the stone, the mill (click its place, then wait for it), the food (any object may be
                // clicked meanwhile), the bridge; step 8 shows in expert mode only
                Config(1, bubbles,
                    Step(WindowType.Brian, WindowPosition.MC, "tut_l1_hello"),
                    Step(WindowType.Info, WindowPosition.BC, "tut_l1_stone", false, At(6, ObjectType.Obst_Stone01, -240, -60)),
                    Step(WindowType.Pet, WindowPosition.BR, "tut_l1_stone_done"),
                    Step(WindowType.ArrowWindow, WindowPosition.TL, "tut_l1_build", true, At(12, ObjectType.Obj_BuildingPlace, -400, -380)),
                    Step(WindowType.Info, WindowPosition.BC, "tut_l1_building", false, At(12, ObjectType.Obj_BuildingPlace, -400, -380)),
                    Step(WindowType.BigWindow, WindowPosition.Default, "tut_l1_mill"),
                    Step(WindowType.None, WindowPosition.Default, null, false, At(5, ObjectType.Res_Food, -400, 100, true)),
                    Step(WindowType.Info, WindowPosition.BC, "tut_l1_bridge", false, At(8, ObjectType.Obst_Bridge02, -240, -220)),
                    Step(WindowType.Brian, WindowPosition.MC, "tut_l1_expert"),
                    Step(WindowType.Brian, WindowPosition.MC, "tut_l1_goals")),
                // level 3: the gem; the next step waits for four gems at home
                Config(3, bubbles,
                    Step(WindowType.ArrowWindow, WindowPosition.TL, "tut_l3_gem", false, At(5, ObjectType.Res_Gem, -240, -60)),
                    Step(WindowType.Info, WindowPosition.BC, "tut_l3_food", false, At(6, ObjectType.Res_Food, -400, 100))),
                // level 4: the car's wood and stone (granted as step 0 starts) build the mill
                Config(4, bubbles,
                    Step(WindowType.Info, WindowPosition.BC, "tut_l4_mill", false, At(5, ObjectType.Obj_BuildingPlace, -240, -60)),
                    Step(WindowType.Brian, WindowPosition.MC, "tut_l4_done")),
                // level 10: the wood, the gift for the mill (granted as step 3 starts), the mill, the speed boost
                Config(10, bubbles,
                    Step(WindowType.Brian, WindowPosition.MC, "tut_l10_hello"),
                    Step(WindowType.ArrowWindow, WindowPosition.TL, "tut_l10_wood", false, At(2, ObjectType.Res_Wood, -400, -200)),
                    Step(WindowType.Pet, WindowPosition.BR, "tut_l10_gift"),
                    Step(WindowType.Info, WindowPosition.BC, "tut_l10_mill", false, At(3, ObjectType.Obj_BuildingPlace, -400, 100)),
                    Step(WindowType.Info, WindowPosition.BC, "tut_l10_boost")),
                // levels 17, 33, 39, 49: the boost levels
                Boost(17, bubbles),
                // level 24: the wood, the food, the stone, the gift for the castle (granted as step 5 starts), the castle
                Config(24, bubbles,
                    Step(WindowType.Brian, WindowPosition.MC, "tut_l24_hello"),
                    Step(WindowType.ArrowWindow, WindowPosition.TL, "tut_l10_wood", false, At(5, ObjectType.Res_Wood, -400, 100)),
                    Step(WindowType.Info, WindowPosition.BC, "tut_l24_food", false, At(6, ObjectType.Res_Food, -240, -220)),
                    Step(WindowType.Info, WindowPosition.BC, "tut_l24_stone", false, At(7, ObjectType.Obst_Stone01, -240, -60)),
                    Step(WindowType.Pet, WindowPosition.BR, "tut_l24_gift"),
                    Step(WindowType.Info, WindowPosition.BC, "tut_l24_castle", false, At(8, ObjectType.Obj_Castle, -80, -60))),
                // levels 26, 37, 50: the devastator levels
                PetRescue(26, bubbles, At(5, ObjectType.Obj_Devastator, -240, -60)),
                // level 33 (its boost is offered in expert mode only)
                Boost(33, bubbles, Step(WindowType.Brian, WindowPosition.MC, "tut_l33_hello")),
                PetRescue(37, bubbles, At(5, ObjectType.Obj_Devastator, -240, -60)),
                Boost(39, bubbles),
                Boost(49, bubbles),
                PetRescue(50, bubbles, At(7, ObjectType.Obj_Devastator, -400, -380)),
            });
        }

        static TutorConfig Config(int level, GameObject bubbles, params TutorElement[] steps)
        {
            // tutorElemens is the config's field name as it stands. The list takes the steps in
            // the order given.
            return new TutorConfig { levelNumber = level, windowPrefab = bubbles, tutorElemens = steps.ToList() };
        }

        // A boost level's steps after its greeting (if any): the wait while the boost charges, its arrow, the last word.
        static TutorConfig Boost(int level, GameObject bubbles, params TutorElement[] greeting)
        {
            // Any greeting comes ahead of the three fixed steps. Boost(17) has three steps;
            // Boost(33) has four.
            return Config(level, bubbles, greeting.Concat(new[]
            {
                Step(WindowType.Info, WindowPosition.BC, "tut_l" + level + "_wait"),
                Step(WindowType.Info, WindowPosition.BC, "tut_l" + level + "_boost"),
                Step(WindowType.Brian, WindowPosition.MC, "tut_boost_done"),
            }).ToArray());
        }

        // A devastator level's steps: the wait for it to catch a worker, the rescue (its object a stand-in until the
        // rescue is there), the devastator.
        static TutorConfig PetRescue(int level, GameObject bubbles, TutorSavedObject devastator)
        {
            // Levels 26 and 37 mark devastator id 5 at (-240, -60); level 50 marks id 7 at (-400,
            // -380).
            return Config(level, bubbles,
                Step(WindowType.Info, WindowPosition.BC, "tut_pet_field"),
                Step(WindowType.Info, WindowPosition.BC, "tut_pet_rescue", false, At(0, ObjectType.Obj_RescuePet, 0, 0)),
                Step(WindowType.Info, WindowPosition.BC, "tut_pet_devastator", false, devastator));
        }

        /// <summary>
        /// With no marked objects, tutorObjects is an empty list. The message may be null, as in
        /// level 1's None step. Only level 1's build step passes justClick as true.
        /// </summary>
        static TutorElement Step(WindowType window, WindowPosition at, string message, bool justClick = false, params TutorSavedObject[] marked)
        {
            return new TutorElement
            {
                tutorObjects = marked.ToList(),
                windowsConfig = new TutorialWindowConfig { windowType = window, windowMsg = message, windowPosition = at },
                isJustClick = justClick,
            };
        }

        // A level object (its id and place in game.json); a trigger only marks it, without an arrow or a window.
        static TutorSavedObject At(int id, ObjectType type, float x, float y, bool trigger = false)
        {
            // Every marked object lies at z 0, the plane the main camera faces.
            return new TutorSavedObject { id = id, objectType = type, Pos = new Vector3(x, y, 0f), isTrigger = trigger };
        }

        // The step bubbles: Brian, the pet and the big window (OK closes them), the arrow and the info hints (closed
        // by clicking the marked object), the info with OK; the canvas the window manager's relay hides.
        static GameObject Bubbles()
        {
            return Prefab("TutorWindow", go =>
            {
                var window = go.AddComponent<TutorWindow>();
                go.AddComponent<Canvas>();
                // The name drives everything else. "infoButton" gives the child InfoButton, the
                // sprite tutor_infobutton and the fields infoButtonWindow and infoButtonText.
                foreach (var (name, ok) in new[] { ("brian", true), ("pet", true), ("big", true), ("arrow", false), ("info", false), ("infoButton", true) })
                {
                    // name[0] needs a non-empty name, which every entry in the table has.
                    var bubble = Sprite(go, char.ToUpper(name[0]) + name.Substring(1), "tutor_" + name.ToLowerInvariant()).gameObject;
                    // Each bubble starts inactive, so none of them is visible in the prefab as
                    // built.
                    bubble.SetActive(false);
                    // Only the arrow bubble gets ArrowWindow; the other five get PositionedWindow.
                    if (name == "arrow")
                        bubble.AddComponent<ArrowWindow>();
                    else
                        bubble.AddComponent<PositionedWindow>();
                    Scenes.Set(window, name + "Window", bubble);
                    Scenes.Set(window, name + "Text", Add<Text>(bubble, "Text"));
                    // The OK button is a child of its bubble and sends CloseWindow to the
                    // TutorWindow.
                    if (ok)
                        Button(window, "OK", "CloseWindow", bubble);
                }
            });
        }

        // A TutorialsManager prefab for the level: the implementation, a step per child (built by steps).
        static TutorialsManager.ImplementationPrefabDescription Implementation<T>(int level, Action<TutorialImplementation> steps) where T : TutorialImplementation
        {
            // The "00" format pads the level: level 5 gives Tutorial05, level 38 gives Tutorial38.
            var prefab = Prefab("Tutorial" + level.ToString("00"), go =>
            {
                var implementation = go.AddComponent<T>();
                // useCachedHouse is set only on implementations that derive from
                // DD2TutorialImplementation.
                if (implementation is DD2TutorialImplementation)
                    Scenes.Set(implementation, "useCachedHouse", true);
                // Runs after the component exists and useCachedHouse is set, so the steps become
                // children of this prefab.
                steps(implementation);
            });
            return new TutorialsManager.ImplementationPrefabDescription { targetLevel = level, targetPrefab = prefab };
        }

        // The steps most implementations share: a greeting (OK goes on), hands over two of the level's resources that
        // pass the click on to them (the step ends with the second, and the next shows once the worker is home from
        // both), the steps then adds, a last word (holding the button tutorial, if any).
        static Action<TutorialImplementation> Gathering((string name, float x, float y) first, (string name, float x, float y) second, Action<GameObject> buttonTutorial = null, Action<TutorialImplementation> then = null)
        {
            return implementation =>
            {
                Message(implementation, "Hello", "Here is how to gather resources.", "OnTutorialButton_Clicked");
                // A null method means no OK button; the two hands end this step.
                var gather = Message(implementation, "Gather", "Click the " + first.name.ToLowerInvariant() + ", then the " + second.name.ToLowerInvariant() + ": the worker brings both home.", null);
                // The first resource's hand is built first, so it comes ahead of the second among
                // the step's children.
                foreach (var (name, x, y) in new[] { first, second })
                    Hand(gather, implementation, name, x, y, "OnResourceButton_Clicked");
                // The extra steps land between Gather and the last word. For level 7, Accelerator
                // and Warrior therefore come before Done.
                then?.Invoke(implementation);
                // With a button tutorial, the last step is named Pause and carries it; otherwise
                // the last step is Done.
                if (buttonTutorial != null)
                    buttonTutorial(Message(implementation, "Pause", "Well done! The pause button holds the level's guide.", "OnTutorialButton_Clicked"));
                else
                    Message(implementation, "Done", "Well done! Now meet the level's goals.", "OnTutorialButton_Clicked");
            };
        }

        // Level 2: the food's click goes on at once; the wood's pauses the game a moment later and goes on; the gem's
        // resumes it, and the next step shows once the worker is home; the last hands (stone, second food) end it.
        static void Level02(TutorialImplementation implementation)
        {
            // Each of level 2's hands sends a different method, and that method sets how the click
            // is passed on.
            Hand(Message(implementation, "Food", "Click the food.", null), implementation, "Food", -240f, -220f, "OnResourceButton_Click");
            Hand(Message(implementation, "Wood", "Click the wood: the game pauses, and you can still give orders.", null), implementation, "Wood", -400f, -60f, "OnResourceButton_AndStartPause");
            Hand(Message(implementation, "Gem", "Click the gem: the game goes on.", null), implementation, "Gem", -720f, -60f, "OnResourceButton_AndStopPause");
            // A single step holds both hands; both send OnResourceButton_Extend.
            var more = Message(implementation, "More", "Click the stone and the food: the worker takes them in turn.", null);
            Hand(more, implementation, "Stone", -400f, -380f, "OnResourceButton_Extend");
            Hand(more, implementation, "Food", -80f, -220f, "OnResourceButton_Extend");
        }

        // Level 6: the first step goes on once the speed boost is used; OK ends the last.
        static void Level06(TutorialImplementation implementation)
        {
            // This step has no OK button, so it ends only through the boost.
            Message(implementation, "Boost", "Click the speed boost: your workers walk faster for a while.", null);
            Message(implementation, "Done", "Well done! Now meet the level's goals.", "OnTutorialButton_Clicked");
        }

        // Level 7, after gathering: hands over the accelerator and the caged warrior pass the click on; each step goes
        // on once its obstacle is removed.
        static void Level07(TutorialImplementation implementation)
        {
            Hand(Message(implementation, "Accelerator", "Click the accelerator: a worker breaks it.", null), implementation, "Accelerator", -720f, -60f, "ObjButton_Clicked");
            Hand(Message(implementation, "Warrior", "Click the cage: the wizard frees the warrior.", null), implementation, "Warrior", -880f, -220f, "ObjButton_Clicked");
        }

        // Level 9: the first step goes on after the third order; the last hand's order ends it.
        static void Level09(TutorialImplementation implementation)
        {
            // The three hands share one step and all send OnActionQueueButton_Clicked.
            var queue = Message(implementation, "Queue", "Click the wood, the food and the stone: the worker takes the orders in turn.", null);
            foreach (var (name, x, y) in new[] { ("Wood", -400f, -60f), ("Food", -240f, -220f), ("Stone", -400f, -380f) })
                Hand(queue, implementation, name, x, y, "OnActionQueueButton_Clicked");
            // This hand sits over the same stone position as the queue's third hand, (-400, -380).
            Hand(Message(implementation, "Dequeue", "Changed your mind? Click the stone again: its order leaves the queue.", null), implementation, "Stone", -400f, -380f, "OnActionDequeuButton_Clicked");
        }

        // A hand over the level object at (x, y): its click goes to the implementation's method, which passes it on.
        static void Hand(GameObject step, TutorialImplementation implementation, string name, float x, float y, string method)
        {
            // The hand is a child of the step, named after the resource and drawn with
            // tutorial_hand. Its position is local to the step.
            Item(Sprite(step, name, "tutorial_hand"), implementation, method).transform.localPosition = new Vector3(x, y, 0f);
        }

        // A step: its message, and an OK button sending method (if any) to the implementation.
        static GameObject Message(TutorialImplementation implementation, string name, string text, string method)
        {
            var step = Obj(name, implementation.gameObject);
            // The message sits 300 units above the step's origin.
            Label(step, "Message", text).transform.localPosition = new Vector3(0f, 300f, 0f);
            if (method != null)
                Button(implementation, "OK", method, step).transform.localPosition = new Vector3(600f, 300f, 0f);
            return step;
        }

        // A hidden arrow, the first child of what it points at.
        static GameObject Arrow(GameObject over)
        {
            var arrow = Sprite(over, "Arrow", "tutorial_arrow").gameObject;
            // 100 units above the centre of what it points at.
            arrow.transform.localPosition = new Vector3(0f, 100f, 0f);
            arrow.SetActive(false);
            return arrow;
        }
    }
}

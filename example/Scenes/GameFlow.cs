/*
 * Fills the level GUI that GameScene has already started. Build finds the HUD's "Bottom" and
 * "LeftButtons" children by name, so those must exist first. It then adds the pause, confirm,
 * settings, guide and finish windows to the shared window manager. The caller calls List on that
 * manager only after Build returns. Buttons are wired by the name of the method they call on their
 * window or on the GameGUIManager.
 */
using System.Collections.Generic;
using System.Linq;
using TimeManagerEngine;
using UnityEngine;
using UnityEngine.UI;
using static Example.SceneBuilder;
using static Example.Windows;

namespace Example
{
    // The level's flow (Game_temp): the tasks panel, the pause and tutorial buttons, the pause window with its
    // confirm, settings and guide windows, the finish panel, the achievements earned (slide-in panel), the
    // tutorials (Tutorials), and the screenshot key.
    public static class GameFlow
    {
        public static void Build(GameGUIManager gui, wqWindowManager windows, GameObject hud)
        {
            // Transform.Find returns null for a missing child, so without these HUD children the
            // .gameObject access throws.
            Tasks(hud.transform.Find("Bottom").gameObject);
            var left = hud.transform.Find("LeftButtons").gameObject;
            Button(gui, "Pause", "OpenPausePanel", left);
            var tutorial = Button(gui, "Tutorial", "OnChangeTutorialEnabledButton_clicked", left);
            Scenes.Set(gui, "changeTutorialEnabledButton", tutorial.gameObject);
            // The tutorial toggle's text is a child of the button itself, so both are kept
            // together on the GUI manager.
            Scenes.Set(gui, "changeTutorialEnabledLabelText", Add<Text>(tutorial.gameObject, "Label"));
            Scenes.Set(gui, "uiBlocker", Obj("UIBlocker", gui.gameObject, false));

            Pause(windows);
            Confirm(windows);
            Settings(windows);
            Guide(windows);
            Finish(windows);

            Achievements(gui.gameObject);
            Tutorials.Build(windows, hud);
            // The screenshot helper gets the HUD as the only entry in its user-interface list.
            Scenes.Set(Obj("ScreenShooter").AddComponent<ScreenShooter>(), "_userInterface", new List<GameObject> { hud });
        }

        // A row per task: its icon (task_solved once done), its text with the amount left, the shine when done.
        static void Tasks(GameObject parent)
        {
            var panel = Add<TasksPanel>(parent, "Tasks");
            panel.taskIconsAtlas = panel.gameObject.AddComponent<tk2dSpriteCollectionData>();
            // There are four rows, Task1 to Task4. The three arrays below are all built from these
            // rows in order, so the icon, text and shine at index i belong to row i.
            var rows = Enumerable.Range(1, 4).Select(i => Obj("Task" + i, panel.gameObject)).ToArray();
            panel.tasksIcons = rows.Select(row => (tk2dBaseSprite)Sprite(row, "Icon", "task_icon")).ToArray();
            panel.tasksTexts = rows.Select(row => Add<Text>(row, "Text")).ToArray();
            // Every shine starts inactive.
            panel.tasksEndEffect = rows.Select(row => Add<ParticleSystem>(row, "Shine", shine => shine.gameObject.SetActive(false))).ToArray();
            panel.colorNotSolve = Color.white;
            // Unsolved tasks use white and solved ones a mid grey (0.5 on each channel).
            panel.colorSolve = new Color(0.5f, 0.5f, 0.5f);
        }

        /// <summary>
        /// Six buttons, each wired to the PausePanel method it names. Only the Guide button is
        /// kept, in guideBtn.
        /// </summary>
        static void Pause(wqWindowManager windows)
        {
            var pause = Window<PausePanel>(windows, "PausePanel");
            Button(pause, "Continue", "OnButtonContinue_Click");
            Button(pause, "Restart", "OnButtonRestart_Click");
            pause.guideBtn = Button(pause, "Guide", "OnButtonGuide_Click").gameObject;
            Button(pause, "Settings", "OnButtonSettings_Clicked");
            Button(pause, "Map", "OnButtonMap_Clicked");
            Button(pause, "Menu", "OnButtonMenu_Clicked");
        }

        // The level's guide page: a picture per level and the guide text.
        static void Guide(wqWindowManager windows)
        {
            var guide = Window<GuidePanel>(windows, "GuidePanel");
            var pages = new GuideData();
            // This makes sixty pages, one per level from 1 to 60. Each is named with a two-digit
            // level, so level 7 gives "guide_07" and level 60 gives "guide_60".
            Scenes.Set(pages, "_guides", Enumerable.Range(1, 60).Select(level => Blank("guide_" + level.ToString("00"))).ToArray());
            Scenes.Set(guide, "_guides", pages);
            Scenes.Set(guide, "_guideText", Add<Text>(guide.gameObject, "Text"));
            Scenes.Set(guide, "_guideImage", Add<Image>(guide.gameObject, "Image"));
            Button(guide, "OK", "OnButtonOk_Clicked");
        }

        // The stars won, the trophies earned in the level, Restart (below three stars) and Continue.
        static void Finish(wqWindowManager windows)
        {
            var finish = Window<FinishPanel>(windows, "FinishPanel");
            finish.textTitle = Sprite(finish.gameObject, "Title", "finish_title").gameObject;
            finish.textTitleLose = Sprite(finish.gameObject, "TitleLose", "finish_title_lose").gameObject;
            finish.stars = Enumerable.Range(1, 3).Select(i => Sprite(finish.gameObject, "Star" + i, "star").gameObject).ToArray();
            // The three stars start hidden.
            finish.stars.ToList().ForEach(star => star.SetActive(false));
            finish.trophiesGroup = Obj("Trophies", finish.gameObject);
            var atlas = finish.trophiesGroup.AddComponent<tk2dSpriteCollectionData>();
            // All three trophies share one atlas and sit at x = (i − 2) × 160, which gives −160, 0
            // and 160, centred on the group.
            finish.trophies = Enumerable.Range(1, 3).Select(i => Trophy(finish.trophiesGroup, "Trophy" + i, atlas, (i - 2) * 160f)).ToArray();
            finish.buttonGroupNormal = Obj("Normal", finish.gameObject);
            // The Normal group carries Restart, while the Expert group below carries only the
            // Perfect sprite and no Restart.
            Button(finish, "Restart", "OnButtonRestart_Click", finish.buttonGroupNormal);
            finish.buttonGroupExpert = Obj("Expert", finish.gameObject);
            Sprite(finish.buttonGroupExpert, "Perfect", "finish_perfect");
            // Continue sits directly on the window, outside both groups.
            finish.buttonContinue = Button(finish, "Continue", "OnButtonContinue_Click").gameObject;
        }

        // The trophy that slides in when one is earned (and its description, which it waits on), and the manager.
        static void Achievements(GameObject gui)
        {
            var panel = Add<GameAchievementPanel>(gui, "AchievementPanel");
            panel.anim = panel.gameObject.AddComponent<Animation>();
            panel.useTweens = true;
            panel.posYHide = 520f;
            panel.posYShow = 320f;
            // The panel starts at its hidden height, 200 units above the shown one (520 against
            // 320).
            panel.transform.localPosition = new Vector3(0f, panel.posYHide, 0f);
            panel.trophieIcon = Trophy(panel.gameObject, "Trophy", panel.gameObject.AddComponent<tk2dSpriteCollectionData>(), 0f);
            var description = Obj("AchievementDescription", gui).AddComponent<AchievementDescription>();
            description.panel = Sprite(description.gameObject, "Panel", "description_bg").gameObject;
            // The description panel starts hidden.
            description.panel.SetActive(false);
            // The manager is a root object, not a child of the GUI, and it is given the slide-in
            // panel.
            Obj("AchievementManager").AddComponent<AchievementManager>().panel = panel;
        }

        /// <summary>
        /// Places a trophy on a sprite made with no sprite name, at x along its parent. The element
        /// gets the atlas passed in and the tk2dSprite that sits on the same object.
        /// </summary>
        static AchievementElement Trophy(GameObject parent, string name, tk2dSpriteCollectionData atlas, float x)
        {
            var trophy = Sprite(parent, name, null).gameObject.AddComponent<AchievementElement>();
            trophy.transform.localPosition = new Vector3(x, 0f, 0f);
            trophy.trophieAtlas = atlas;
            trophy.trophieSprite = trophy.GetComponent<tk2dSprite>();
            return trophy;
        }
    }
}

/*
 * Each time it is enabled, fills the level start window with a localized title, a picture for the
 * current world and the level's task list, and pauses the TimerPanel. The OK button works once. It
 * hides the window, opens the mission panel, tells the CarController to arrive at the level and
 * raises the static OnLevelStarted action.
 */
namespace TimeManagerEngine
{
    using System;
    using UnityEngine;

    /// <summary>
    /// Let player start the game.
    /// </summary>
    public class StartPanel : wqWindowCustomClip
    {
        public static Action OnLevelStarted;
        public Animation _boosts;

        public tk2dTextMesh textTitle;
        public tk2dTextMesh startLevelText;

        public UnityEngine.UI.Text textTitleUI;
        public UnityEngine.UI.Text startLevelTextUI;

        public tk2dSpriteCollectionData startPicturesAtlas;
        public tk2dBaseSprite startPictureSprite;

        public tk2dTextMesh[] tasks;
        public UnityEngine.UI.Text[] tasksTexts;

        /// <summary>
        /// Loop counter kept as a field and used only by the task loop in OnEnable.
        /// </summary>
        private int i;

        private bool isClicked = false;

        private void OnEnable()
        {
            // The localized header is a format string whose placeholder receives the current level
            // number.
            textTitleUI.text = string.Format(LocalizationManager.GetLocalizedString("goal_txt_header"),
                Player.Instance.CurrentLevel);

            wqLocalSingletonBehaviour<TimerPanel>.I.PauseTimer = true;

            string levelPicture;

            // The level is checked against the world upper bounds in rising order, so the first
            // bound it does not exceed picks the picture.
            if (Player.I.CurrentLevel <= Player.level_world1)
            {
                levelPicture = "sp_world01";
            }
            else if (Player.I.CurrentLevel <= Player.level_world2)
            {
                levelPicture = "sp_world02";
            }
            else if (Player.I.CurrentLevel <= Player.level_world3)
            {
                levelPicture = "sp_world03";
            }
            else if (Player.I.CurrentLevel <= Player.level_world4)
            {
                levelPicture = "sp_world04";
            }
            else
            {
                // Levels past the fourth world bound choose a picture by number. A level that
                // reaches here as 54 gets sp_world02, and any number outside 51 to 60 falls back
                // to sp_world01.
                switch (Player.I.CurrentLevel)
                {
                    case 51:
                    case 52:
                        levelPicture = "sp_world01";
                        break;
                    case 53:
                    case 54:
                    case 55:
                        levelPicture = "sp_world02";
                        break;
                    case 56:
                    case 57:
                    case 58:
                        levelPicture = "sp_world03";
                        break;
                    case 59:
                    case 60:
                        levelPicture = "sp_world04";
                        break;
                    default:
                        levelPicture = "sp_world01";
                        break;
                }
            }

            startPictureSprite.SetSprite(startPicturesAtlas, levelPicture);

            // tasksTexts is indexed with the TaskManager's task count, so it needs at least as
            // many entries as taskType; a null or destroyed slot is skipped.
            for (i = 0; i < wqLocalSingletonBehaviour<TaskManager>.Instance.taskType.Length; i++)
            {
                if (tasksTexts[i])
                {
                    // Each row's parent is hidden first and shown again only for a real task, so
                    // rows for NONE stay hidden.
                    tasksTexts[i].gameObject.transform.parent.gameObject.SetActive(false);
                    if (wqLocalSingletonBehaviour<TaskManager>.Instance.taskType[i] != TaskType.NONE)
                    {
                        // The text is the localized task name followed by the amount in brackets;
                        // an amount of 5 gives the name then " (5)".
                        tasksTexts[i].text =
                            LocalizationManager.GetLocalizedString(
                                GameConsts.TaskToString(wqLocalSingletonBehaviour<TaskManager>.Instance.taskType[i])) + " (" +
                            wqLocalSingletonBehaviour<TaskManager>.Instance.taskAmount[i] + ")";
                        tasksTexts[i].gameObject.transform.parent.gameObject.SetActive(true);
                    }
                }
            }
        }

        public void OnButtonOk_Click()
        {
            if (isClicked)
            {
                return;
            }
            isClicked = true;

            // The window is hidden before the mission panel opens and the car arrives, and
            // OnLevelStarted is raised last.
            wqLocalSingletonBehaviour<GameGUIManager>.Instance.windowManager.HideWnd(this, true, false);
            DayD.Mission.DDMissionImplamentation.Instance.OpenPanel();

            // A CarController must exist in the scene, or this call fails on a null result.
            FindObjectOfType<CarController>().ArriveAtLevel();
            if (OnLevelStarted != null) OnLevelStarted();
        }
    }
}

/*
 * A one-shot OK button closes the start message, restores normal game time, raises the static
 * ClickToStartGame action and unpauses the TimerPanel. How the window closes depends on whether
 * the window manager still has containers.
 */
namespace TimeManagerEngine
{
    using System;
    using UnityEngine;

    /// <summary>
    /// GUI panel with info for 2 level. Show on start of
    /// second level.
    /// </summary>
    public class StartMessage : wqWindowCustomClip
    {
        public static System.Action ClickToStartGame;

        private bool isCliked = false;

        public void OnButtonOk_Click()
        {
            // Only the first click runs; every later click returns at once.
            if (isCliked)
            {
                return;
            }
            isCliked = true;
            if (!wqLocalSingletonBehaviour<GameGUIManager>.I.windowManager.isContainersEmpty())
            {
                wqLocalSingletonBehaviour<GameGUIManager>.Instance.windowManager.HideWnd(this, true, false);
            }
            else
            {
                // When no window containers exist, the panel is closed directly. The mission panel
                // is closed, this object is deactivated and the time scale is set back to 1 by
                // hand.
                DayD.Mission.DDMissionImplamentation.Instance.ClosePanel();

                this.gameObject.SetActive(false);
                wqGlobalSingletonBehaviour<AppTimer>.Instance.gameTimeScale = 1.0f;
            }
            wqLocalSingletonBehaviour<GameGUIManager>.Instance.ShowGamePanel();

            if (ClickToStartGame != null) ClickToStartGame();

            wqLocalSingletonBehaviour<TimerPanel>.I.PauseTimer = false;
        }

        protected override void OnStartHide()
        {
            base.OnStartHide();
            // Whenever the window starts to hide, game time is set back to normal speed.
            wqGlobalSingletonBehaviour<AppTimer>.Instance.gameTimeScale = 1.0f;
        }
    }
}

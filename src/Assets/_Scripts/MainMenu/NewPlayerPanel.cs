/*
 * Collects a new profile name. Each time the panel is shown, the input is cleared and the panel
 * decides whether this is the first profile; with no profiles, Cancel is disabled so a name must
 * be entered. OK trims the name and refuses empty or existing names by showing MessagePanel, whose
 * OK button brings this panel back. On success the profile is added; then the panel either closes
 * (first profile) or returns to PlayersPanel.
 */
using UnityEngine;

namespace TimeManagerEngine
{
    public class NewPlayerPanel : wqWindowCustomClip 
    {
        [SerializeField] private tk2dSpriteButton cancelButton;
        [SerializeField] private tk2dUITextInput nameInput;

        /// <summary>
        /// True when the panel was opened with no existing profiles; it decides where OK leads
        /// after a profile is created.
        /// </summary>
        private bool isFirstLaunch;


        protected override void Awake ()
        {
            base.Awake();

            nameInput.emptyDisplayText = LocalizationManager.GetLocalizedString("profiles_dlg_type_here");
        }

        protected override void OnStartShow()
        {
            nameInput.Text = "";

            // A count of zero means the first-profile case, where there is no list to cancel back
            // to.
            if(Player.Instance.Ids.Count <= 0)
            {
                cancelButton.ButtonState = tk2dSpriteButton.eButtonState.kDisabled;
                isFirstLaunch = true;
            }
            else
            {
                cancelButton.ButtonState = tk2dSpriteButton.eButtonState.kNormal;
                isFirstLaunch = false;
            }

            base.OnStartShow();
        }

        public void OnButtonOk_Clicked()
        {

            // Leading and trailing spaces are removed, so "  Ann " is stored as "Ann", and a name
            // of only spaces counts as empty.
            string value = nameInput.Text.Trim();

            if(!string.IsNullOrEmpty(value))
            {
                // Duplicate names are rejected before AddPlayer is called.
                if(Player.Instance.Ids.Contains(value))
                {
                    GUIPanelsParams.messageTitle = LocalizationManager.GetLocalizedString("profiles_txt_header_error");
                    GUIPanelsParams.messageBody = LocalizationManager.GetLocalizedString("profiles_dlg_exist");
                    // MessagePanel gets its text and OK callback from static fields, which are set
                    // before it is shown.
                    GUIPanelsParams.OnMessageOk = OnMessageOk_Clicked;
                    MainMenuManager.Instance.windowManager.ChangeWndTo("MessagePanel");
                    return;
                }

                Player.Instance.AddPlayer(value);
            }
            else
            {
                GUIPanelsParams.messageTitle = LocalizationManager.GetLocalizedString("profiles_txt_header_error");
                GUIPanelsParams.messageBody = LocalizationManager.GetLocalizedString("profiles_dlg_name_empty");
                GUIPanelsParams.OnMessageOk = OnMessageOk_Clicked;
                MainMenuManager.Instance.windowManager.ChangeWndTo("MessagePanel");
                return;
            }

            // The first profile closes the panel and goes straight back to the menu; later
            // profiles go back to the profile list.
            if(isFirstLaunch)
            {
                MainMenuManager.Instance.windowManager.HideWnd(this, true);
                isFirstLaunch = false;
            }
            else
            {
                MainMenuManager.Instance.windowManager.ChangeWndTo("PlayersPanel");
            }
        }

        public void OnButtonCancel_Clicked()
        {
            MainMenuManager.Instance.windowManager.ChangeWndTo("PlayersPanel");
        }

        public void OnMessageOk_Clicked()
        {
            MainMenuManager.Instance.windowManager.ChangeWndTo("NewPlayerPanel");
        }
    }
}

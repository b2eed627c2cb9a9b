/*
 * Runs the main menu scene. On start it hides desktop-only buttons on Android and iOS, fades in
 * from black and starts the menu music; once the fade ends it makes sure a player profile exists.
 * Button handlers open panels through windowManager or ask to quit. Dialogs get their text and
 * callbacks through the static GUIPanelsParams fields, which must be set before the panel is
 * shown. Leaving the menu fades to black, picks a destination in Player.I.NextScene (a comic on
 * first visits, otherwise a map) and then always loads the "Loader" scene.
 */
using System.Collections;
using DG.Tweening;
using TimeManagerEngine;
using UnityEngine;

namespace TimeManagerEngine
{
    public class MainMenuManager : wqLocalSingletonBehaviour<MainMenuManager>
    {
        /// <summary>
        /// Window manager for this scene; NewPlayerPanel and ArtPanel also reach it through
        /// MainMenuManager.Instance.
        /// </summary>
        public wqWindowManager windowManager;

        [SerializeField] private Animation bottomPanelAnim;
        /// <summary>
        /// Full-screen sprite whose alpha drives the fades; it is active only while a fade runs.
        /// </summary>
        [SerializeField] private tk2dSprite shadowScene;
        [SerializeField] private GameObject exitButton;
        [SerializeField] private GameObject trophyButton;
        [SerializeField] private GameObject welcomeLabel;
        [SerializeField] private GameObject profilesButton;
        [SerializeField] private GameObject gameNameText;

        private void Start()
        {
            // Exit, welcome and profile controls are desktop-only; on mobile a default profile is
            // created in FadeIn instead.
            if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
            {
                exitButton.SetActive(false);
                welcomeLabel.SetActive(false);
                profilesButton.SetActive(false);
            }
            StartCoroutine(FadeIn());
            
            AudioManager.I.PlayMusic(AudioClipId.music_main_menu);

            if (!ProjectSettings.I.isTrophiesEnabled)
            {
                trophyButton.SetActive(false);
            }

            // The name object is optional, so it is checked for being assigned before it is
            // toggled.
            if(gameNameText)
            {
                gameNameText.SetActive(ProjectSettings.I.showLocalizedGameName);
            }
            
        }

        public void OpenPlayerPanel()
        {
            windowManager.ShowWnd("PlayersPanel");
        }

        public void OpenAchievementsPanel()
        {
            windowManager.ShowWnd("AchievementsPanel");
        }

        public void OpenSettingsPanel()
        {
            windowManager.ShowWnd("SettingsPanel");
        }

        public void MoveToMap()
        {
            // Windows are closed before the fade-out so no panel stays on screen over the black
            // overlay.
            windowManager.HideAll(true);
            StartCoroutine(FadeOut(0));
        }
        
        public void OnButtonQuit_Click()
        {
            // The confirm panel reads its title, body and callbacks from these static fields, so
            // they must be set before ChangeWndTo shows it.
            GUIPanelsParams.confirmTitle = LocalizationManager.GetLocalizedString("title_txt_exit_header");
            GUIPanelsParams.confirmBody = LocalizationManager.GetLocalizedString("title_dlg_exit_confirm");
            GUIPanelsParams.OnConfirmYes = OnQuitConfirmYes_Clicked;
            GUIPanelsParams.OnConfirmNo = OnQuitConfirmNo_Clicked;
            windowManager.ChangeWndTo("ConfirmPanel");
        }

        private void OnQuitConfirmYes_Clicked()
        {
            windowManager.HideWnd("ConfirmPanel", true);

            // Progress is saved before the application quits.
            Player.Instance.Save();

            Application.Quit();
        }

        private void OnQuitConfirmNo_Clicked()
        {
            windowManager.HideWnd("ConfirmPanel", true);
        }
        
        /// <summary>
        /// Starts fully black and lowers alpha by 1.5 per second; at 60 fps each frame removes
        /// about 0.025, so the fade takes about 0.67 s. Mathf.Max keeps alpha from going below 0 so
        /// the loop ends exactly at 0.
        /// </summary>
        private IEnumerator FadeIn()
        {
            Color col = new Color(0,0,0,1);
            shadowScene.color = col;
            shadowScene.gameObject.SetActive(true);
            bottomPanelAnim.Play("bottom_panel_show");
            
            while (col.a > 0)
            {
                shadowScene.color = col;
                col.a = Mathf.Max(0, col.a - 1.5f*Time.deltaTime);
                yield return 0;
            }
            shadowScene.gameObject.SetActive(false);

            // With no selected profile, mobile gets an automatic profile named "Player", while
            // desktop asks for a name through NewPlayerPanel.
            if (string.IsNullOrEmpty(Player.Instance.SelectedId))
            {
                if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
                {
                    Player.I.AddPlayer("Player");
                }
                else
                {
                    windowManager.ShowWnd("NewPlayerPanel");
                }
            }
        }

        public void ReloadThisScene()
        {
            StartCoroutine(Reload());
        }

        /// <summary>
        /// Same fade-to-black as FadeOut, at 2 alpha per second (about 0.5 s), but it always
        /// returns to this menu and first sends an analytics event built from the current level.
        /// </summary>
        IEnumerator Reload()
        {
            Color col = new Color(0,0,0,0);
            shadowScene.gameObject.SetActive(true);
            bottomPanelAnim.Play("bottom_panel_hide");

            while (col.a < 1)
            {
                shadowScene.color = col;
                col.a = Mathf.Min(1, col.a + 2*Time.deltaTime);
                yield return 0;
            }
            
            Player.I.NextScene = "MainMenu";
            AnalyticsEvents.SendEvent(AnalyticsEvents.m_PlayingOnLevel + Player.I.CurrentLevel.ToString());

            Application.LoadLevel("Loader");
        }

        /// <summary>
        /// The mode argument is not read. The destination is chosen after the fade completes.
        /// </summary>
        private IEnumerator FadeOut(int mode)
        {
            Color col = new Color(0,0,0,0);
            shadowScene.gameObject.SetActive(true);
            bottomPanelAnim.Play("bottom_panel_hide");
            
            while (col.a < 1)
            {
                shadowScene.color = col;
                col.a = Mathf.Min(1, col.a + 2*Time.deltaTime);
                yield return 0;
            }
            
            // First visit at level 1: shows the first comic once. The comicsShowed[0] flag is set
            // and saved right away so it is not shown again.
            if (Player.I.MaxAvailableLevel == 1 && Player.I.comicsShowed[0] == 0)
            {
                Player.I.NextScene = "Comics01";
                Player.I.comicsShowed[0] = 1;
                Player.I.Save();
            }
            else if (Player.I.CurrentLevel >= 51)
            {
                if (Player.I.comicsShowed[7] == 1)
                {
                    Player.I.NextScene = "SecondaryMetaMap";
                }
                else
                {
                    Player.I.NextScene = "Comics06";
                    Player.I.comicsShowed[7] = 1;
                    Player.I.Save();
                }
            }
            else
            {
                Player.I.NextScene = "MetaMap";
            }
            Application.LoadLevel("Loader");
        }
    }
}

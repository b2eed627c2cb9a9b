using System.Collections.Generic;
using TimeManagerEngine;
using UnityEngine;
using static Example.SceneBuilder;
using static Example.Windows;

namespace Example
{
    // The main menu: MainMenuManager with the menu's buttons, labels and clouds, and the windows it opens.
    public static class MainMenuScene
    {
        /// <summary>
        /// This value is what Extras receives from this scene.
        /// </summary>
        public const string InMainMenu = "_InMainMenu";

        public static void Build()
        {
            var windows = Manager();
            var menu = Obj("MainMenu").AddComponent<MainMenuManager>();
            menu.windowManager = windows;
            var root = menu.gameObject;

            var sky = Obj("Sky", root);
            for (int i = 1; i <= 4; i++)
            {
                var cloud = Sprite(sky, "Cloud" + i, "cloud_" + i).gameObject.AddComponent<SkyCloud>();
                cloud.index = i;
                cloud.cloudSprite = cloud.GetComponent<tk2dSprite>();
                cloud.cloudAtlas = cloud.GetComponent<tk2dSpriteCollectionData>();
                // Cloud i sits at x −500i, y 200 + 100i, so cloud 1 is at (−500, 300) and cloud 4
                // is at (−2000, 600).
                cloud.transform.localPosition = new Vector3(-500 * i, 200 + 100 * i, 0);
            }
            Scenes.Set(menu, "gameNameText", Label(root, "GameName").gameObject);
            var welcome = Add<TMPro.TextMeshProUGUI>(root, "WelcomeLabel");
            // The WelcomeLabel points back at the text mesh on its own object.
            welcome.gameObject.AddComponent<WelcomeLabel>()._label = welcome;
            Scenes.Set(menu, "welcomeLabel", welcome.gameObject);
            var copyright = Label(root, "Copyright");
            copyright.gameObject.AddComponent<CopyrightText>().copyrightText = copyright;

            var panel = Obj("BottomPanel", root);
            Scenes.Set(menu, "bottomPanelAnim", panel.AddComponent<Animation>());
            Button(menu, "Play", "MoveToMap", panel);
            Scenes.Set(menu, "profilesButton", Button(menu, "Players", "OpenPlayerPanel", panel).gameObject);
            Button(menu, "Settings", "OpenSettingsPanel", panel);
            Scenes.Set(menu, "trophyButton", Button(menu, "Trophies", "OpenAchievementsPanel", panel).gameObject);
            var extras = Sprite(panel, "Extras", "btn_extras").gameObject.AddComponent<ShowWndButton>();
            extras.wndName = "ExtrasPanel";
            // The Extras button is a ShowWndButton naming "ExtrasPanel". Its click goes to its own
            // handler, not to MainMenuManager.
            Item(extras, extras, "HandleOnButtonClickInMainMenu");
            Scenes.Set(menu, "exitButton", Button(menu, "Quit", "OnButtonQuit_Click", panel).gameObject);

            Sprite(root, "CollectorsEdition", "ce_badge").gameObject.AddComponent<OffStandartEdition>();
            var ourGames = Sprite(root, "OurGames", "btn_our_games").gameObject.AddComponent<OurGames>();
            Item(ourGames, ourGames, "OpenOurGames");
            Placeholders(Obj("Publisher", root).AddComponent<MPCbutton>().gameObject);
            Scenes.Set(menu, "shadowScene", Sprite(root, "SceneShadow", "black", Color.black));

            // The windows are added in this order, and List comes last so that it sees all of
            // them.
            Players(windows);
            NewPlayer(windows);
            Confirm(windows);
            Message(windows);
            Settings(windows);
            Achievements(windows);
            Extras(windows, InMainMenu);
            List(windows);
        }

        // Six rows of names (the selected one with its border), New, Delete and OK.
        static void Players(wqWindowManager manager)
        {
            var window = Window<PlayersPanel>(manager, "PlayersPanel");
            window.playersElements = new List<tk2dTextMesh>();
            window.elementsBorders = new List<GameObject>();
            // There is one row per id up to Player.MAX_IDS. Row i sits at y 250 − 60i, so row 1 is
            // at 190 and each row after it is 60 lower. Both lists gain one entry per row, so
            // their indices line up.
            for (int i = 1; i <= Player.MAX_IDS; i++)
            {
                var row = Label(window.gameObject, "Player" + i);
                row.transform.localPosition = new Vector3(0, 250 - 60 * i, 0);
                // Clicking any row goes to the window's OnPlayerElement_Clicked.
                Item(row, window, "OnPlayerElement_Clicked");
                window.playersElements.Add(row);
                window.elementsBorders.Add(Sprite(row.gameObject, "Selected", "player_border").gameObject);
            }
            // New and Delete are kept on the window, but OK is not.
            Scenes.Set(window, "buttonNew", SpriteButton(window, "New", "OnButtonCreate_Clicked"));
            Scenes.Set(window, "buttonDelete", SpriteButton(window, "Delete", "OnButtonDelete_Clicked"));
            Button(window, "OK", "OnButtonOk_Clicked");
        }
    }
}

/*
 * Builds the meta map scene (levels 1-50) and the bonus map scene (51-60) with one routine; the
 * two differ only in level range, scene tag and the name of the button that switches maps. Build
 * creates the MetaMapManager and the windows on its window manager first, then the level spots and
 * decorations, which share one map atlas. It then adds the bottom panel, the store buttons and the
 * loading overlay, and wires them to manager methods named by string. Fields the code cannot
 * assign directly are filled through Scenes.Set by field name.
 */
using TimeManagerEngine;
using UnityEngine;
using static Example.SceneBuilder;
using static Example.Windows;

namespace Example
{
    // The meta map (levels 1-50) and the bonus map (51-60): level spots, decorations, the bottom panel and the windows.
    public static class MetaMapScene
    {
        public static void BuildMetaMap()
        {
            // The main map's switch button is "NextMap", and the bonus map's is "PrevMap".
            Build(1, 50, CurrentScene.MetaMap, "NextMap");
        }

        public static void BuildSecondaryMetaMap()
        {
            Build(51, 60, CurrentScene.SecondaryMetaMap, "PrevMap");
        }

        static void Build(int first, int last, CurrentScene scene, string mapButtonName)
        {
            // The manager comes first, because its window manager holds the windows and later
            // buttons call its methods by name, such as "MoveToGame".
            var manager = Obj("MetaMapManager").AddComponent<MetaMapManager>();
            var windows = manager.windowManager = Manager();
            Settings(windows);
            Achievements(windows);
            Extras(windows, "");
            Confirm(windows);
            LockMessage(windows);
            UnlockLevels(windows);
            List(windows);

            var map = Obj("Map");
            // One atlas is created per map and handed to every spot, so all spots draw from the
            // same collection.
            var atlas = map.AddComponent<tk2dSpriteCollectionData>();
            manager.selectEffect = Sprite(map, "SelectEffect", "select_effect").gameObject;
            // Both bounds are inclusive, so 1..50 gives 50 spots and 51..60 gives 10.
            for (int level = first; level <= last; level++)
                LevelSpot(map, atlas, level, first);
            // One decoration for every fifth level, starting at first + 4: levels 5, 10 … 50 on
            // the main map (ten), and 55 and 60 on the bonus map (two).
            for (int level = first + 4; level <= last; level += 5)
                Decoration(map, level);

            var panel = Obj("BottomPanel");
            Scenes.Set(manager, "bottomPanelAnim", panel.AddComponent<Animation>());
            Button(manager, "Menu", "MoveToMainMenu", panel);
            Button(manager, "Play", "MoveToGame", panel);
            Button(manager, "Settings", "OpenSettingsPanel", panel);
            Button(manager, "Extras", "OpenExtrasPanel", panel);
            Scenes.Set(manager, "trophyButton", Button(manager, "Trophies", "OpenAchievementsPanel", panel).gameObject);
            // The unlock button opens a window by its name, which must match the name UnlockLevels
            // gives at 753.
            var unlock = Sprite(panel, "Unlock", "btn_unlock").gameObject.AddComponent<ShowWndButton>();
            unlock.wndName = "UnlockLevelsPanel";
            Item(unlock, unlock, "HandleOnButtonClick");
            var next = Obj(mapButtonName, panel).AddComponent<DDNextMetaMapButton>();
            next.tk2dSpriteButton = SpriteButton(next, "Button", "HandleOnButtonClick");
            next.tk2dUIItem = next.tk2dSpriteButton.uiItem;
            // Tells the switch button which map it sits on.
            next._currentScene = scene;
            next.disabledGameObject = Sprite(next.gameObject, "Lock", "lock").gameObject;

            // The store buttons and their labels hang under the manager itself, not under the
            // bottom panel.
            manager.m_BuyButton = SpriteButton(manager, "Buy", "OnButtonBuy_Clicked");
            manager.m_BuyButtonLabel = Label(manager.m_BuyButton.gameObject, "Label", "Buy the full game");
            manager.m_RestoreButton = SpriteButton(manager, "Restore", "OnButtonRestore_Clicked");
            manager.m_RestoreButtonLabel = Label(manager.m_RestoreButton.gameObject, "Label", "Restore purchases");
            Scenes.Set(manager, "shadowScene", Sprite(manager.gameObject, "ShadowScene", "shadow", Color.black));
            manager.m_ShadowBack = Hidden(manager, "LoadingShadow");
            manager.m_SpriteAnim = Hidden(manager, "LoadingSpinner");
        }

        // A spot, its sprite from the map atlas, a flag and three stars; ten to a row.
        static void LevelSpot(GameObject map, tk2dSpriteCollectionData atlas, int level, int first)
        {
            var button = Add<MapLevelButton>(map, "Level" + level.ToString("00"));
            // Ten spots to a row, with integer division picking the row. Level 23 on the main map
            // is index 22, so x = 2 × 120 = 240 and y = 2 × 150 = 300; level 51 on the bonus map
            // sits at 0, 0.
            button.transform.localPosition = new Vector3((level - first) % 10 * 120f, (level - first) / 10 * 150f, 0f);
            button.levelNum = level;
            button.mapButtonAtlas = atlas;
            button.buttonSprite = button.gameObject.AddComponent<tk2dSprite>();
            button.buttonSprite.SetSprite(atlas, "spot_1");
            Item(button, button, null);
            button.btnCollider = button.gameObject.AddComponent<BoxCollider>();
            button.btnRenderer = button.gameObject.AddComponent<MeshRenderer>();
            button.road = Sprite(button.gameObject, "Road", "road").gameObject;
            button.flag = Sprite(button.gameObject, "Flag", "flag").gameObject;
            button.starsGroup = Obj("Stars", button.gameObject);
            // Always three stars, named Star1 to Star3.
            button.stars = new GameObject[3];
            for (int i = 0; i < 3; i++)
                button.stars[i] = Sprite(button.starsGroup, "Star" + (i + 1), "star").gameObject;
        }

        // A decoration that comes alive once its level is opened: a looping clip on its Animation.
        static void Decoration(GameObject map, int level)
        {
            var decoration = Add<MapEnvironmentObject>(map, "Decoration" + level.ToString("00"));
            decoration.levelNum = level;
            decoration.envObject = Obj("Art", decoration.gameObject, false);
            decoration.anim = decoration.gameObject.AddComponent<Animation>();
            var idle = GamePrefabs.Clip("idle", 2f);
            // A 2-second clip with no events, set to loop so the animation keeps playing once
            // started.
            idle.wrapMode = WrapMode.Loop;
            decoration.anim.AddClip(idle, "idle");
        }

        static void LockMessage(wqWindowManager windows)
        {
            var window = Window<LockMessagePanel>(windows, "LockMessagePanel");
            Scenes.Set(window, "textTitle", Label(window.gameObject, "Title", "Bonus levels"));
            // The 50 in this text matches the main map's last level passed at 658.
            Scenes.Set(window, "textBody", Label(window.gameObject, "Body", "Open all 50 levels of the map to reach the bonus map."));
            Button(window, "OK", "OnButtonClick_Ok");
        }

        static void UnlockLevels(wqWindowManager windows)
        {
            var window = Window<UnlockLevelsPanel>(windows, "UnlockLevelsPanel");
            var go = window.gameObject;
            window.unlockLevelsLabel = Label(go, "UnlockLabel", "Watch a video to open the next level, or buy the full game");
            window.noAdvertisementLabel = Label(go, "NoAdvertisementLabel", "No video to show right now");
            window.noInternetLabel = Label(go, "NoInternetLabel", "No internet connection");
            window.m_BuyButton = SpriteButton(window, "Buy", "OnButtonBuy_Clicked");
            window.m_BuyLabel = Label(window.m_BuyButton.gameObject, "Label", "Buy the full game");
            window.m_BuyAnim = Add<tk2dSpriteAnimator>(window.m_BuyButton.gameObject, "Spinner");
            window.m_PlayButton = SpriteButton(window, "PlayVideo", "OnButtonVideo_Clicked");
            window.m_PlayIcon = Sprite(window.m_PlayButton.gameObject, "Icon", "icon_video");
            window.m_PlayAnim = Add<tk2dSpriteAnimator>(window.m_PlayButton.gameObject, "Spinner");
            Button(window, "Close", "OnButtonClose_Clicked");
            // Same overlay pair as the manager's at 707: a shadow and a spinner under the window,
            // hidden until needed.
            window.m_ShadowBack = Hidden(window, "LoadingShadow");
            window.m_SpriteAnim = Hidden(window, "LoadingSpinner");
        }

        // A part of the loading overlay the store handlers fade in: hidden until then.
        static tk2dSprite Hidden(Component parent, string name)
        {
            var sprite = Sprite(parent.gameObject, name, null);
            // Deactivated right after creation, so the overlay stays out of sight and out of the
            // show listing until it is switched on.
            sprite.gameObject.SetActive(false);
            return sprite;
        }
    }
}

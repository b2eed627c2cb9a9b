/*
 * Builds a scene's window hierarchy in code: a manager object with its overlay camera,
 * click-catching shadow and fade clips, then one inactive window per panel, whose tk2d buttons,
 * toggles, sliders and labels send handler method names to the window component. Manager has to
 * run before any window builder, because Window finds the ShowClip and HideClip children by name.
 * List has to run after every builder, because it collects the windows that exist at that moment
 * and moves every descendant onto layer 5. The piece builders stack on each other: Button is
 * Sprite plus Item, and SpriteButton and Toggle both start from Button.
 */
using System;
using System.Linq;
using TimeManagerEngine;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using static Example.SceneBuilder;

namespace Example
{
    // The windows the main menu, the meta maps and the level share, each built into a given window manager,
    // and the tk2d pieces they are made of. A button's target and method name are the ones its handler carries.
    public static class Windows
    {
        // Unity's built-in layer of the user interface: the windows are on it.
        public const int UiLayer = 5;

        // The scene's window manager (also its wqSingleWindowManager), the camera that draws its windows over the scene,
        // its shadow (with the screen-wide collider that takes the clicks meant for what it covers) and the fade clips.
        public static wqWindowManager Manager(string name = "Windows")
        {
            var root = Obj(name);
            var manager = root.AddComponent<wqWindowManager>();
            // Assigning wndManager here means the singleton's DoAwake keeps this manager, since it
            // only falls back to GetComponent and then FindObjectOfType when the field is null.
            root.AddComponent<wqSingleWindowManager>().wndManager = manager;
            Add<Camera>(root, "Camera", camera =>
            {
                camera.orthographic = true;
                // A half-height of 540 makes the view 1080 units tall, so on a 16:9 screen it
                // matches the 1920x1080 shadow collider.
                camera.orthographicSize = 540f;
                camera.transform.localPosition = new Vector3(0f, 0f, -1000f);
                // Depth 1 draws after a depth-0 scene camera, and clearing only depth keeps that
                // camera's image under the windows.
                camera.depth = 1f;
                camera.clearFlags = CameraClearFlags.Depth;
                // 1 << 5 is 32, so this camera renders only objects that List has put on the UI
                // layer.
                camera.cullingMask = 1 << UiLayer;
            });
            // The shadow starts fully transparent (alpha 0).
            manager.shadow = Sprite(root, "Shadow", "shadow", new Color(0, 0, 0, 0)).gameObject;
            manager.shadow.AddComponent<BoxCollider>().size = new Vector3(1920f, 1080f, 0f);
            manager.shadow.SetActive(false);
            // The two clips ramp alpha from 0 to 1 and from 1 to 0 over 0.2 seconds. Window looks
            // them up by these child names, so the names must match.
            Add<wqCustomClip>(root, "ShowClip", c => c.AlphaValue = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.2f, 1)));
            Add<wqCustomClip>(root, "HideClip", c => c.AlphaValue = new AnimationCurve(new Keyframe(0, 1), new Keyframe(0.2f, 0)));
            return manager;
        }

        // Once the windows are built: the manager's list, in the order they were built; all of it on the UI layer.
        public static void List(wqWindowManager manager)
        {
            // includeInactive is true because every window is built inactive. The list comes back
            // in hierarchy order, which is the order the builders ran.
            Scenes.Set(manager, "windows", manager.GetComponentsInChildren<wqWindow>(true));
            Placeholders(manager.gameObject);
            // Only objects that exist now get the layer, so anything created after this call stays
            // off the UI camera's mask.
            foreach (var part in manager.GetComponentsInChildren<Transform>(true))
                part.gameObject.layer = UiLayer;
        }

        // A window, inactive until its manager shows it, fading through its opacity adapter.
        public static T Window<T>(wqWindowManager manager, string name) where T : wqWindow
        {
            var window = Obj(name, manager.gameObject, false).AddComponent<T>();
            window.gameObject.AddComponent<tk2dOpacityAdapter>();
            // If Manager has not built the clips, Find returns null and GetComponent throws a
            // NullReferenceException.
            Scenes.Set(window, "animShowClip", manager.transform.Find("ShowClip").GetComponent<wqCustomClip>());
            Scenes.Set(window, "animHideClip", manager.transform.Find("HideClip").GetComponent<wqCustomClip>());
            return window;
        }

        public static void Confirm(wqWindowManager manager)
        {
            var window = Window<ConfirmPanel>(manager, "ConfirmPanel");
            Texts(window, "textTitle", "textBody");
            Button(window, "Yes", "OnButtonClick_Yes");
            Button(window, "No", "OnButtonClick_No");
        }

        public static void Message(wqWindowManager manager)
        {
            var window = Window<MessagePanel>(manager, "MessagePanel");
            Texts(window, "textTitle", "textBody");
            Button(window, "OK", "OnButtonClick_Ok");
        }

        public static void NewPlayer(wqWindowManager manager)
        {
            var window = Window<NewPlayerPanel>(manager, "NewPlayerPanel");
            // The input's own click item targets the input itself with no click method, while the
            // input reports to the window through its sendMessageTarget.
            var input = Sprite(window.gameObject, "Name", "input_field").gameObject.AddComponent<tk2dUITextInput>();
            input.uiItem = Item(input, input, null);
            input.sendMessageTarget = window.gameObject;
            input.inputLabel = Label(input.gameObject, "Text");
            input.emptyDisplayLabel = Label(input.gameObject, "Hint");
            Scenes.Set(window, "nameInput", input);
            Button(window, "OK", "OnButtonOk_Clicked");
            // SpriteButton returns the tk2dSpriteButton, which is stored in the window's
            // cancelButton field.
            Scenes.Set(window, "cancelButton", SpriteButton(window, "Cancel", "OnButtonCancel_Clicked"));
        }

        // Settings with its credits window; a fullscreen change shows the reload overlay (hideElement, DDReloader).
        public static SettingsPanel Settings(wqWindowManager manager)
        {
            var window = Window<SettingsPanel>(manager, "SettingsPanel");
            window.windowManager = manager;
            window.soundButton = SpriteButton(window, "Sound", "OnButtonSound_Clicked");
            window.soundSlider = Slider(window, "SoundSlider", "OnSliderSound_ValueChanged");
            window.musicButton = SpriteButton(window, "Music", "OnButtonMusic_Clicked");
            window.musicSlider = Slider(window, "MusicSlider", "OnSliderMusic_ValueChanged");
            window.fullScreenToggle = Toggle(window, "Fullscreen", "OnToggleFullscreen_Toggle");
            window.systemCursorToggle = Toggle(window, "SystemCursor", "OnToggleSystemCursor_Changed");
            window.higthComplexityToggle = Toggle(window, "ExpertMode", "OnToggleHigthComplexity_Toggle");
            window.m_ShowCreditsEvent = new UnityEvent();
            window.m_ShowCreditsEvent.AddListener(() => manager.ShowWnd("CreditsPanel"));
            Button(window, "Credits", "OnButtonCredits_Clicked");
            Button(window, "OK", "OnButtonOk_Clicked");
            Button(window, "Decline", "OnButtonDecline_Clicked");
            // The credits window is built right after Settings, so List orders it directly after
            // SettingsPanel.
            Button(Window<CreditsPanel>(manager, "CreditsPanel"), "OK", "OnButtonOk_Clicked");

            // The reloader is a child of the manager and starts inactive. It shares the settings
            // window's fullscreen toggle.
            var reloader = Obj("Reloader", manager.gameObject, false).AddComponent<DDay.DDReloader>();
            reloader.fullScreenToggle = window.fullScreenToggle;
            reloader.windowManager = manager;
            // The settings window's hideElement is the Animation component on the reloader's
            // object.
            window.hideElement = reloader.gameObject.AddComponent<Animation>();
            // The reloader's OK sprite sends "Reload" to the reloader rather than to a window.
            Item(Sprite(reloader.gameObject, "OK", "btn_ok"), reloader, "Reload");
            return window;
        }

        // A trophy per achievement (earned or "_dis"); pressing one shows its description, letting go hides it.
        public static void Achievements(wqWindowManager manager)
        {
            var window = Window<AchievementsPanel>(manager, "AchievementsPanel");
            var atlas = window.gameObject.AddComponent<tk2dSpriteCollectionData>();
            // The list holds every enum value except MAX, in the order Enum.GetValues returns
            // them. The list's index is used as the grid position.
            var types = Enum.GetValues(typeof(AchievementType)).Cast<AchievementType>().Where(t => t != AchievementType.MAX).ToList();
            foreach (var type in types)
            {
                int i = types.IndexOf(type);
                // Passing null as the sprite makes Sprite use the lowercased enum name as the
                // sprite name.
                var trophy = Sprite(window.gameObject, type.ToString(), null).gameObject.AddComponent<AchievementElement>();
                // The trophies sit in a grid of six columns, 150 units apart. For i = 7: column 7
                // % 6 = 1 and row 7 / 6 = 1, giving (1*150-375, 225-150) = (-225, 75). Column 0 is
                // at -375 and column 5 at 375.
                trophy.transform.localPosition = new Vector3(i % 6 * 150 - 375, 225 - i / 6 * 150, 0);
                trophy.type = type;
                trophy.trophieAtlas = atlas;
                trophy.trophieSprite = trophy.GetComponent<tk2dSprite>();
                // Trophies 0–11, the first two rows, get an offset direction of 1, and every later
                // trophy gets -1.
                trophy.offsetDirection = i < 12 ? 1 : -1;
                // A null click method leaves clicks silent, so only the down and release messages
                // reach the trophy.
                var item = Item(trophy, trophy, null);
                item.SendMessageOnDownMethodName = "OnButtonAchievement_Down";
                item.SendMessageOnReleaseMethodName = "OnButtonAchievement_Up";
            }
            var description = Obj("Description", window.gameObject).AddComponent<AchievementDescription>();
            description.panel = Sprite(description.gameObject, "Panel", "description_bg").gameObject;
            description.titleLabel = Label(description.panel, "Title");
            description.bodyLabel = Label(description.panel, "Body");
            Button(window, "OK", "OnButtonOk_Clicked");
        }

        // The extras and the windows they open; suffix "_InMainMenu" picks the handlers that use MainMenuManager.
        public static void Extras(wqWindowManager manager, string suffix)
        {
            var window = Window<ExtrasPanel>(manager, "ExtrasPanel");
            // The names are used as written. With suffix "_InMainMenu", Art sends
            // "OnButtonClick_Art_InMainMenu", and with an empty suffix it sends
            // "OnButtonClick_Art".
            foreach (var name in new[] { "Art", "Music", "Guides", "Cansel" })
                Button(window, name, "OnButtonClick_" + name + suffix);
            Art(manager, "ArtPanel", "art_", suffix);

            var music = Window<MusicPanel>(manager, "MusicPanel");
            music.container = Obj("Tracks", music.gameObject).AddComponent<RectTransform>();
            // The track template has a play/pause button with blank sprites and a text label
            // carrying a LocalizationItem.
            music.extrasMusicPrefab = Prefab("Track", track =>
            {
                var play = track.AddComponent<ExtrasMusicButton>();
                play.playSprite = Blank("btn_play");
                play.pauseSprite = Blank("btn_pause");
                UiButton(track, "Play");
                Add<Text>(track, "Label").gameObject.AddComponent<LocalizationItem>();
            });
            Button(music, "OK", "OnButtonClick_Ok" + suffix);
            Art(manager, "GuidesPanel", "guide_", suffix);
        }

        // An image gallery (the art, and the guides): left and right (UI buttons) and OK.
        static void Art(wqWindowManager manager, string name, string images, string suffix)
        {
            var window = Window<ArtPanel>(manager, name);
            // Range(1, 3) yields 1, 2 and 3, so the prefix "art_" gives "art_1", "art_2" and
            // "art_3".
            window.images = Enumerable.Range(1, 3).Select(i => Blank(images + i)).ToList();
            window.currentImage = Add<Image>(window.gameObject, "Image");
            window.LeftButton = UiButton(window.gameObject, "Left");
            window.RightButton = UiButton(window.gameObject, "Right");
            Button(window, "OK", "OnButtonClick_Ok" + suffix);
        }

        // ---- pieces ----

        public static tk2dSprite Sprite(GameObject parent, string name, string sprite, Color? color = null)
        {
            return Add<tk2dSprite>(parent, name, s =>
            {
                // A null sprite name falls back to the object's lowercased name, so "Panel" would
                // use the sprite "panel".
                s.SetSprite(sprite ?? name.ToLowerInvariant());
                s.color = color ?? Color.white;
            });
        }

        public static tk2dTextMesh Label(GameObject parent, string name, string text = "")
        {
            return Add<tk2dTextMesh>(parent, name, t => t.text = text);
        }

        // The clickable part of a control, sending method (if any) to target; every tk2d button clicks audibly.
        public static tk2dUIItem Item(Component on, Component target, string method)
        {
            var item = on.gameObject.AddComponent<tk2dUIItem>();
            item.sendMessageTarget = target.gameObject;
            // A null method is stored as an empty string, so the item has no click method to send.
            item.SendMessageOnClickMethodName = method ?? "";
            // Every item, including inputs, sliders and trophies, also gets a ButtonSound.
            on.gameObject.AddComponent<ButtonSound>();
            return item;
        }

        public static tk2dUIItem Button(Component target, string name, string method, GameObject parent = null)
        {
            // The sprite name is "btn_" plus the lowercased name, so "OK" uses "btn_ok" and
            // "Cancel" uses "btn_cancel". The sprite goes under parent when one is given, but the
            // click still goes to target.
            return Item(Sprite(parent ?? target.gameObject, name, "btn_" + name.ToLowerInvariant()), target, method);
        }

        // A button with a sprite per state: "btn_x", "btn_x_dis" (takes no clicks), "btn_x_off" (mute), "btn_x_on".
        public static tk2dSpriteButton SpriteButton(Component target, string name, string method)
        {
            var item = Button(target, name, method);
            var button = item.gameObject.AddComponent<tk2dSpriteButton>();
            button.uiItem = item;
            button.sprite = item.GetComponent<tk2dSprite>();
            // The suffixed names are built from the name of the sprite that SetSprite actually
            // set. For "Sound" they are btn_sound_dis, btn_sound_off and btn_sound_on.
            button.normalSpriteName = button.sprite.CurrentSprite.name;
            button.disabledSpriteName = button.normalSpriteName + "_dis";
            button.muteSpriteName = button.normalSpriteName + "_off";
            button.selectingSpriteName = button.normalSpriteName + "_on";
            return button;
        }

        public static tk2dUIToggleButton Toggle(Component target, string name, string method)
        {
            // The item gets no click method because the toggle sends its own toggle message to the
            // same target.
            var item = Button(target, name, null);
            var toggle = item.gameObject.AddComponent<tk2dUIToggleButton>();
            toggle.uiItem = item;
            toggle.sendMessageTarget = target.gameObject;
            toggle.SendMessageOnToggleMethodName = method;
            // The check_on and check_off sprites are children of the toggle, and their objects are
            // the toggle's on and off states.
            toggle.onStateGO = Sprite(item.gameObject, "On", "check_on").gameObject;
            toggle.offStateGO = Sprite(item.gameObject, "Off", "check_off").gameObject;
            return toggle;
        }

        public static tk2dUIScrollbar Slider(Component target, string name, string method)
        {
            var bar = Sprite(target.gameObject, name, "slider_bar").gameObject.AddComponent<tk2dUIScrollbar>();
            // The bar's item targets the bar itself with no click method, and the scroll value
            // goes to the window through SendMessageOnScrollMethodName.
            bar.uiItem = Item(bar, bar, null);
            bar.sendMessageTarget = target.gameObject;
            bar.SendMessageOnScrollMethodName = method;
            return bar;
        }

        // A UI button drawn by its image.
        public static Button UiButton(GameObject parent, string name)
        {
            // The Image is added to the button's object and assigned as the button's image, so the
            // button has a graphic to draw.
            return Add<Button>(parent, name, b => b.image = b.gameObject.AddComponent<Image>());
        }

        // Title and body labels into the window's text fields of these names.
        static void Texts(Component window, string title, string body)
        {
            // The labels are named "Title" and "Body" whatever field names are given, and the
            // labels are set into the fields named by title and body.
            Scenes.Set(window, title, Label(window.gameObject, "Title"));
            Scenes.Set(window, body, Label(window.gameObject, "Body"));
        }

        // A blank image, as the scene's art asset.
        public static UnityEngine.Sprite Blank(string name)
        {
            // The asset is a 1x1 texture named after the asset, with a full-texture rect and its
            // pivot at the bottom-left corner (Vector2.zero).
            return UnityEngine.Sprite.Create(new Texture2D(1, 1) { name = name }, new Rect(0, 0, 1, 1), Vector2.zero);
        }
    }
}

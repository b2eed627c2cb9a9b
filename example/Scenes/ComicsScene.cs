/*
 * Builds one comic's scene from its name. A ComicsManager is wired to a window manager that gets
 * the new-player and list windows. Three panel sprites are laid side by side under one holder, and
 * the closing text goes on the last panel. A bottom panel holds the Next button that calls the
 * manager, and a black shadow sprite sits over the scene.
 */
using TimeManagerEngine;
using UnityEngine;
using static Example.SceneBuilder;

namespace Example
{
    // A comic: its panels side by side, a screen wide each, in a holder that Next scrolls.
    public static class ComicsScene
    {
        public static readonly string[] Names =
            { "Comics01", "Comics02", "Comics03", "Comics04", "Comics05", "Comics06", "Comics07", "SecondaryComics01" };

        /// <summary>
        /// This is the gap between panel origins: panel i sits at i × 1600, so the third panel is
        /// at x 3200.
        /// </summary>
        public const float PanelWidth = 1600f;

        public static void Build(string name)
        {
            var manager = Obj("ComicsManager").AddComponent<ComicsManager>();
            var windows = Windows.Manager();
            Windows.NewPlayer(windows);
            Windows.List(windows);
            Scenes.Set(manager, "windowManager", windows);

            var holder = Obj("Panels");
            var panels = new GameObject[3];
            for (int i = 0; i < panels.Length; i++)
            {
                // The sprite name is the comic name lower-cased plus the panel's 1-based number,
                // so "Comics03" gives "comics03_1" to "comics03_3".
                panels[i] = Windows.Sprite(holder, "Panel" + (i + 1), name.ToLowerInvariant() + "_" + (i + 1)).gameObject;
                panels[i].transform.localPosition = new Vector3(i * PanelWidth, 0f, 0f);
            }
            Scenes.Set(manager, "panelsHolder", holder);
            Scenes.Set(manager, "panels", panels);
            // The label sits on the last panel (index Length − 1, here 2), so it is seen only once
            // the holder has scrolled to the end.
            Scenes.Set(manager, "lastTextMesh", Windows.Label(panels[panels.Length - 1], "Text", "The end of the chapter"));

            var bottom = Obj("BottomPanel");
            Scenes.Set(manager, "bottomPanelAnim", bottom.AddComponent<Animation>());
            Windows.Button(manager, "Next", "OnButton_Next", bottom);
            Scenes.Set(manager, "shadowScene", Windows.Sprite(manager.gameObject, "ShadowScene", "shadow", Color.black));
        }
    }
}

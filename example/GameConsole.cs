/*
 * Runs the game without a screen, driven by typed commands. Start wraps every registered scene
 * builder so that loading a scene first prints a "[scene name]" line, then loads the first scene
 * and runs CommandTime of frames. Execute splits each line into a command word and the rest. Most
 * commands find a UI component by path, act on it, then run CommandTime of frames; wait runs its
 * own length, show runs one frame, and quit runs none. Path lookups go through Find, and Item and
 * Pointed print why a target is missing and return null, so the ?. calls do nothing. Finished is
 * set by quit or by Host.QuitRequested, and the caller stops reading when it is set.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;

namespace Example
{
    // Reads the typed commands, runs the frames after each and prints what the player would see.
    public class GameConsole
    {
        /// <summary>
        /// Seconds of game time run after each acting command, so what a click starts has time to
        /// play out before the next line is read.
        /// </summary>
        public const float CommandTime = 0.5f;

        readonly TextWriter output;

        public bool Finished { get; private set; }

        public GameConsole(TextWriter output)
        {
            this.output = output;
        }

        public void Start()
        {
            Scenes.Register();
            // Loops over a copy of the keys, because each entry is replaced inside the loop and a
            // dictionary's live key collection cannot be enumerated while it is changed.
            foreach (var name in new System.Collections.Generic.List<string>(Host.Scenes.Keys))
            {
                var build = Host.Scenes[name];
                // Each pass keeps its own build and name, so every wrapper prints its own scene's
                // marker and then calls the builder it replaced.
                Host.Scenes[name] = () => { output.WriteLine("[scene " + name + "]"); build(); };
            }
            Host.LoadScene(Scenes.First);
            Host.Run(CommandTime);
        }

        public void Execute(string line)
        {
            line = line.Trim();
            if (line.Length == 0)
                return;
            // Splits at the first space, so "click Menu/Play" gives command "click" and rest
            // "Menu/Play", and a bare "show" gives rest "".
            int space = line.IndexOf(' ');
            string command = space < 0 ? line : line.Substring(0, space);
            string rest = space < 0 ? "" : line.Substring(space + 1).Trim();
            switch (command)
            {
                case "click":
                    Click(rest);
                    Host.Run(CommandTime);
                    break;
                case "drag":
                    // Splits at the last space, so the path may hold spaces: "drag Options/Music
                    // Bar 0.25" gives path "Options/Music Bar" and value 0.25.
                    int at = rest.LastIndexOf(' ');
                    if (at < 0)
                    {
                        output.WriteLine("drag takes a path and a value: " + line);
                        break;
                    }
                    Item<tk2dUIScrollbar>(rest.Substring(0, at))?.SimulateDrag(float.Parse(rest.Substring(at + 1), CultureInfo.InvariantCulture));
                    Host.Run(CommandTime);
                    break;
                case "press":
                    // A press goes through Pointed, so an item with a collider from a camera drawn
                    // above its own in front of it is not pressed.
                    Pointed(rest)?.SimulatePress();
                    Host.Run(CommandTime);
                    break;
                case "hover":
                    int on = rest.LastIndexOf(' ');
                    if (on < 0)
                    {
                        output.WriteLine("hover takes a path and on or off: " + line);
                        break;
                    }
                    // Any word other than "on" counts as off. Hover off uses Item, not Pointed, so
                    // the pointer can leave an item even while something covers it.
                    if (rest.Substring(on + 1) == "on")
                        Pointed(rest.Substring(0, on))?.SimulateHover(true);
                    else
                        Item<tk2dUIItem>(rest.Substring(0, on))?.SimulateHover(false);
                    Host.Run(CommandTime);
                    break;
                case "release":
                    Item<tk2dUIItem>(rest)?.SimulateRelease();
                    Host.Run(CommandTime);
                    break;
                case "type":
                    int split = rest.IndexOf(' ');
                    // The first word is the path and everything after it is the text, spaces
                    // included; with no text, "" is typed.
                    Type(split < 0 ? rest : rest.Substring(0, split), split < 0 ? "" : rest.Substring(split + 1));
                    Host.Run(CommandTime);
                    break;
                case "key":
                    // The key name is matched without regard to case, so "key escape" sends
                    // KeyCode.Escape.
                    Input.SetKeyDown((KeyCode)Enum.Parse(typeof(KeyCode), rest, true));
                    Host.Run(CommandTime);
                    break;
                case "wait":
                    Host.Run(float.Parse(rest, CultureInfo.InvariantCulture));
                    break;
                case "show":
                    // Runs one frame before printing, so the listing shows the state after that
                    // frame.
                    Host.Frame();
                    output.Write(Show(rest));
                    break;
                case "quit":
                    Finished = true;
                    break;
                default:
                    output.WriteLine("unknown command: " + command);
                    break;
            }
            // Checked after every command, so a click that asks the game to quit ends the read
            // loop too.
            if (Host.QuitRequested)
                Finished = true;
        }

        // Names from the scene root, '/' between; "Name#N" is the Nth (from 1) of the siblings named Name.
        public static GameObject Find(string path)
        {
            // Slashes at either end are dropped, so "/Menu/Play/" and "Menu/Play" find the same
            // object.
            string[] names = path.Trim('/').Split('/');
            int nth;
            string name = Numbered(names[0], out nth);
            var roots = Host.RootObjects.Where(root => root.name == name).Select(root => root.transform);
            // With no #N on the root name, each root of that name is tried in turn until the whole
            // path resolves. "Canvas#2/..." tries only the second root named Canvas.
            foreach (var root in nth > 0 ? roots.Skip(nth - 1).Take(1) : roots)
            {
                var found = root;
                for (int i = 1; found != null && i < names.Length; i++)
                {
                    name = Numbered(names[i], out nth);
                    // Below the root there is no retry: #N picks the Nth child of that name, and
                    // no number (0) means the first. Inactive children are matched too, and
                    // callers check activeInHierarchy.
                    found = found.Cast<Transform>().Where(child => child.name == name).Skip(Math.Max(nth, 1) - 1).FirstOrDefault();
                }
                if (found != null)
                    return found.gameObject;
            }
            return null;
        }

        /// <summary>
        /// Splits at the last '#': "Panel#2" gives "Panel" and 2, and "A#1#3" gives "A#1" and 3. A
        /// tail that is not an integer ("A#b", "A#") leaves the part whole with nth 0.
        /// </summary>
        static string Numbered(string part, out int nth)
        {
            int hash = part.LastIndexOf('#');
            if (hash < 0 || !int.TryParse(part.Substring(hash + 1), out nth))
            {
                nth = 0;
                return part;
            }
            return part.Substring(0, hash);
        }

        /// <summary>
        /// A tk2d item is tried before a UI Button, and a tk2d click passes the same cover test as
        /// press. A Button must also be interactable.
        /// </summary>
        void Click(string path)
        {
            var target = Find(path);
            if (target == null || !target.activeInHierarchy)
            {
                output.WriteLine("nothing to click at " + path);
                return;
            }
            var item = target.GetComponent<tk2dUIItem>();
            var button = target.GetComponent<UnityEngine.UI.Button>();
            if (item != null && item.enabled)
                Pointed(path)?.SimulateClick();
            else if (button != null && button.enabled && button.interactable)
                button.onClick.Invoke();
            else
                output.WriteLine(path + " takes no click");
        }

        // The tk2dUIItem at PATH if tk2d's UI raycast would hand it the pointer: tk2d asks its cameras from the one drawn
        // on top down, and the first whose ray (Physics.RaycastAll through the camera, as Tutorial01 clicks through)
        // meets a collider of its layers takes the pointer; so a camera drawn over the item's own (the windows', with
        // a window's shadow) takes it from the item.
        tk2dUIItem Pointed(string path)
        {
            var item = Item<tk2dUIItem>(path);
            // Only enabled cameras are considered, ordered from the highest depth down, as tk2d
            // asks them.
            var cameras = UnityEngine.Object.FindObjectsOfType<Camera>().Where(camera => camera.enabled).OrderByDescending(camera => camera.depth).ToList();
            // With no enabled camera, the cover test is skipped and the item is returned as found.
            if (item == null || cameras.Count == 0)
                return item;
            // The item's own camera is the highest-depth camera whose culling mask has the item's
            // layer bit; for layer 8 that bit is 1 << 8 = 256.
            var own = cameras.FirstOrDefault(camera => (camera.cullingMask & 1 << item.gameObject.layer) != 0);
            // Falls back to Camera.main when no camera draws the item's layer.
            Vector3 pointer = (own ?? Camera.main).WorldToScreenPoint(item.transform.position);
            // Only cameras above the item's own are tested. With no own camera, TakeWhile never
            // stops, so every camera is tested.
            foreach (var camera in cameras.TakeWhile(camera => camera != own))
            {
                // The nearest hit wins. With no hit, FirstOrDefault yields a default RaycastHit
                // whose collider is null, which the next check relies on.
                var front = Physics.RaycastAll(camera.ScreenPointToRay(pointer), float.PositiveInfinity, camera.cullingMask).OrderBy(hit => hit.distance).FirstOrDefault();
                if (front.collider != null)
                {
                    output.WriteLine(path + " is behind " + front.transform.name);
                    return null;
                }
            }
            return item;
        }

        void Type(string path, string text)
        {
            Item<tk2dUITextInput>(path)?.SimulateTyping(text);
        }

        T Item<T>(string path) where T : Component
        {
            var target = Find(path);
            var item = target == null ? null : target.GetComponent<T>();
            // A component on an inactive object counts as missing, with the same message as a
            // component that is not there.
            if (item == null || !target.activeInHierarchy)
                output.WriteLine("no " + typeof(T).Name + " at " + path);
            return item == null || !target.activeInHierarchy ? null : item;
        }

        /// <summary>
        /// An empty path lists every root of the active scene under a scene header; any other path
        /// lists only that subtree, labelled with the path without its outer slashes.
        /// </summary>
        public static string Show(string path)
        {
            var text = new StringBuilder();
            if (string.IsNullOrEmpty(path))
            {
                text.AppendLine("scene " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
                foreach (var root in Host.RootObjects)
                    Describe(root.transform, root.name, text);
            }
            else
            {
                var target = Find(path);
                if (target == null || !target.activeInHierarchy)
                    text.AppendLine("nothing shown at " + path);
                else
                    Describe(target.transform, path.Trim('/'), text);
            }
            return text.ToString();
        }

        static void Describe(Transform transform, string path, StringBuilder text)
        {
            // Returning here skips the whole subtree, so the children of an inactive or
            // hidden-flagged object are never listed.
            if (!transform.gameObject.activeSelf || transform.gameObject.hideFlags != HideFlags.None)
                return;
            text.Append(path);
            var go = transform.gameObject;
            var mesh = go.GetComponent<tk2dTextMesh>();
            var label = go.GetComponent<UnityEngine.UI.Text>();
            var tmp = go.GetComponent<TMPro.TextMeshProUGUI>();
            var sprite = go.GetComponent<tk2dBaseSprite>();
            var toggle = go.GetComponent<tk2dUIToggleButton>();
            var slider = go.GetComponent<tk2dUIScrollbar>();
            var bar = go.GetComponent<tk2dUIProgressBar>();
            var input = go.GetComponent<tk2dUITextInput>();
            var image = go.GetComponent<UnityEngine.UI.Image>();
            if (mesh != null)
                text.Append(" text=\"" + mesh.text + "\"");
            if (label != null)
                text.Append(" text=\"" + label.text + "\"");
            if (tmp != null)
                text.Append(" text=\"" + tmp.text + "\"");
            if (sprite != null && sprite.CurrentSprite != null)
                text.Append(" sprite=" + sprite.CurrentSprite.name);
            if (toggle != null)
                text.Append(" on=" + toggle.IsOn);
            // "0.##" keeps at most two decimals with no trailing zeros: 0.5 prints "0.5", 0.333
            // prints "0.33" and 1 prints "1".
            if (slider != null)
                text.Append(" value=" + slider.Value.ToString("0.##", CultureInfo.InvariantCulture));
            if (bar != null)
                text.Append(" value=" + bar.Value.ToString("0.##", CultureInfo.InvariantCulture));
            if (input != null)
                text.Append(" input=\"" + input.Text + "\"");
            if (image != null && image.sprite != null)
                text.Append(" image=" + image.sprite.name);
            // Sources on children are filtered out here, so each playing clip is shown only on the
            // line of its own object.
            foreach (var source in go.GetComponentsInChildren<AudioSource>())
                if (source.gameObject == go && source.isPlaying)
                    text.Append(" playing=" + source.clip.name);
            text.AppendLine();
            foreach (Transform child in transform)
                Describe(child, path + "/" + child.name, text);
        }
    }
}

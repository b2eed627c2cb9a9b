/*
 * Maps each scene name to a builder in Host.Scenes and gives the builders reflection and audio
 * helpers. Set writes a field by name, Clip makes a silent mono clip, and ClipEntities pairs each
 * AudioClipId picked by ClipIds with a clip of its own.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using TimeManagerEngine;
using UnityEngine;

namespace Example
{
    // One builder per scene name the game loads.
    public static class Scenes
    {
        public const string First = "Logo";

        public static void Register()
        {
            Host.Scenes[First] = LogoScene.Build;
            Host.Scenes["Loader"] = LoaderScene.Build;
            Host.Scenes["Game_temp"] = GameScene.Build;
            Host.Scenes["MainMenu"] = MainMenuScene.Build;
            Host.Scenes["MetaMap"] = MetaMapScene.BuildMetaMap;
            Host.Scenes["SecondaryMetaMap"] = MetaMapScene.BuildSecondaryMetaMap;
            // Each iteration gets its own comic variable, so every lambda builds its own comic
            // scene.
            foreach (var comic in ComicsScene.Names)
                Host.Scenes[comic] = () => ComicsScene.Build(comic);
        }

        // Sets a serialized field the way the editor would, public or not.
        public static void Set(object target, string field, object value)
        {
            var type = target.GetType();
            FieldInfo info = null;
            // The loop climbs through the base types because GetField on a derived type does not
            // return private fields declared in its base classes; if no type has the field, info
            // stays null and SetValue throws.
            for (; info == null && type != null; type = type.BaseType)
                info = type.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            info.SetValue(target, value);
        }

        // A blank clip of the given length, as a scene's audio asset.
        public static AudioClip Clip(string name, float seconds)
        {
            // The length is given in samples at 44100 Hz and truncated, so 1.5 seconds gives 66150
            // samples.
            return AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false);
        }

        public static List<AudioClipId> ClipIds(string prefix)
        {
            return Enum.GetValues(typeof(AudioClipId)).Cast<AudioClipId>().Where(id => id.ToString().StartsWith(prefix)).ToList();
        }

        public static List<AudioClipEntity> ClipEntities(string prefix, float seconds)
        {
            return ClipIds(prefix)
                .Select(id => new AudioClipEntity { Id = id, TargetAudioClip = Clip(id.ToString(), seconds) })
                .ToList();
        }
    }
}

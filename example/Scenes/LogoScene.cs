/*
 * Builds the first scene. It creates the root singletons and an AudioManager whose clip lists are
 * chosen by id prefix. It adds a camera, the logo and edition-logo renderers, and the version
 * text. Last comes a Loader set to go to "MainMenu" with a delay of 2.
 */
using System.Linq;
using DDay.Localization;
using TimeManagerEngine;
using UnityEngine;
using static Example.SceneBuilder;

namespace Example
{
    // The first scene: the logo, the version label and the singletons kept across scenes; then on to the menu.
    public static class LogoScene
    {
        public static void Build()
        {
            Obj("AppTimer").AddComponent<AppTimer>();
            Obj("ProjectSettings").AddComponent<ProjectSettings>();
            var audio = Obj("AudioManager").AddComponent<AudioManager>();
            // the sounds, and the clips named after their object (dig marks, time machine, devastator, cyclops)
            var sounds = Scenes.ClipEntities("sound_", 1f);
            // The empty-prefix call is filtered down to ids with no underscore. Any id such as
            // "sound_x" or "music_x" is therefore left out of this second batch.
            sounds.AddRange(Scenes.ClipEntities("", 1f).Where(clip => !clip.Id.ToString().Contains("_")));
            Scenes.Set(audio, "soundAudioClipEntities", sounds);
            Scenes.Set(audio, "musicAudioClipEntities", Scenes.ClipEntities("music_", 120f));
            audio.extrasMusicAudioClipEntities = Scenes.ClipEntities("extras_", 120f);
            // The game's music ids are those picked by the "music_world" prefix.
            Scenes.Set(audio, "gameMusicIds", Scenes.ClipIds("music_world"));
            Obj("AnimationsLibsManager").AddComponent<AnimationsLibsManager>();

            var camera = Obj("Main Camera");
            camera.tag = "MainCamera";
            camera.AddComponent<Camera>();

            var logo = Obj("Logo");
            // The logo's renderer is on the same object as the LogoLoader that uses it.
            logo.AddComponent<LogoLoader>().logoRender = logo.AddComponent<MeshRenderer>();
            var editionLogo = Obj("EditionLogo");
            editionLogo.AddComponent<SpriteRenderer>();
            editionLogo.AddComponent<DDLogoLocalization>();

            var version = Obj("Version");
            Obj("Text", version).AddComponent<UnityEngine.UI.Text>();
            // VersionText sits on the parent, while the Text it belongs with is on the "Text"
            // child.
            version.AddComponent<VersionText>();

            var loader = Obj("Loader").AddComponent<Loader>();
            loader.nextScene = "MainMenu";
            loader.delay = 2f;
        }
    }
}

using UnityEngine;

namespace TimeManagerEngine
{
    /// <summary>
    /// Settings of the build, placed with its values in the first scene and kept across scenes.
    /// </summary>
    public class ProjectSettings : wqGlobalSingletonBehaviour<ProjectSettings>
    {
        public bool isTrophiesEnabled = true;
        public bool isCheatEnabled = false;
        public bool showLocalizedGameName = true;
        public bool showVersion = true;
        public bool isIXVOTRA_build = false;
        public string copyright = "Copyright (c) the game's authors. All rights reserved.";
        public Texture2D cursorTexture;
    }
}

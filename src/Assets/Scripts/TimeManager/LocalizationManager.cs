using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace TimeManagerEngine
{
    /// <summary>
    /// Texts of the game by string id, read from the English strings table
    /// StreamingAssets/Localization/strings.tsv (one "key TAB text" a line).
    /// </summary>
    public static class LocalizationManager
    {
        private const string STRINGS_FILE = "strings.tsv";

        private static Dictionary<string, string> strings;

        /// <summary>
        /// Loads the table on first use. An unknown key is returned unchanged, so a missing text
        /// shows its id.
        /// </summary>
        public static string GetLocalizedString(string key)
        {
            if (strings == null)
            {
                Load();
            }

            string text;
            if (strings.TryGetValue(key, out text))
            {
                return text;
            }
            return key;
        }

        private static void Load()
        {
            // Assigned before reading, so if reading fails, later calls get an empty table and
            // return keys without retrying.
            strings = new Dictionary<string, string>();

            string path = Path.Combine(Path.Combine(Application.streamingAssetsPath, "Localization"), STRINGS_FILE);
            string[] lines;
            if (path.Contains("://"))
            {
                // Android keeps the streaming assets inside the app package, where only a request reads them
                WWW request = new WWW(path);
                // Blocks the caller until the request finishes.
                while (!request.isDone)
                {
                }
                // "\r\n" comes first so a Windows line break is not split into an extra empty
                // line.
                lines = request.text.Split(new[] { "\r\n", "\n" }, StringSplitOptions.None);
                request.Dispose();
            }
            else
            {
                lines = File.ReadAllLines(path);
            }
            foreach (string line in lines)
            {
                int tab = line.IndexOf('\t');
                // Skips lines with no tab or an empty key. The text is everything after the first
                // tab, and a repeated key keeps its last line.
                if (tab <= 0)
                {
                    continue;
                }
                strings[line.Substring(0, tab)] = line.Substring(tab + 1);
            }
        }
    }
}

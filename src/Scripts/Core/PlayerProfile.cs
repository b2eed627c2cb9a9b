/*
 * Keeps the whole saved game in one GameData object, read from player_config_v1.dat under
 * Application.persistentDataPath when the static instance is created and written back by Save.
 * Reading goes through BinaryFormatter with a binder that resolves only profile types. A stream
 * that fails with SerializationException is replaced by fresh defaults. GameData holds the global
 * settings plus two name-keyed dictionaries of PlayerData.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

namespace TimeManagerEngine
{
    public class PlayerProfile
    {
        public GameData data = null;

        private static PlayerProfile instance = new PlayerProfile();
        public static PlayerProfile Instance { get { return instance; } }
        public static PlayerProfile I { get { return instance; } }


        private PlayerProfile()
        {
            Load();
        }

        public void Load()
        {
            // With no file, or one rejected with SerializationException, the method falls through
            // to build defaults: volumes at 50, fullscreen on, banner on, and empty player
            // dictionaries.
            if (File.Exists(Application.persistentDataPath + "/player_config_v1.dat"))
            {
                BinaryFormatter bf = new BinaryFormatter();
                bf.Binder = new SaveDataBinder();
                FileStream file = File.Open(Application.persistentDataPath + "/player_config_v1.dat", FileMode.Open);
                try
                {
                    data = (GameData)bf.Deserialize(file);
                    return;
                }
                catch (SerializationException)
                {
                    // a damaged save, or one that holds a type not read back: start as with no save
                }
                finally
                {
                    file.Close();
                }
            }

            data = new GameData();
            data.musicVolume = 50;
            data.soundVolume = 50;
            data.fullscreen = true;
            data.selectedId = "";
            data.isBannerEnabled = true;
            data.ids = new Dictionary<string, PlayerData>();
            data.easy = new Dictionary<string, PlayerData>();
        }

        public void Save()
        {
            BinaryFormatter bf = new BinaryFormatter();
            // File.Create replaces any existing file, so each save writes the full profile.
            FileStream file = File.Create(Application.persistentDataPath + "/player_config_v1.dat");

            bf.Serialize(file, data);
            file.Close();
        }

        // Only the types a saved profile is made of may be read back.
        sealed class SaveDataBinder : SerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                // Type.GetType returns null for a name it cannot resolve, and IsAllowed rejects
                // null, so unknown types also throw.
                var type = Type.GetType(typeName + ", " + assemblyName);
                if (!IsAllowed(type))
                    throw new SerializationException("Unexpected type in save data: " + typeName);
                return type;
            }

            /// <summary>
            /// Arrays are checked by their element type. A generic type passes only if it is in
            /// System.Collections.Generic, is Dictionary, KeyValuePair or has EqualityComparer in
            /// its name, and every type argument also passes. BinaryFormatter stores a Dictionary
            /// together with its comparer. For example, Dictionary&lt;string, PlayerData&gt;
            /// passes, while List&lt;int&gt; does not.
            /// </summary>
            static bool IsAllowed(Type type)
            {
                if (type == null)
                    return false;
                if (type.IsArray)
                    return IsAllowed(type.GetElementType());
                if (type.IsPrimitive || type == typeof(string) || type == typeof(GameData) || type == typeof(PlayerData))
                    return true;
                if (!type.IsGenericType || type.Namespace != "System.Collections.Generic")
                    return false;

                var definition = type.GetGenericTypeDefinition();
                if (definition != typeof(Dictionary<,>) && definition != typeof(KeyValuePair<,>) && !definition.Name.Contains("EqualityComparer"))
                    return false;

                foreach (var argument in type.GetGenericArguments())
                    if (!IsAllowed(argument))
                        return false;
                return true;
            }
        }

    }


    [System.Serializable]
    public class PlayerData
    {
        /// <summary>
        /// Field initializers apply to objects made with new; a deserialized object takes its field
        /// values from the stream, and AddPlayer sets this field false.
        /// </summary>
        public bool isGameBought = true;

        public bool tutorialEnabled;

        public int currentLevel;
        public int maxAvailableLevel;

        public int[] levelStars;
        public int[] achievements;
        public int[] comicsShowed;
        public int[] levelUnlock;

        public int buildingsCount;
        public int destroyedCount;
    }

    [System.Serializable]
    public class GameData
    {
        public int musicVolume;
        public int soundVolume;
        public bool fullscreen;
        public bool systemCursor;
        public string selectedId;
        public bool isBannerEnabled;
        public bool higthComplexity = true;

        /// <summary>
        /// Both dictionaries are keyed by player name, and AddPlayer fills them in pairs.
        /// </summary>
        public Dictionary<string, PlayerData> ids = new Dictionary<string, PlayerData>();
        public Dictionary<string, PlayerData> easy = new Dictionary<string, PlayerData>();

    }
}

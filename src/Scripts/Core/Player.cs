/*
 * Holds the active player's settings and progress, plus in-session resources, behind one static
 * instance. Most properties read or write PlayerProfile.I.data directly. Per-player properties
 * index data.ids by data.selectedId, so that key must exist first, or the Dictionary indexer
 * throws. Setters change memory only, and Save writes the whole profile to disk. Resource changes
 * raise event_resourcesAmountChanged and can play a resources effect at a map position.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using System.Collections;

namespace TimeManagerEngine
{
    using UnityEngine;
    public class Player
    {
        public const int MAX_IDS = 6;
        public const int MIN_LEVEL = 1;
        /// <summary>
        /// MAX_LEVEL sizes the levelStars and levelUnlock arrays in AddPlayer and is the upper
        /// bound for CurrentLevel and MaxAvailableLevel.
        /// </summary>
        public const int MAX_LEVEL = 60;
        public const int MAX_STARS = 3;
        /// <summary>
        /// Length of each player's comicsShowed array.
        /// </summary>
        public const int MAX_COMICS = 9;

        public const int level_world1 = 12;
        /// <summary>
        /// level_world2 also sizes each player's achievements array, which gets 25 entries.
        /// </summary>
        public const int level_world2 = 25;
        public const int level_world3 = 38;
        public const int level_world4 = 50;
        public const int level_world5 = 60;

        /// <summary>
        /// Created by the static initializer; its constructor calls Load, so the profile is read on
        /// the first use of Player.
        /// </summary>
        private static Player instance = new Player();
        private int firemanReserved = 0;
        
        public static Player Instance { get { return instance; } }
        public static Player I { get { return instance; } }

        /// <summary>
        /// Resources held in the current session; they are not part of the saved profile.
        /// </summary>
        private ResourcesAmount resourcesHave = new ResourcesAmount();

        public event Action<ResourcesAmount> event_resourcesAmountChanged;
        public event Action<bool> event_tutorialSkippedChanged;
        public event Action<string> event_selectedIdChanged;
        public event Action event_sound_volume_changed;
        public event Action event_music_volume_changed;
        public event Action event_tutorial_enabled_changed;
  
        private string nextScene = "Game_temp";

        public int snow;

        [HideInInspector]
        public bool OneBrainIsContain;
        public int currStarsAmount;

        public string NextScene
        {
            get { return nextScene; }
            set { nextScene = value; }
        }

        /// <summary>
        /// Returns only the main dictionary; the easy records made in AddPlayer are not reached
        /// through this helper.
        /// </summary>
        Dictionary<string, PlayerData> currentIDS()
        {
            return PlayerProfile.I.data.ids;
        }

        /// <summary>
        /// Keeps the best star count for the current level. Levels are 1-based, so level 5 uses
        /// index 4. Stars start at -1, so any count of 0 or more replaces an unplayed level. With 2
        /// stored and 3 earned the value becomes 3; with 3 stored and 2 earned it stays 3. Saves
        /// either way.
        /// </summary>
        public void SaveLevelData()
        {
            var cIDs = currentIDS();
            if (cIDs[PlayerProfile.I.data.selectedId].levelStars[cIDs[PlayerProfile.I.data.selectedId].currentLevel - 1] < currStarsAmount)
                cIDs[PlayerProfile.I.data.selectedId].levelStars[cIDs[PlayerProfile.I.data.selectedId].currentLevel - 1] = currStarsAmount;

            Save();
        }
        
        private Player()
        {
            Load();
        }

        public bool HaveProfiles()
        {
            return PlayerProfile.I.data.ids != null && PlayerProfile.I.data.ids.Count > 0;
        }

        public ResourcesAmount ResourcesHave
        {
            get { return resourcesHave; }
            set { resourcesHave = value; }
        }

        public int FiremanReseved
        {
            get { return firemanReserved; }
            set { firemanReserved = value; }
        }

        /// <summary>
        /// Muted means a volume of exactly 0; unmuting sets 100 rather than restoring an earlier
        /// level.
        /// </summary>
        public bool IsMuteMusic
        {
            get { return PlayerProfile.I.data.musicVolume == 0; }
            set
            {
                MusicVolume = value ? 0 : 100;
            }
        }
        public bool IsMuteSound
        {
            get { return PlayerProfile.I.data.soundVolume == 0; }
            set
            {
                SoundVolume = value ? 0 : 100;
            }
        }

        /// <summary>
        /// Clamped to 0..100, so 150 is stored as 100. The change event fires on every set, even
        /// when the value is unchanged.
        /// </summary>
        public int MusicVolume
        {
            get
            {
                return PlayerProfile.I.data.musicVolume;
            }
            set
            {
                PlayerProfile.I.data.musicVolume = Mathf.Clamp(value, 0, 100);
                if (event_music_volume_changed != null)
                    event_music_volume_changed();
            }
        }
        public int SoundVolume
        {
            get
            {
                return PlayerProfile.I.data.soundVolume;
            }
            set
            {
                PlayerProfile.I.data.soundVolume = Mathf.Clamp(value, 0, 100);
                if (event_sound_volume_changed != null)
                    event_sound_volume_changed();
            }
        }

        /// <summary>
        /// The setter clamps the stored level to MIN_LEVEL..MAX_LEVEL, then passes the unclamped
        /// value to MaxAvailableLevel. Setting 70 stores 60 and raises the maximum to 60; setting 5
        /// when the maximum is 8 leaves the maximum at 8.
        /// </summary>
        public int CurrentLevel
        {
            get
            {
                var cIDs = currentIDS();
                return cIDs[PlayerProfile.I.data.selectedId].currentLevel;
            }
            set
            {
                var cIDs = currentIDS();
                cIDs[PlayerProfile.I.data.selectedId].currentLevel = value;
                if (cIDs[PlayerProfile.I.data.selectedId].currentLevel < MIN_LEVEL)
                    cIDs[PlayerProfile.I.data.selectedId].currentLevel = MIN_LEVEL;
                if (cIDs[PlayerProfile.I.data.selectedId].currentLevel > MAX_LEVEL)
                    cIDs[PlayerProfile.I.data.selectedId].currentLevel = MAX_LEVEL;

                MaxAvailableLevel = value;
            }
        }
        
        public bool HigthComplexity
        {
            get
            {
                return PlayerProfile.I.data.higthComplexity;
            }
            set
            {
                PlayerProfile.I.data.higthComplexity = value;
            }
        }

        /// <summary>
        /// Only grows, then is clamped to 1..60; with 10 stored, setting 4 keeps 10.
        /// </summary>
        public int MaxAvailableLevel
        {
            get
            {
                var cIDs = currentIDS();
                return cIDs[PlayerProfile.I.data.selectedId].maxAvailableLevel;
            }
            set
            {
                var cIDs = currentIDS();
                if (value > cIDs[PlayerProfile.I.data.selectedId].maxAvailableLevel)
                    cIDs[PlayerProfile.I.data.selectedId].maxAvailableLevel = value;
                if (cIDs[PlayerProfile.I.data.selectedId].maxAvailableLevel < MIN_LEVEL)
                    cIDs[PlayerProfile.I.data.selectedId].maxAvailableLevel = MIN_LEVEL;
                if (cIDs[PlayerProfile.I.data.selectedId].maxAvailableLevel > MAX_LEVEL)
                    cIDs[PlayerProfile.I.data.selectedId].maxAvailableLevel = MAX_LEVEL;
            }
        }
        
        /// <summary>
        /// On Android and iOS the setter returns at once and stores nothing. Elsewhere, true
        /// switches to fullscreen at the last entry of Screen.resolutions, and false switches to a
        /// 1280 by 800 window.
        /// </summary>
        public bool Fullscreen
        {
            get
            {
                return PlayerProfile.I.data.fullscreen;
            }
            set
            {
                if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
                    return;

                PlayerProfile.I.data.fullscreen = value;

                if (PlayerProfile.I.data.fullscreen)
                {
                    Screen.SetResolution(Screen.resolutions[Screen.resolutions.Length - 1].width, Screen.resolutions[Screen.resolutions.Length - 1].height, true);
                }
                else
                {
                    Screen.SetResolution(1280, 800, false);
                }
            }
        }


        /// <summary>
        /// Same mobile guard as Fullscreen; here only the flag is stored.
        /// </summary>
        public bool SystemCursor
        {
            get
            {
                return PlayerProfile.I.data.systemCursor;
            }
            set
            {
                if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
                    return;

                PlayerProfile.I.data.systemCursor = value;
            }
        }

        /// <summary>
        /// This and the other array properties return the stored arrays themselves, so writing an
        /// element changes the profile.
        /// </summary>
        public int[] achievements
        {
            get
            {
                return PlayerProfile.I.data.ids[PlayerProfile.I.data.selectedId].achievements;
            }
        }

        /// <summary>
        /// A fixed three-item array, built anew on each read without consulting the profile.
        /// </summary>
        public AchievementType[] collectedAchievements
        {
            get
            {
                return new AchievementType[] {
                AchievementType.Expert04,
                AchievementType.ManOfTheCentury,
                AchievementType.ConnoisseurOfAntiques
                };
            }
        }

        public int[] levelStars
        {
            get
            {
                var cIDs = currentIDS();
                return cIDs[PlayerProfile.I.data.selectedId].levelStars;
            }
        }
        public int[] levelUnlock
        {
            get
            {
                var cIDs = currentIDS();
                return cIDs[PlayerProfile.I.data.selectedId].levelUnlock;
            }
        }
        public bool isGameBought
        {
            get { return PlayerProfile.I.data.ids[PlayerProfile.I.data.selectedId].isGameBought; }
            set { PlayerProfile.I.data.ids[PlayerProfile.I.data.selectedId].isGameBought = value; }
        }
        public int BuildingsCount
        {
            get { return PlayerProfile.I.data.ids[PlayerProfile.I.data.selectedId].buildingsCount; }
            set { PlayerProfile.I.data.ids[PlayerProfile.I.data.selectedId].buildingsCount = value; }
        }
        public int DestroyedCount
        {
            get { return PlayerProfile.I.data.ids[PlayerProfile.I.data.selectedId].destroyedCount; }
            set { PlayerProfile.I.data.ids[PlayerProfile.I.data.selectedId].destroyedCount = value; }
        }

        public int[] comicsShowed
        {
            get
            {
                var cIDs = currentIDS();
                return cIDs[PlayerProfile.I.data.selectedId].comicsShowed;
            }
        }

        /// <summary>
        /// Names of the main profiles, as a live view of the dictionary's keys.
        /// </summary>
        public System.Collections.Generic.ICollection<string> Ids
        {

            get { return currentIDS().Keys; }
        }

        public bool TutorialEnabled
        {
            get { return PlayerProfile.I.data.ids[PlayerProfile.I.data.selectedId].tutorialEnabled; }
            set
            {
                PlayerProfile.I.data.ids[PlayerProfile.I.data.selectedId].tutorialEnabled = value;
                if (event_tutorial_enabled_changed != null)
                    event_tutorial_enabled_changed();
            }
        }


        /// <summary>
        /// The getter repairs a null or unknown selection by picking the last key in data.ids, if
        /// there is one, and stores that choice without raising event_selectedIdChanged. The setter
        /// stores any value unchecked and raises the event.
        /// </summary>
        public string SelectedId
        {
            get
            {
                var cIDs = currentIDS();
                if (PlayerProfile.I.data.selectedId == null || !cIDs.ContainsKey(PlayerProfile.I.data.selectedId))
                {
                    if (cIDs.Count != 0)
                        PlayerProfile.I.data.selectedId = cIDs.Keys.LastOrDefault();
                }
                return PlayerProfile.I.data.selectedId;
            }
            set
            {
                PlayerProfile.I.data.selectedId = value;
                if (event_selectedIdChanged != null)
                    event_selectedIdChanged(value);
            }
        }

        /// <summary>
        /// A null object passes Vector3.zero, which the overload below treats as meaning no effect.
        /// </summary>
        public void AddResources(ResourcesAmount resources, BaseMapObject obj = null)
        {
            AddResources(resources, obj == null ? Vector3.zero : obj.transform.position);
        }
        /// <summary>
        /// Adds to the session totals, notifies listeners, then plays the effect only for a
        /// non-zero position, so an object standing exactly at the origin gets no effect.
        /// </summary>
        public void AddResources(ResourcesAmount resources, Vector3 effPos)
        {
            resourcesHave.AddResources(resources);

            if (event_resourcesAmountChanged != null)
                event_resourcesAmountChanged(resourcesHave);

            if (effPos != Vector3.zero)
            {
                var ef = EffectManager.I.CreateEffect(EffectType.kEffect_ResourceGroup, false)
                    .gameObject.GetComponent<EffectResourcesGroup>();

                ef.Play(resources, effPos, EffectType.kEffect_FlyUpResurces);
                
            }
        }

        public bool DecreaseResources(ResourcesAmount resourcesToDecrease, BaseMapObject obj = null)
        {
            return DecreaseResources(resourcesToDecrease, obj == null ? Vector3.zero : obj.transform.position);
        }
        /// <summary>
        /// When resourcesHave.DecreaseResources returns false, every slot below Res_MaxIndex is
        /// clamped to at least 0. Listeners are notified and the effect plays either way; the
        /// return value tells the caller which case happened.
        /// </summary>
        public bool DecreaseResources(ResourcesAmount resourcesToDecrease, Vector3 effPos)
        {
            var retVal = resourcesHave.DecreaseResources(resourcesToDecrease, true);

            if (!retVal)
            {
                for (int i = 0; i < (int)ResourceType.Res_MaxIndex; i++)
                    resourcesHave[i] = Mathf.Max(0, resourcesHave[i]);
            }

            if (event_resourcesAmountChanged != null)
                event_resourcesAmountChanged(resourcesHave);

            if (effPos != Vector3.zero)
            {
                var ef = EffectManager.I.CreateEffect(EffectType.kEffect_ResourceGroup, false)
                    .gameObject.GetComponent<EffectResourcesGroup>();

                ef.Play(resourcesToDecrease, effPos, EffectType.kEffect_FallDownResource);
            }
            return retVal;
        }

        /// <summary>
        /// Assigning Fullscreen runs its setter, so on desktop the saved choice is applied to the
        /// screen on every load.
        /// </summary>
        public void Load()
        {
            PlayerProfile.I.Load();

            Fullscreen = PlayerProfile.I.data.fullscreen;
        }

        public void Save()
        {
            PlayerProfile.I.Save();
        }

        /// <summary>
        /// Creates two records with the same defaults under this name, one in data.ids and one in
        /// data.easy, creating data.easy if it is null. Every level starts at -1 stars, the first
        /// ten levels are unlocked (1) and the rest locked (0). Achievements get level_world2 zeros
        /// and comics get MAX_COMICS zeros. isGameBought is set false, overriding the PlayerData
        /// default.
        /// </summary>
        public void AddPlayer(string name)
        {
            int id = 0;

            PlayerData p = new PlayerData();

            p.levelStars = new int[MAX_LEVEL];
            for (id = 0; id < MAX_LEVEL; id++)
                p.levelStars[id] = -1;

            p.levelUnlock = new int[MAX_LEVEL];
            for (id = 0; id < MAX_LEVEL; id++)
                if (id < 10)
                    p.levelUnlock[id] = 1;
                else
                    p.levelUnlock[id] = 0;

            p.achievements = new int[level_world2];
            for (id = 0; id < level_world2; id++)
                p.achievements[id] = 0;

            p.comicsShowed = new int[MAX_COMICS];
            for (id = 0; id < MAX_COMICS; id++)
                p.comicsShowed[id] = 0;

            p.isGameBought = false;
            p.tutorialEnabled = true;
            p.currentLevel = 1;
            p.maxAvailableLevel = 1;

            id = 0;

            PlayerData e = new PlayerData();

            e.levelStars = new int[MAX_LEVEL];
            for (id = 0; id < MAX_LEVEL; id++)
                e.levelStars[id] = -1;

            e.levelUnlock = new int[MAX_LEVEL];
            for (id = 0; id < MAX_LEVEL; id++)
                if (id < 10)
                    e.levelUnlock[id] = 1;
                else
                    e.levelUnlock[id] = 0;

            e.achievements = new int[level_world2];
            for (id = 0; id < level_world2; id++)
                e.achievements[id] = 0;

            e.comicsShowed = new int[MAX_COMICS];
            for (id = 0; id < MAX_COMICS; id++)
                e.comicsShowed[id] = 0;

            e.isGameBought = false;
            e.tutorialEnabled = true;
            e.currentLevel = 1;
            e.maxAvailableLevel = 1;

            // Dictionary.Add throws on an existing name; because ids is filled first, a duplicate
            // there leaves easy untouched.
            PlayerProfile.I.data.ids.Add(name, p);
            if (PlayerProfile.I.data.easy == null)
                PlayerProfile.I.data.easy = new Dictionary<string, PlayerData>();
            PlayerProfile.I.data.easy.Add(name, e);
            SelectedId = name;
            Save();
        }

        /// <summary>
        /// Removes the selected player from both dictionaries, then selects the last key of ids. If
        /// easy exists and still has keys, its last key replaces that choice. Each assignment
        /// raises event_selectedIdChanged. Nothing is saved here.
        /// </summary>
        public void DeletePlayer()
        {
            PlayerProfile.I.data.ids.Remove(PlayerProfile.I.data.selectedId);
            PlayerProfile.I.data.easy?.Remove(PlayerProfile.I.data.selectedId);
            SelectedId = PlayerProfile.I.data.ids.Keys.LastOrDefault();
            SelectedId = PlayerProfile.I.data.easy?.Keys.LastOrDefault() ?? SelectedId;
        }

        public void SelectPlayer(string name)
        {
            SelectedId = name;
        }
    }
}

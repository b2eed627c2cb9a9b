/*
 * Awards achievements in response to events from the player, game logic, task, boost and enemy
 * managers and the machine portal, hooked only when ProjectSettings enables trophies. Each handler
 * tests its own condition, most only at HigthComplexity, and then calls EarnAchievement.
 * EarnAchievement flags the type in Player.I.achievements, queues it in showList and earnedList,
 * rechecks AllTrophies and saves the player. Update then feeds showList to the panel one entry at
 * a time, and DoDestroy unhooks what DoAwake hooked.
 */
using System;
using UnityEngine;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;

namespace TimeManagerEngine
{
    public class AchievementManager : wqLocalSingletonBehaviour<AchievementManager>
    {
        public GameAchievementPanel panel;
        /// <summary>
        /// Static map from each listed AchievementType to a string name. The achievement logic
        /// below tracks types by enum index instead.
        /// </summary>
        public static Dictionary<AchievementType, string> _steamAchievmentNames = new Dictionary<AchievementType, string>()
        {
            { AchievementType.AllTrophies, "God_Ra" },
            { AchievementType.Boatman, "Motivation_module" },
            { AchievementType.Builder, "Builder" },
            { AchievementType.ConnoisseurOfAntiques, "Connoisseur_of_Antiques" },
            { AchievementType.Expert01, "Candidate" },
            { AchievementType.Expert02, "Professor" },
            { AchievementType.Expert03, "Genius" },
            { AchievementType.Expert04, "On_guard_of_time" },
            { AchievementType.FathersDaughter, "Arch_enemy" },
            { AchievementType.FirstPac, "Back_to_the_past" },
            { AchievementType.FourthPac, "Do_not_step_on_the_sand" },
            { AchievementType.ManOfTheCentury, "Man_of_the_century_XXV" },
            { AchievementType.MusicLover, "Filcher" },
            { AchievementType.Pupil, "Turboengines" },
            { AchievementType.Repeater, "Time_patrol" },
            { AchievementType.SecondPac, "Egyptians_friend" },
            { AchievementType.Sinker, "Hewer" },
            { AchievementType.ThirdPac, "Where_is_my_statue" },
            { AchievementType.TimeMashine, "Me_and_my_friends" },
            { AchievementType.TimeMasters, "Time_loop" },
            { AchievementType.TRexBoss, "Big_boss" },
            { AchievementType.Wizard, "Cornucopia" }
        };

        /// <summary>
        /// Handlers are hooked only when trophies are enabled, and DoDestroy repeats the same check
        /// before unhooking.
        /// </summary>
        public override void DoAwake()
        {
            if (ProjectSettings.I.isTrophiesEnabled)
            {
                Player.I.event_resourcesAmountChanged += Handleevent_resourcesAmountChanged;
                GameLogicManager.I.event_afterObjectCreated += Handleevent_afterObjectCreated;
                GameLogicManager.I.event_beforeObjectDestroyed += Handleevent_beforeObjectDestroyed;
                TaskManager.I.event_taskChanged += Handleevent_taskChanged;
                TaskManager.I.event_tasksCompleted += Handleevent_tasksCompleted;
                BoostsManager.I.event_boostUsed += Handleevent_boostUsed;
                EnemyManager.I.gremlinAchievement += Handleevent_gremlinWasDestroied;
                MachinePortal.OnTeleportingFinished += OnTeleportUsed;
            }
        }

        /// <summary>
        /// Earns Wizard on the first finished teleport and ignores the argument. It then leaves the
        /// static event, so later teleports do not repeat the work and the save.
        /// </summary>
        void OnTeleportUsed(int x)
        {
            EarnAchievement(AchievementType.Wizard);
            MachinePortal.OnTeleportingFinished -= OnTeleportUsed;
        }

        /// <summary>
        /// Managers other than Player are unhooked only when they report Inited, so teardown does
        /// not reach into one that is not. The portal handler is removed again in case no teleport
        /// ever finished, and removing a delegate that is not attached does nothing.
        /// </summary>
        public override void DoDestroy()
        {
            if (ProjectSettings.I.isTrophiesEnabled)
            {
                Player.I.event_resourcesAmountChanged -= Handleevent_resourcesAmountChanged;

                if (GameLogicManager.Inited) {
                    GameLogicManager.I.event_afterObjectCreated -= Handleevent_afterObjectCreated;
                    GameLogicManager.I.event_beforeObjectDestroyed -= Handleevent_beforeObjectDestroyed;
                }

                if (TaskManager.Inited) {
                    TaskManager.I.event_taskChanged -= Handleevent_taskChanged;
                    TaskManager.I.event_tasksCompleted -= Handleevent_tasksCompleted;
                }
                
                if (BoostsManager.Inited) {
                    BoostsManager.I.event_boostUsed -= Handleevent_boostUsed;
                }
                
                if (EnemyManager.Inited) {
                    EnemyManager.I.gremlinAchievement -= Handleevent_gremlinWasDestroied;
                }

                MachinePortal.OnTeleportingFinished -= OnTeleportUsed;
            }
            
            base.DoDestroy();
        }

        /// <summary>
        /// Queue of achievements waiting for the panel, shown front first.
        /// </summary>
        private List<AchievementType> showList = new List<AchievementType>();
        [HideInInspector]
        public List<AchievementType> earnedList = new List<AchievementType>();
            
        
        /// <summary>
        /// Shows at most one queued achievement per frame, and only while the panel is not
        /// animating, so achievements earned together are shown in turn.
        /// </summary>
        void Update()
        {
            if (showList.Count > 0 && !panel.IsAnimate) {
                panel.Show(showList[0]);
                showList.RemoveAt(0);
            }
        }

        /// <summary>
        /// A slot value of 1 or more means earned, so repeated calls neither queue nor record a
        /// type twice. In StandartEdition a type listed in collectedAchievements is skipped before
        /// anything else. Otherwise the AllTrophies check and the save run on every call, even when
        /// nothing changed.
        /// </summary>
        private void EarnAchievement(AchievementType type)
        {
            if (BuildType.instance.type == BuildTypes.StandartEdition && Player.I.collectedAchievements.Contains(type))
                return;

            if (Player.I.achievements[(int)type] < 1)
            {
                Player.I.achievements[(int)type] = 1;
                showList.Add(type);
                earnedList.Add(type);
            }
            CheckAllTrophieEarned();
            Player.I.Save();
        }

        /// <summary>
        /// The target is the number of AchievementType names minus 2, minus the
        /// collectedAchievements count in StandartEdition. It is compared with the count of every
        /// Player.I.achievements slot at 1 or more. Example: 24 names and 3 collected types need 19
        /// earned slots.
        /// </summary>
        [ContextMenu("CheckAllTrophieEarned")]
        private void CheckAllTrophieEarned()
        {
            int collectedAchievementsCount = 0;
            if (BuildType.instance.type == BuildTypes.StandartEdition)
            {
                collectedAchievementsCount = Player.I.collectedAchievements.Length;
            }

            if (Player.I.achievements[(int)AchievementType.AllTrophies] < 1)
            {
                int earnedCount = 0;
                for (int i = 0; i < Player.I.achievements.Length; i++)
                {
                    if (Player.I.achievements[i] >= 1)
                    {
                        earnedCount++;
                    }
                }

                if (earnedCount >= Enum.GetNames(typeof(AchievementType)).Length - 2 - collectedAchievementsCount)
                {
                    Player.I.achievements[(int)AchievementType.AllTrophies] = 1;
                    showList.Add(AchievementType.AllTrophies);
                    earnedList.Add(AchievementType.AllTrophies);
                }
            }
        }

        /// <summary>
        /// Like every non-empty handler below, this acts only at HigthComplexity.
        /// </summary>
        void Handleevent_gremlinWasDestroied()
        {
            if (!Player.I.HigthComplexity) return;
            EarnAchievement(AchievementType.MusicLover);
        }

        void Handleevent_resourcesAmountChanged(ResourcesAmount obj)
        {

        }
        /// <summary>
        /// BuildingsCount is kept on Player.I, and Builder is earned from the tenth production
        /// building. Each later one calls EarnAchievement again, which then only saves.
        /// </summary>
        void Handleevent_afterObjectCreated(BaseObject obj)
        {
            if (!Player.I.HigthComplexity) return;

            if (GameConsts.IsProductionBuilding(obj.ObjectType))
            {
                Player.I.BuildingsCount += 1;

                if (Player.I.BuildingsCount >= 10)
                {
                    EarnAchievement(AchievementType.Builder);
                }
            }
            if (GameConsts.IsTimeMashine03(obj.ObjectType))
            {
                EarnAchievement(AchievementType.TimeMashine);
            }
        }

        /// <summary>
        /// Sinker follows the same pattern with destroyed obstacles. A lion enemy counts for
        /// TRexBoss only when its additionalInfo_1 is 0.
        /// </summary>
        void Handleevent_beforeObjectDestroyed(BaseObject obj)
        {
            if (!Player.I.HigthComplexity) return;

            if (GameConsts.IsObstacle(obj.ObjectType))
            {
                Player.I.DestroyedCount += 1;

                if (Player.I.DestroyedCount >= 10)
                {
                    EarnAchievement(AchievementType.Sinker);
                }
                
            }
            if (GameConsts.IsEnemyLion(obj.ObjectType) && obj.additionalInfo_1 == 0)
            {
                EarnAchievement(AchievementType.TRexBoss);
            }
        }
        /// <summary>
        /// Any task slot whose taskHaveAmount has reached taskAmount and whose type is
        /// remove_repeater earns Repeater. The three arrays are read at the same index.
        /// </summary>
        void Handleevent_taskChanged()
        {
            if (!Player.I.HigthComplexity) return;

            for (int i = 0; i < TaskManager.I.taskType.Length; i++)
            {
                if (TaskManager.I.taskAmount[i] <= TaskManager.I.taskHaveAmount[i])
                {
                    if (TaskManager.I.taskType[i] == TaskType.remove_repeater)
                    {
                        EarnAchievement(AchievementType.Repeater);
                    }
                }
            }
        }
        /// <summary>
        /// One call can earn several achievements; for example, 30 three-star levels earn both
        /// Expert01 and Expert02.
        /// </summary>
        void Handleevent_tasksCompleted()
        {
            if (!Player.I.HigthComplexity) return;

            // levelStars is indexed by level number minus one, so this counts stored three-star
            // results among the first level_world4 levels.
            int threeStarLevels = 0;
            for (int i = 0; i < Player.level_world4; i++)
            {
                if (Player.I.levelStars[i] >= 3) threeStarLevels++;
            }

            // Adds the current level when this run reached three stars and its stored record has
            // not, so the new result counts without counting a stored one twice. Example: 14
            // stored plus such a run gives 15 and earns Expert01.
            if (Player.I.CurrentLevel <= Player.level_world4 && 
                Player.I.levelStars[Player.I.CurrentLevel - 1] < 3 && Player.I.currStarsAmount >= 3)
            {
                threeStarLevels++;
            }

            // ManOfTheCentury needs three stars on every level from 51 through level_world5,
            // taking this run's stars for the current level. The scan stops at the first miss.
            if (Player.I.CurrentLevel > Player.level_world4 && Player.I.CurrentLevel <= Player.level_world5)
            {
                bool allThreeStars = true;
                for (int level = 51; level <= Player.level_world5; level++)
                {
                    bool hasThreeStars = Player.I.levelStars[level - 1] >= 3 ||
                                         (Player.I.CurrentLevel == level && Player.I.currStarsAmount >= 3);
                    if (!hasThreeStars)
                    {
                        allThreeStars = false;
                        break;
                    }
                }

                if (allThreeStars)
                {
                    EarnAchievement(AchievementType.ManOfTheCentury);
                }
            }

            if (threeStarLevels >= 15)
                EarnAchievement(AchievementType.Expert01);

            if (threeStarLevels >= 30)
                EarnAchievement(AchievementType.Expert02);

            if (threeStarLevels >= 50)
                EarnAchievement(AchievementType.Expert03);

            // These depend only on CurrentLevel reaching each level_world value. FathersDaughter
            // and FourthPac share one condition.
            if (Player.I.CurrentLevel >= Player.level_world4)
                EarnAchievement(AchievementType.FathersDaughter);

            if (Player.I.CurrentLevel >= Player.level_world1)
                EarnAchievement(AchievementType.FirstPac);

            if (Player.I.CurrentLevel >= Player.level_world2)
                EarnAchievement(AchievementType.SecondPac);

            if (Player.I.CurrentLevel >= Player.level_world3)
                EarnAchievement(AchievementType.ThirdPac);

            if (Player.I.CurrentLevel >= Player.level_world4)
                EarnAchievement(AchievementType.FourthPac);

            if (Player.I.CurrentLevel >= Player.level_world5)
                EarnAchievement(AchievementType.Expert04);
        }

        /// <summary>
        /// Plain and Bonused variants of a boost earn the same achievement, and other boost types
        /// earn nothing.
        /// </summary>
        void Handleevent_boostUsed (BoostsManager.BoostType boostType) {
            if (!Player.I.HigthComplexity) return;

            switch (boostType) {
                case BoostsManager.BoostType.FreezeTime:
                case BoostsManager.BoostType.FreezeTimeBonused:
                    EarnAchievement(AchievementType.TimeMasters);
                    break;
                case BoostsManager.BoostType.MovementSpeed:
                case BoostsManager.BoostType.MovementSpeedBonused:
                    EarnAchievement(AchievementType.Pupil);
                    break;
                case BoostsManager.BoostType.WorkSpeed:
                case BoostsManager.BoostType.WorkSpeedBonused:
                    EarnAchievement(AchievementType.Boatman);
                    break;
            }
        }
    }
}

/*
 * Translates game enum values into action durations, category checks and text keys for the rest of
 * the game. GetActionTime gives the duration for an ActionType, and the many Is* predicates
 * classify an ObjectType. IsObstacle, IsObstacleRemuve, IsObstacleUnit, IsDDayGetSpriteName and
 * IsProductionBuilding are built by OR-ing the single-type checks. GetUpgradeType derives the next
 * upgrade tier from the enum member's name. ObjectTypeToInfoName, TaskToString and
 * GetTrophieStrings map values to string keys and give empty strings for anything they do not
 * list.
 */
using UnityEngine;

namespace TimeManagerEngine
{
    /// <summary>
    /// All members are static and the class has no fields. The only outside state read here is
    /// Player.Instance.CurrentLevel, in IsTrouvaille (and so in every composite check that reaches
    /// it) and in TaskToString for remove_lizard, so those results can change from level to level
    /// while the others depend only on their argument.
    /// </summary>
    public static class GameConsts
    {
        /// <summary>
        /// Any action not listed in the switch, including an ActionType member added later, falls
        /// to the default and gets 0. Build, Upgrade, Demolish, Scan_Mark, Dig_Mark and
        /// restore_trojan share 5, Act_Res_Take is the shortest listed value at 0.1, and
        /// SpeedUpProduction is the longest at 20.
        /// </summary>
        public static float GetActionTime(ActionType act)
        {
            switch (act)
            {
                case ActionType.Act_Obj_Build: return 5f;           
                case ActionType.Act_Obj_Upgrade: return 5f;        
                case ActionType.Act_Obj_Work: return 3f;        
                case ActionType.Act_Obj_Demolish: return 5f;    
                case ActionType.Act_Res_Take: return 0.1f;
                case ActionType.Act_Obst_Remove: return 3f;
                case ActionType.Act_Obj_SpeedUpProduction: return 20f;
                case ActionType.Act_Obj_Disable_Devastator: return 2f;
                case ActionType.Act_Obj_Return_Pet: return 2f;
                case ActionType.Act_Obj_Scan_Mark: return 5f;
                case ActionType.Act_Obj_Dig_Mark: return 5f;
                case ActionType.Act_restore_trojan: return 5f;
                // An action missing from this switch shows up as a zero duration, not as an
                // exception, so a new action type needs a case here to get a nonzero value.
                default: return 0;
            }
        }

        /// <summary>
        /// Obj_BuildingPlace is also the one type that ObjectTypeToInfoName maps explicitly to an
        /// empty key.
        /// </summary>
        public static bool IsBuildingPlace(ObjectType objType)
        {
            return objType == ObjectType.Obj_BuildingPlace;
        }

        /// <summary>
        /// This range test depends on the enum declaring Obj_House01 to Obj_House03 consecutively.
        /// It accepts any member whose value falls between them, so inserting a new member inside
        /// that span would make it count as a house.
        /// </summary>
        public static bool IsHouse(ObjectType objType)
        {
            return objType >= ObjectType.Obj_House01 && objType <= ObjectType.Obj_House03;
        }

        /// <summary>
        /// Matches Obj_House03 only, which is also the top tier of the IsHouse range.
        /// </summary>
        public static bool IsTimeMashine03(ObjectType objType)
        {
            return objType == ObjectType.Obj_House03;
        }

        /// <summary>
        /// Each tier is listed explicitly, so this check, like IsWizardHouse, IsHumoristHouse and
        /// IsFarm, does not depend on the order of ObjectType members the way the range checks do.
        /// </summary>
        public static bool IsFiremanHouse(ObjectType objType)
        {
            return objType == ObjectType.Obj_FiremanHouse01 || objType == ObjectType.Obj_FiremanHouse02 || objType == ObjectType.Obj_FiremanHouse03;
        }

        public static bool IsWizardHouse(ObjectType objType)
        {
            return objType == ObjectType.Obj_WizardHouse01 || objType == ObjectType.Obj_WizardHouse02 || objType == ObjectType.Obj_WizardHouse03;
        }

        public static bool IsHumoristHouse(ObjectType objType)
        {
            return objType == ObjectType.Obj_HumoristHouse01 || objType == ObjectType.Obj_HumoristHouse02 || objType == ObjectType.Obj_HumoristHouse03;
        }

        /// <summary>
        /// Uses the same range rule as IsHouse: Obj_Mill01 through Obj_Mill03 must stay adjacent in
        /// ObjectType. IsSawmill, IsQuarry and IsMine below depend on the same ordering for their
        /// own three tiers.
        /// </summary>
        public static bool IsMill(ObjectType objType)
        {
            return objType >= ObjectType.Obj_Mill01 && objType <= ObjectType.Obj_Mill03;
        }

        public static bool IsSawmill(ObjectType objType)
        {
            return objType >= ObjectType.Obj_Sawmill01 && objType <= ObjectType.Obj_Sawmill03;
        }

        public static bool IsQuarry(ObjectType objType)
        {
            return objType >= ObjectType.Obj_Quarry01 && objType <= ObjectType.Obj_Quarry03;
        }

        public static bool IsMine(ObjectType objType)
        {
            return objType >= ObjectType.Obj_Mine01 && objType <= ObjectType.Obj_Mine03;
        }

        /// <summary>
        /// Accepts four tiers, Obj_Farm01 to Obj_Farm04. GetUpgradeType maps every one of them to
        /// Obj_Farm01 instead of deriving a next tier.
        /// </summary>
        public static bool IsFarm(ObjectType objType)
        {
            return objType == ObjectType.Obj_Farm01 || objType == ObjectType.Obj_Farm02 || objType == ObjectType.Obj_Farm03 || objType == ObjectType.Obj_Farm04;
        }

        /// <summary>
        /// From here down, each single-type check compares against one member. The composite
        /// predicates further down are built from these.
        /// </summary>
        public static bool IsHumanWarrior(ObjectType objType)
        {
            return objType == ObjectType.Obst_HumanWarrior;
        }

        public static bool IsCatapult(ObjectType objType)
        {
            return objType == ObjectType.Obst_Catapult;
        }

        public static bool IsEnemyBird(ObjectType objType)
        {
            return objType == ObjectType.Obst_Enemy_Bird;
        }

        public static bool IsEnemySnake(ObjectType objType)
        {
            return objType == ObjectType.Obst_Enemy_Snake;
        }


        public static bool IsEnemyWolf(ObjectType objType)
        {
            return objType == ObjectType.Obst_Enemy_Wolf;
        }

        public static bool IsEnemyLion(ObjectType objType)
        {
            return objType == ObjectType.Obst_Enemy_Lion;
        }


        public static bool IsFire(ObjectType objType)
        {
            return objType == ObjectType.Obst_Fire;
        }

        public static bool IsBonfire(ObjectType objType)
        {
            return objType == ObjectType.Obst_Bonfire;
        }

        public static bool IsBbq(ObjectType objType)
        {
            return objType == ObjectType.Obst_Bbq;
        }

        public static bool IsObst_Signalfire(ObjectType objType)
        {
            return objType == ObjectType.Obst_Signalfire;
        }

        public static bool IsPool(ObjectType objType)
        {
            return objType == ObjectType.Obst_Pool;
        }

        public static bool IsObst_Castle(ObjectType objType)
        {
            return objType == ObjectType.Obst_Castle;
        }

        public static bool IsObst_Colossus(ObjectType objType)
        {
            return objType == ObjectType.Obst_Colosus;
        }

        public static bool IsObst_Ship(ObjectType objType)
        {
            return objType == ObjectType.Obst_Ship;
        }

        public static bool IsGate(ObjectType objType)
        {
            return objType == ObjectType.Obst_Gate;
        }

        public static bool IsPaint(ObjectType objType)
        {
            return objType == ObjectType.Obst_Paint;
        }

        public static bool IsRepeater(ObjectType objType)
        {
            return objType == ObjectType.Obst_Repeater;
        }

        public static bool IsTable(ObjectType objType)
        {
            return objType == ObjectType.Obst_Table;
        }

        public static bool IsTotem(ObjectType objType)
        {
            return objType == ObjectType.Obst_Totem;
        }

        public static bool IsFactory(ObjectType objType)
        {
            return objType == ObjectType.Obst_Factory;
        }

        public static bool IsDrums(ObjectType objType)
        {
            return objType == ObjectType.Obst_Drums;
        }

        public static bool IsEgg(ObjectType objType)
        {
            return objType == ObjectType.Obst_Egg;
        }

        public static bool IsAccelerator(ObjectType objType)
        {
            return objType == ObjectType.Obst_Accelerator;
        }

        public static bool IsHieratic(ObjectType objType)
        {
            return objType == ObjectType.Obst_Hieratic;
        }

        public static bool IsSwitch(ObjectType objType)
        {
            return objType == ObjectType.Obst_Switch;
        }

        public static bool IsSolver(ObjectType objType)
        {
            return objType == ObjectType.Obst_Solver;
        }

        public static bool IsMultitool(ObjectType objType)
        {
            return objType == ObjectType.Obst_Multitool;
        }

        /// <summary>
        /// The member that counts depends on the level. When Player.Instance.CurrentLevel is 48,
        /// only Obst_Trojan matches; on every other level only Obst_Trouvaille does. For example,
        /// Obst_Trouvaille on level 48 returns false here, and Obst_Trojan on level 47 returns
        /// false.
        /// </summary>
        public static bool IsTrouvaille(ObjectType objType)
        {

            if (Player.Instance.CurrentLevel == 48)
            {
                return objType == ObjectType.Obst_Trojan;
            }
            else
            {
                return objType == ObjectType.Obst_Trouvaille;
            }
        }
        public static bool IsDigMark(ObjectType objType)
        {
            return objType == ObjectType.Obst_Dig_mark;
        }
        public static bool IsScanMark(ObjectType objType)
        {
            return objType == ObjectType.Obst_Dig_mark;
        }
        /// <summary>
        /// Unlike IsTrouvaille, this matches Obst_Trojan on every level and never reads the player.
        /// </summary>
        public static bool IsTrojan(ObjectType objType)
        {
            return objType == ObjectType.Obst_Trojan;
        }

        /// <summary>
        /// Returns true when any listed check matches. Because both IsTrouvaille and IsTrojan are
        /// included, Obst_Trojan counts as an obstacle on every level, while Obst_Trouvaille counts
        /// on every level except 48. The enemy Bird, Snake, Wolf and Lion checks are not part of
        /// this list. Since || stops at the first match, Player.Instance is read only when every
        /// check before IsTrouvaille has returned false.
        /// </summary>
        public static bool IsObstacle(ObjectType objType)
        {
            return IsObst_Bridge(objType) ||
                     IsObst_Pit(objType) ||
                     IsObst_Stone(objType) ||
                     IsObst_Swamp(objType) ||
                     IsObst_Wood(objType) ||
                     IsObst_Sleepyhead(objType) ||
                     IsObst_Troll(objType) ||
                     IsObst_Waterlily(objType) ||
                    IsLiana(objType) ||
                    IsHumanWarrior(objType) ||
                    IsFire(objType) ||
                    IsBonfire(objType) ||
                    IsEnemybase(objType) ||
                    IsCatapult(objType) ||
                    IsEgg(objType) ||
                    IsAccelerator(objType) ||
                    IsFactory(objType) ||
                    IsDrums(objType) ||
                    IsHieratic(objType) ||
                    IsSwitch(objType) ||
                    IsSolver(objType) ||
                    IsMultitool(objType) ||
                    IsTrouvaille(objType)||
                    IsTrojan(objType) ||
                    IsBbq(objType)||
                    IsObst_Signalfire(objType) ||
                    IsPool(objType) ||
                    IsObst_Castle(objType) || 
                    IsObst_Ship(objType) ||
                    IsObst_Colossus(objType) || 
                    IsGate(objType) || 
                    IsPaint(objType) || 
                    IsRepeater(objType) || 
                    IsTable(objType) || 
                    IsTotem(objType) ||
                    IsTrex2(objType) ||
                    IsObst_Fern(objType);
        }

        /// <summary>
        /// Matches exactly two members: Obst_Enemybase03, through IsEnemybase, and Obst_Gate.
        /// </summary>
        public static bool IsCatapultedObjects(ObjectType objType)
        {
            return IsEnemybase(objType) || IsGate(objType);
        }

        /// <summary>
        /// Groups the four enemy creature types Bird, Wolf, Lion and Snake. None of these appear in
        /// IsObstacle.
        /// </summary>
        public static bool IsObstacleUnit(ObjectType objType)
        {
            return IsEnemyBird(objType) || IsEnemyWolf(objType) || IsEnemyLion(objType) || IsEnemySnake(objType);
        }

        /// <summary>
        /// Every check in this list also appears in IsObstacle, so any type that passes here also
        /// passes IsObstacle. IsTrouvaille is not part of this list, so the result never depends on
        /// the current level.
        /// </summary>
        public static bool IsObstacleRemuve(ObjectType objType)
        {
            return IsObst_Bridge(objType) ||
                    IsObst_Pit(objType) ||
                    IsObst_Stone(objType) ||
                    IsObst_Swamp(objType) ||
                    IsObst_Wood(objType) ||
                    IsObst_Sleepyhead(objType) ||
                    IsObst_Waterlily(objType) ||
                   IsEgg(objType) ||
                   IsObst_Signalfire(objType) ||
                   IsRepeater(objType) ||
                   IsLiana(objType);
        }

        /// <summary>
        /// Classifies by name rather than by value. ObjectType.ToString() yields the member name,
        /// so any member whose name begins with Res_ counts, including members added later.
        /// Renaming a member changes the answer. Unlike the other checks, this one builds a string
        /// on every call.
        /// </summary>
        public static bool IsResource(ObjectType objType)
        {
            return objType.ToString().StartsWith("Res_");
        }

        public static bool IsFood(ObjectType objType)
        {
            return objType == ObjectType.Res_Food;
        }

        public static bool IsWood(ObjectType objType)
        {
            return objType == ObjectType.Res_Wood;
        }

        public static bool IsStone(ObjectType objType)
        {
            return objType == ObjectType.Res_Stone;
        }

        public static bool IsGem(ObjectType objType)
        {
            return objType == ObjectType.Res_Gem;
        }

        /// <summary>
        /// Includes Obst_Bridge04, which has no check of its own and no entry in
        /// ObjectTypeToInfoName.
        /// </summary>
        public static bool IsObst_Bridge(ObjectType objType)
        {
            return objType == ObjectType.Obst_Bridge01 ||
                   objType == ObjectType.Obst_Bridge02 ||
                   objType == ObjectType.Obst_Bridge03 ||
                   objType == ObjectType.Obst_Bridge04;
        }

        public static bool IsObst_Bridge02(ObjectType objType)
        {
            return objType == ObjectType.Obst_Bridge02;
        }

        public static bool IsObst_Bridge03(ObjectType objType)
        {
            return objType == ObjectType.Obst_Bridge03;
        }

        public static bool IsObst_Bridge01(ObjectType objType)
        {
            return objType == ObjectType.Obst_Bridge01;
        }

        /// <summary>
        /// Only Obst_Fern01 is matched.
        /// </summary>
        public static bool IsObst_Fern(ObjectType objType)
        {
            return objType == ObjectType.Obst_Fern01;
        }

        public static bool IsObst_Waterlily(ObjectType objType)
        {
            return objType == ObjectType.Obst_Waterlily;
        }

        public static bool IsObst_Stone(ObjectType objType)
        {
            return objType == ObjectType.Obst_Stone01 ||
                   objType == ObjectType.Obst_Stone02 ||
                   objType == ObjectType.Obst_Stone03;
        }

        /// <summary>
        /// Obst_Wood00 belongs to the wood group here and also has its own check, IsObst_Wood00,
        /// below.
        /// </summary>
        public static bool IsObst_Wood(ObjectType objType)
        {
            return objType == ObjectType.Obst_Wood00 ||
                   objType == ObjectType.Obst_Wood01 ||
                   objType == ObjectType.Obst_Wood02 ||
                   objType == ObjectType.Obst_Wood03;
                   
        }

        public static bool IsObst_Wood00(ObjectType objType)
        {
            return objType == ObjectType.Obst_Wood00;
        }

        public static bool IsObst_Swamp(ObjectType objType)
        {
            return objType == ObjectType.Obst_Swamp01 ||
                   objType == ObjectType.Obst_Swamp02 ||
                   objType == ObjectType.Obst_Swamp03;
        }

        public static bool IsObst_Pit(ObjectType objType)
        {
            return objType == ObjectType.Obst_Pit01 ||
                   objType == ObjectType.Obst_Pit02 ||
                   objType == ObjectType.Obst_Pit03;
        }

        public static bool IsDeadTree(ObjectType objType)
        {
            return objType == ObjectType.Obj_DeadTree;
        }

        public static bool IsGardenTree(ObjectType objType)
        {
            return objType == ObjectType.Obj_GardenTree;
        }

        public static bool IsStoneheadge(ObjectType objType)
        {
            return objType == ObjectType.Obj_Stoneheadge;
        }

        public static bool IsMagicTree(ObjectType objType)
        {
            return objType == ObjectType.Obj_MagicTree;
        }

        public static bool IsLiana(ObjectType objType)
        {
            return objType == ObjectType.Obst_Liana;
        }

        public static bool IsObst_Bees(ObjectType objType)
        {
            return objType == ObjectType.Obst_Bees;
        }

        /// <summary>
        /// Combines the four range checks, so it inherits their dependence on enum order.
        /// GetUpgradeType uses it to decide which buildings get a name-derived upgrade.
        /// </summary>
        public static bool IsProductionBuilding(ObjectType objType)
        {
            return IsMill(objType) || IsMine(objType) || IsQuarry(objType) || IsSawmill(objType);
        }

        public static bool IsHall(ObjectType objType)
        {
            return objType == ObjectType.Obj_Hall;
        }

        /// <summary>
        /// Only the 03 variant of the enemy base is matched. It is the type that
        /// IsCatapultedObjects and the composite checks rely on.
        /// </summary>
        public static bool IsEnemybase(ObjectType objType)
        {
            return objType == ObjectType.Obst_Enemybase03;
        }

        public static bool IsBeeHives(ObjectType objType)
        {
            return objType == ObjectType.Obj_Behives;
        }

        public static bool IsFishNet(ObjectType objType)
        {
            return objType == ObjectType.Obj_FishNet;
        }

        public static bool IsTower(ObjectType objType)
        {
            return objType == ObjectType.Obj_Tower;
        }

        public static bool IsCastle(ObjectType objType)
        {
            return objType == ObjectType.Obj_Castle;
        }

        public static bool IsStatue(ObjectType objType)
        {
            return objType == ObjectType.Obj_Statue;
        }

        public static bool IsWharf(ObjectType objType)
        {
            return objType == ObjectType.Obj_Wharf;
        }

        /// <summary>
        /// Performs the same comparison as IsObst_Waterlily.
        /// </summary>
        public static bool IsWaterlily(ObjectType objType)
        {
            return objType == ObjectType.Obst_Waterlily;
        }

        public static bool IsPortal(ObjectType objType)
        {
            return objType == ObjectType.Obj_Portal;
        }

        public static bool IsDevastator(ObjectType objType)
        {
            return objType == ObjectType.Obj_Devastator;
        }

        public static bool IsMachinePort(ObjectType objType)
        {
            return objType == ObjectType.Obj_MachinePort;
        }

        public static bool IsWizardPortPoint(ObjectType objType)
        {
            return objType == ObjectType.Obj_WizardPortPoint;
        }

        public static bool IsCableway(ObjectType objType)
        {
            return objType == ObjectType.Obj_Cableway;
        }

        public static bool IsAltar(ObjectType objType)
        {
            return objType == ObjectType.Obj_Altar;
        }

        public static bool IsWaterColumn(ObjectType objType)
        {
            return objType == ObjectType.Obj_WaterColumn;
        }

        public static bool IsTrex2(ObjectType objType)
        {
            return objType == ObjectType.Obst_Trex2;
        }
        public static bool IsRescuePet(ObjectType objType)
        {
            return objType == ObjectType.Obj_RescuePet;
        }

        public static bool IsGremlin(ObjectType objType)
        {
            return objType == ObjectType.kObject_Enemy_Gremlin;
        }

        public static bool IsClaw(ObjectType objType)
        {
            return objType == ObjectType.kObject_Enemy_Claw;
        }


        public static bool IsObst_Sleepyhead(ObjectType objType)
        {
            return objType == ObjectType.Obst_Slepyhead;
        }

        public static bool IsObst_Troll(ObjectType objType)
        {
            return objType == ObjectType.Obst_Troll;
        }


        /// <summary>
        /// Returns the next upgrade tier of a building, or Obj_None when there is none. For the
        /// supported families, it splits the member name into a root and a two-digit suffix, adds
        /// one to the suffix and looks the new name up. For example, Obj_Mill02 gives root Obj_Mill
        /// and index 2, so it builds Obj_Mill03 and returns it. Obj_Mill03 builds Obj_Mill04, which
        /// is not defined, so Obj_None comes back.
        /// </summary>
        public static ObjectType GetUpgradeType(ObjectType type)
        {
            if (IsFarm(type)) return ObjectType.Obj_Farm01;
            // Only these families are upgraded by name. Every other type, including resources and
            // obstacles, skips this block and reaches the final Obj_None.
            if (IsHouse(type) || IsFiremanHouse(type) || IsWizardHouse(type) || IsProductionBuilding(type) || IsHumoristHouse(type))
            {
                // The result depends on member names, so the name must end in a two-digit tier and
                // the next tier must share the same root.
                string sType = type.ToString();
                // If the last two characters are not digits, TryParse fails below and the method
                // returns Obj_None instead of throwing.
                string sIndex = sType.Substring(sType.Length - 2, 2);
                string sRoot = sType.Substring(0, sType.Length - 2);

                // Starting at 0 only satisfies definite assignment; TryParse always overwrites the
                // value.
                int index = 0;

                if (!int.TryParse(sIndex, out index)) return ObjectType.Obj_None;

                ObjectType nextUpgrade = ObjectType.Obj_None;

                index += 1;
                // D2 pads the number to two digits so the rebuilt name matches the 01/02/03 style;
                // for example, index 3 becomes 03. An index of 10 would format as 10.
                string upgradeTypeStr = sRoot + index.ToString("D2");

                // IsDefined guards Enum.Parse, which throws for a name that is not in the enum.
                // When the check fails, nextUpgrade stays Obj_None, and that is how the top tier
                // reports that no further upgrade exists.
                if (System.Enum.IsDefined(typeof(ObjectType), upgradeTypeStr))
                {
                    nextUpgrade = (ObjectType)System.Enum.Parse(typeof(ObjectType), upgradeTypeStr);
                }

                return nextUpgrade;
            }
            return ObjectType.Obj_None;
        }


        /// <summary>
        /// Takes the union of these goal-object checks and, unlike IsObstacle, includes the four
        /// enemy creature types. It calls IsTrouvaille but not IsTrojan, so on level 48 Obst_Trojan
        /// is true and Obst_Trouvaille is false, and on every other level it is the reverse.
        /// </summary>
        public static bool IsDDayGetSpriteName(ObjectType objType)
        {
            return IsHumanWarrior(objType) ||
                    IsEnemyBird(objType) ||
                    IsCatapult(objType) ||
                    IsFire(objType) ||
                    IsEnemySnake(objType) ||
                    IsEnemyWolf(objType) ||
                    IsEnemyLion(objType) ||
                    IsEgg(objType) ||
                    IsAccelerator(objType) ||
                    IsBbq(objType) ||
                    IsObst_Signalfire(objType) ||
                    IsFactory(objType) ||
                    IsDrums(objType) ||
                    IsPool(objType) ||
                    IsObst_Castle(objType) ||
                    IsGate(objType) ||
                    IsPaint(objType) ||
                    IsRepeater(objType) ||
                    IsTable(objType) ||
                    IsTotem(objType) ||
                    IsBonfire(objType) ||
                    IsTrex2(objType)||
                    IsHieratic(objType)||
                    IsSwitch(objType)||
                    IsSolver(objType)||
                    IsMultitool(objType)||
                    IsTrouvaille(objType) ||
                    IsEnemybase(objType)
                    ;
        }

        public static int UpdateObjType(int oldObjType)
        {
            return oldObjType;
        }
        
        /// <summary>
        /// Maps a type to its info text key. Types with no case, such as Obj_Farm02, Obj_Farm03,
        /// Obst_Bridge04, the wizard houses, Obst_Trex2 and the Gremlin and Claw types, fall
        /// through to the empty string. Callers therefore have to treat an empty result as "no
        /// key".
        /// </summary>
        public static string ObjectTypeToInfoName(ObjectType objType)
        {
            switch (objType)
            {
                // Listed explicitly with an empty key, which is the same value the fall-through
                // gives unlisted types.
                case ObjectType.Obj_BuildingPlace: return "";
                case ObjectType.Obj_Hall: return "game_hnt_market";
                case ObjectType.Obj_MachinePort: return "game_machine_port";
                case ObjectType.Obj_Devastator: return "game_devastator";
                case ObjectType.Obst_Dig_mark: return "game_scan_mark";
                case ObjectType.Obst_Trojan: return "game_trojan";
                case ObjectType.Obj_RescuePet: return "game_return_pet";

                case ObjectType.Obj_House01: return "game_hnt_build01_upgrade01";
                case ObjectType.Obj_House02: return "game_hnt_build01_upgrade02";
                case ObjectType.Obj_House03: return "game_hnt_build01_upgrade03";

                case ObjectType.Obj_FiremanHouse01: return "game_hnt_build03_upgrade01";
                case ObjectType.Obj_FiremanHouse02: return "game_hnt_build03_upgrade02";
                case ObjectType.Obj_FiremanHouse03: return "game_hnt_build03_upgrade03";

                // Only the first humorist tier has a key here; HumoristHouse02 and HumoristHouse03
                // fall through to the empty string.
                case ObjectType.Obj_HumoristHouse01: return "game_hnt_build_area09";


                case ObjectType.Obj_Mill01: return "game_hnt_build04_upgrade01";
                case ObjectType.Obj_Mill02: return "game_hnt_build04_upgrade02";
                case ObjectType.Obj_Mill03: return "game_hnt_build04_upgrade03";

                case ObjectType.Obj_Sawmill01: return "game_hnt_build05_upgrade01";
                case ObjectType.Obj_Sawmill02: return "game_hnt_build05_upgrade02";
                case ObjectType.Obj_Sawmill03: return "game_hnt_build05_upgrade03";

                case ObjectType.Obj_Quarry01: return "game_hnt_build06_upgrade01";
                case ObjectType.Obj_Quarry02: return "game_hnt_build06_upgrade02";
                case ObjectType.Obj_Quarry03: return "game_hnt_build06_upgrade03";

                case ObjectType.Obj_Mine01: return "game_hnt_build07_upgrade01";
                case ObjectType.Obj_Mine02: return "game_hnt_build07_upgrade02";
                case ObjectType.Obj_Mine03: return "game_hnt_build07_upgrade03";

                case ObjectType.Obj_Farm01: return "game_hnt_build_area08";
                case ObjectType.Obj_Farm04: return "game_hnt_build08_version03";
                case ObjectType.Obj_WaterColumn:       return "game_hnt_goal_object04";
                case ObjectType.Obj_Behives:      return "game_hnt_goal_object06";
                case ObjectType.Obj_Portal: return "game_hnt_portal";
                case ObjectType.Obj_Altar: return "game_hnt_altar";

                case ObjectType.Obst_Bees:        return "game_hnt_obstacle05";
                case ObjectType.Obst_Liana:       return "game_hnt_resourceobstacle01_upgrade04";
                case ObjectType.Obst_Stone01:     return "game_hnt_resourceobstacle01_upgrade01";
                case ObjectType.Obst_Stone02:     return "game_hnt_resourceobstacle01_upgrade02";
                case ObjectType.Obst_Stone03:     return "game_hnt_resourceobstacle01_upgrade03";

                case ObjectType.Obst_Wood01:      return "game_hnt_resourceobstacle02_upgrade01";
                case ObjectType.Obst_Wood02:      return "game_hnt_resourceobstacle02_upgrade02";
                case ObjectType.Obst_Wood03:      return "game_hnt_resourceobstacle02_upgrade03";
                // Obst_Wood00 takes the upgrade04 key and sits after the 01 to 03 tiers, so the
                // key suffix does not follow the member's 00 suffix.
                case ObjectType.Obst_Wood00:              return "game_hnt_resourceobstacle02_upgrade04";

                case ObjectType.Obst_Swamp01:     return "game_hnt_obstacle01_upgrade01";
                case ObjectType.Obst_Swamp02:     return "game_hnt_obstacle01_upgrade02";
                case ObjectType.Obst_Swamp03:     return "game_hnt_obstacle01_upgrade03";

                case ObjectType.Obst_Pit01:       return "game_hnt_obstacle02_upgrade01";
                case ObjectType.Obst_Pit02:       return "game_hnt_obstacle02_upgrade02";
                case ObjectType.Obst_Pit03:       return "game_hnt_obstacle02_upgrade03";

                case ObjectType.Obst_Bridge01:    return "game_hnt_obstacle01";
                case ObjectType.Obst_Bridge02:    return "game_hnt_obstacle02";
                case ObjectType.Obst_Bridge03:    return "game_hnt_obstacle03";

                case ObjectType.Res_Food: return "game_hnt_resources01";
                case ObjectType.Res_Wood: return "game_hnt_resources02";
                case ObjectType.Res_Stone: return "game_hnt_resources03";
                case ObjectType.Res_Gem: return "game_hnt_resources04";

                case ObjectType.Obst_Fire: return "game_hnt_goal_object01";
                case ObjectType.Obst_Enemy_Snake: return "game_hnt_goal_object02";
                case ObjectType.Obst_Enemy_Wolf: return "game_hnt_goal_object03";
                case ObjectType.Obst_Enemy_Bird: return "game_hnt_goal_object05";
                case ObjectType.Obst_Catapult: return "game_hnt_goal_object07";
                case ObjectType.Obst_Pool: return "game_hnt_goal_object08";
                case ObjectType.Obst_Paint: return "game_hnt_goal_object11";

                case ObjectType.Obst_Castle: return "game_hnt_obstacle07";
                case ObjectType.Obst_Table: return "game_hnt_obstacle08";
                case ObjectType.Obst_Gate: return "game_hnt_obstacle09";
                case ObjectType.Obst_Totem: return "game_hnt_obstacle10";
                case ObjectType.Obst_Egg: return "game_hnt_obstacle11";
                case ObjectType.Obst_Drums: return "game_hnt_obstacle12";
                case ObjectType.Obst_Bbq: return "game_hnt_obstacle13";
                case ObjectType.Obst_Factory: return "game_hnt_obstacle14";
                case ObjectType.Obst_Accelerator: return "game_hnt_obstacle15";
                case ObjectType.Obst_Repeater: return "game_hnt_obstacle16";
                case ObjectType.Obst_Enemybase03: return "game_hnt_obstacle17";
                case ObjectType.Obst_Enemy_Lion: return "game_hnt_obstacle18";
                case ObjectType.Obst_HumanWarrior: return "game_hnt_obstacle19";
                case ObjectType.Obst_Bonfire: return "game_hnt_obstacle20";
                case ObjectType.Obst_Signalfire: return "game_hnt_obstacle21";


                case ObjectType.Obst_Hieratic: return "game_hnt_obstacle22";
                case ObjectType.Obst_Switch: return "game_hnt_obstacle23";
                case ObjectType.Obst_Solver: return "game_hnt_obstacle24";
                case ObjectType.Obst_Multitool: return "game_hnt_obstacle25";
                case ObjectType.Obst_Trouvaille: return "game_hnt_obstacle26";

                case ObjectType.Obst_Ship: return "game_hnt_ship";
                case ObjectType.Obst_Colosus: return "game_hnt_colossus";
                
            }

            return "";
        }

        /// <summary>
        /// Casts the raw integer to TaskType without checking it. A value that is not a defined
        /// member matches no case and yields the empty string.
        /// </summary>
        public static string TaskToString(int task)
        {
            return TaskToString((TaskType)task);
        }

        /// <summary>
        /// Returns the goal text key for a task, or the empty string for any task without a case.
        /// </summary>
        public static string TaskToString(TaskType task)
        {
            switch (task)
            {
                case TaskType.gather_food: return "goal_txt_goal01";
                case TaskType.gather_wood: return "goal_txt_goal02";
                case TaskType.gather_stone: return "goal_txt_goal03";
                case TaskType.gather_gem: return "goal_txt_goal04";

                case TaskType.build_worker_house01: return "goal_txt_goal05";
                case TaskType.build_worker_house02: return "goal_txt_goal06";
                case TaskType.build_worker_house03: return "goal_txt_goal07";

                case TaskType.remove_humanwarrior: return "goal_txt_goal08";

                case TaskType.build_fireman_house01: return "goal_txt_goal11";
                case TaskType.build_fireman_house02: return "goal_txt_goal12";
                case TaskType.build_fireman_house03: return "goal_txt_goal13";

                case TaskType.build_mill01: return "goal_txt_goal14";
                case TaskType.build_mill02: return "goal_txt_goal15";
                case TaskType.build_mill03: return "goal_txt_goal16";

                case TaskType.build_sawmill01: return "goal_txt_goal17";
                case TaskType.build_sawmill02: return "goal_txt_goal18";
                case TaskType.build_sawmill03: return "goal_txt_goal19";

                case TaskType.build_quarry01: return "goal_txt_goal20";
                case TaskType.build_quarry02: return "goal_txt_goal21";
                case TaskType.build_quarry03: return "goal_txt_goal22";

                case TaskType.build_mine01: return "goal_txt_goal23";
                case TaskType.build_mine02: return "goal_txt_goal24";
                case TaskType.build_mine03: return "goal_txt_goal25";

                case TaskType.remove_stone: return "goal_txt_goal26";
                case TaskType.remove_wood: return "goal_txt_goal27";
                case TaskType.remove_swamp: return "goal_txt_goal28";
                case TaskType.remove_pit: return "goal_txt_goal29";
                case TaskType.build_bridge: return "goal_txt_goal30";

                case TaskType.restore_beehive: return "goal_txt_goal33";
                case TaskType.enable_portal: return "goal_txt_goal34";
                case TaskType.restore_wharf: return "goal_txt_goal35";
                case TaskType.feed_fire: return "goal_txt_goal36";
                case TaskType.restore_farm: return "goal_txt_goal48";

                case TaskType.burn_signal_fire: return "goal_txt_goal49";
                case TaskType.restore_altar: return "goal_txt_goal53";
                case TaskType.restore_well: return "goal_txt_goal55";
                case TaskType.set_table: return "goal_txt_goal56";
                case TaskType.turn_on_scene: return "goal_txt_goal57";
                case TaskType.build_statue: return "goal_txt_goal60";

                case TaskType.restore_castle: return "goal_txt_goal57";
                case TaskType.build_humorist_house01: return "goal_txt_goal61";

                case TaskType.remove_bonfire: return "goal_txt_goal09";
                case TaskType.remove_factory: return "goal_txt_goal10";
                case TaskType.remove_fire: return "goal_txt_goal62";
                case TaskType.remove_enemy_bird: return "goal_txt_goal63";
                case TaskType.remove_paint: return "goal_txt_goal64";
                case TaskType.remove_enemy_wolf: return "goal_txt_goal66";
                case TaskType.remove_enemy_lion: return "goal_txt_goal67";
                case TaskType.remove_gate: return "goal_txt_goal68";
                case TaskType.remove_drums: return "goal_txt_goal69";
                case TaskType.remove_pool: return "goal_txt_goal70";
                case TaskType.remove_castle: return "goal_txt_goal71";
                case TaskType.remove_accelerator: return "goal_txt_goal72";
                case TaskType.remove_totem: return "goal_txt_goal73";
                case TaskType.remove_bbq: return "goal_txt_goal74";
                case TaskType.remove_egg: return "goal_txt_goal75";
                case TaskType.remove_catapult: return "goal_txt_goal76";
                case TaskType.remove_repeater: return "goal_txt_goal77";
                case TaskType.remove_enemybase03: return "goal_txt_goal78";
                case TaskType.remove_enemy_snake: return "goal_txt_goal79";
                // The key for remove_lizard depends on the level: goal_txt_goal92 on level 36 and
                // goal_txt_goal80 on any other level. This is the only case in this method that
                // reads Player.Instance.
                case TaskType.remove_lizard: if (Player.Instance.CurrentLevel == 36) { return "goal_txt_goal92"; } else { return "goal_txt_goal80"; }
                case TaskType.remove_hieratic: return "goal_txt_goal81";
                case TaskType.remove_switch: return "goal_txt_goal82";
                case TaskType.remove_solver: return "goal_txt_goal83";
                case TaskType.remove_multitool: return "goal_txt_goal84";
                case TaskType.remove_trouvaille: return "goal_txt_goal85";

                case TaskType.remove_ship: return "goal_txt_goal86";
                case TaskType.remove_colossus: return "goal_txt_goal87";
                case TaskType.remove_devastator: return "goal_txt_goal88";
                case TaskType.remove_priest: return "goal_txt_goal89";
                case TaskType.restore_zeus: return "goal_txt_goal90";
                case TaskType.restore_trojan: return "goal_txt_goal91";
            }

            return "";
        }

        /// <summary>
        /// Casts the integer to AchievementType without checking it. An undefined value matches no
        /// case and leaves both outputs empty.
        /// </summary>
        public static void GetTrophieStrings(int type, out string title, out string body)
        {
            GetTrophieStrings((AchievementType)type, out title, out body);
        }

        /// <summary>
        /// Fills the name and description keys for an achievement. Both outputs are set to empty
        /// before the switch, which meets the rule that out parameters must be assigned. As a
        /// result, any type without a case comes back as two empty strings.
        /// </summary>
        public static void GetTrophieStrings(AchievementType type, out string title, out string body)
        {
            title = "";
            body = "";

            switch (type)
            {
                // Each case sets a matching _name and _description pair with the same middle part.
                // For example, ConnoisseurOfAntiques uses mission08 for both keys, and the keys do
                // not follow the enum order.
                case AchievementType.Sinker:
                    title = "achievements_txt_goal01_name";
                    body = "achievements_txt_goal01_description";
                    break;
                case AchievementType.ConnoisseurOfAntiques:
                    title = "achievements_txt_mission08_name";
                    body = "achievements_txt_mission08_description";
                    break;
                case AchievementType.Builder:
                    title = "achievements_txt_goal03_name";
                    body = "achievements_txt_goal03_description";
                    break;
                case AchievementType.Repeater:
                    title = "achievements_txt_mission07_name";
                    body = "achievements_txt_mission07_description";
                    break;
                case AchievementType.TRexBoss:
                    title = "achievements_txt_mission06_name";
                    body = "achievements_txt_mission06_description";
                    break;
                case AchievementType.TimeMashine:
                    title = "achievements_txt_mission05_name";
                    body = "achievements_txt_mission05_description";
                    break;
                case AchievementType.FirstPac:
                    title = "achievements_txt_mission01_name";
                    body = "achievements_txt_mission01_description";
                    break;
                case AchievementType.SecondPac:
                    title = "achievements_txt_mission02_name";
                    body = "achievements_txt_mission02_description";
                    break;
                case AchievementType.ThirdPac:
                    title = "achievements_txt_mission03_name";
                    body = "achievements_txt_mission03_description";
                    break;
                case AchievementType.FourthPac:
                    title = "achievements_txt_mission04_name";
                    body = "achievements_txt_mission04_description";
                    break;
                case AchievementType.MusicLover:
                    title = "achievements_txt_goal05_name";
                    body = "achievements_txt_goal05_description";
                    break;
                case AchievementType.Pupil:
                    title = "achievements_txt_bonus01_name";
                    body = "achievements_txt_bonus01_description";
                    break;
                case AchievementType.TimeMasters:
                    title = "achievements_txt_bonus02_name";
                    body = "achievements_txt_bonus02_description";
                    break;
                case AchievementType.ManOfTheCentury:
                    title = "achievements_txt_stars04_name";
                    body = "achievements_txt_stars04_description";
                    break;
                case AchievementType.Expert04:
                    title = "achievements_txt_mission09_name";
                    body = "achievements_txt_mission09_description";
                    break;
                case AchievementType.Wizard:
                    title = "achievements_txt_goal08_name";
                    body = "achievements_txt_goal08_description";
                    break;
                case AchievementType.Boatman:
                    title = "achievements_txt_bonus03_name";
                    body = "achievements_txt_bonus03_description";
                    break;
                case AchievementType.FathersDaughter:
                    title = "achievements_txt_finishgame_name";
                    body = "achievements_txt_finishgame_description";
                    break;
                case AchievementType.Expert01:
                    title = "achievements_txt_stars01_name";
                    body = "achievements_txt_stars01_description";
                    break;
                case AchievementType.Expert02:
                    title = "achievements_txt_stars02_name";
                    body = "achievements_txt_stars02_description";
                    break;
                case AchievementType.Expert03:
                    title = "achievements_txt_stars03_name";
                    body = "achievements_txt_stars03_description";
                    break;
                case AchievementType.AllTrophies:
                    title = "achievements_txt_alltrophies_name";
                    body = "achievements_txt_alltrophies_description";
                    break;
            }
        }
    }
}

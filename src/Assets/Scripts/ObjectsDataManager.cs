/*
 * Loads per-action resource costs, rewards and durations from a tab-separated config in
 * StreamingAssets and answers lookups for them by object type and action. Start reads the file
 * (through WWW on Android and iOS, from disk elsewhere), hands the text to ConfigParser, and fills
 * three dictionaries keyed by Act_Type_Raw: costs and times from the costs table, rewards from the
 * gives table. Most public getters turn an ObjectType and ActionType into an Act_Type_Raw by
 * assembling its member name as text in getRawActType. They then add the matching entry into a new
 * ResourcesAmount, returning an empty amount when no entry exists. The dictionaries exist only
 * once Start has finished, so lookups must come after loading.
 */
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using System;

namespace TimeManagerEngine
{
	public class ObjectsDataManager : wqLocalSingletonBehaviour<ObjectsDataManager>
	{
		/// <summary>
		/// Member names are matched as text in two places: Enum.Parse maps each config row's name
		/// onto them, and getRawActType assembles them from string pieces, so renaming a member
		/// breaks both loading and lookups.
		/// </summary>
		public enum Act_Type_Raw
		{
			ACT_NONE,
			act_gather_food,
			act_gather_wood,
			act_gather_stone,
			act_gather_gem,
			act_remove_stone01,
			act_remove_humanwarrior,
			act_remove_enemy_snake,
			act_remove_enemy_wolf,
			act_remove_enemy_lion,
			act_remove_enemy_bird,
			act_remove_fire,
			act_remove_stone02,
			act_remove_stone03,
			act_remove_wood00,
			act_remove_wood01,
			act_remove_wood02,
			act_remove_wood03,
			act_remove_swamp01,
			act_remove_swamp02,
			act_remove_swamp03,
			act_remove_pit01,
			act_remove_pit02,
			act_remove_pit03,
			act_remove_bridge01,
			act_remove_bridge02,
			act_remove_bridge03,
			act_build_worker_house01,
			act_build_worker_house02,
			act_build_worker_house03,
			act_build_wizard_house01,
			act_build_wizard_house02,
			act_build_wizard_house03,
			act_build_fireman_house01,
			act_build_fireman_house02,
			act_build_fireman_house03,
			act_remove_egg,
			act_remove_accelerator,
			act_remove_bbq,
			act_remove_pool,
			act_remove_factory,
			act_remove_drums,
			act_remove_catapult,
			act_build_catapult,
			act_remove_castle,
			act_remove_gate,
			act_remove_paint,
			act_remove_repeater,
			act_remove_table,
			act_remove_totem,
			act_remove_liana,
			act_build_castle,
			act_build_mill01,
			act_build_mill02,
			act_build_mill03,
			act_build_sawmill01,
			act_build_sawmill02,
			act_build_sawmill03,
			act_build_quarry01,
			act_build_quarry02,
			act_build_quarry03,
			act_build_mine01,
			act_build_mine02,
			act_build_mine03,
			act_plant_tree,
			act_restore_beehive,
			act_enable_portal,
			act_restore_wharf,
			act_feed_fire,
			act_restore_tree,
			act_plant_waterlily,
			act_build_megalith,
			act_build_farm,
			act_restore_signal_tower,
			act_burn_signal_fire,
			act_restore_lotus,
			act_restore_altar,
			act_plant_big_tree,
			act_restore_well,
			act_water_seedbed,
			act_extinguish_building,
			act_kill_monster01,
			act_kill_monster02,
			act_kill_monster03,
			act_open_big_lotus,
			act_restore_big_tree,
			act_production_food01,
			act_production_food02,
			act_production_food03,
			act_production_wood01,
			act_production_wood02,
			act_production_wood03,
			act_production_stone01,
			act_production_stone02,
			act_production_stone03,
			act_production_gem01,
			act_production_gem02,
			act_production_gem03,
			act_production_altar,
			act_production_farm01,
			act_production_farm02,
			act_production_farm03,
			act_production_farm04,
			act_stun_delay,
			act_remove_bridge04,
			act_restore_fishnet,
			act_set_table,
			act_turn_on_scene,
			act_kill_kraken,
			act_restore_statue,
			act_kill_monster04,
			act_restore_cableway,
			act_speedup_production,
			act_build_humorist_house01,
			act_build_humorist_house02,
			act_build_humorist_house03,
			act_restore_castle,
			act_remove_fern01,
			act_remove_bonfire,
			act_remove_enemybase03,
			act_remove_enemybase02,
			act_remove_enemybase01,
			act_remove_hieratic,
			act_remove_switch,
			act_remove_solver,
			act_remove_multitool,
			act_remove_trouvaille,
			act_remove_ship,
			act_remove_colossus,
			act_teleport_base,
			act_disable_devastator,
			act_return_pet_to_base,
			act_remove_dig_mark,
			act_scan_dig_mark,
			act_restore_trojan,
		}

		/// <summary>
		/// Cost per action, filled from the costs table; GetStunCooldownTime also uses its key set
		/// before reading acts_time.
		/// </summary>
		private Dictionary<Act_Type_Raw,ResourcesAmount> acts_costs;
		/// <summary>
		/// Reward per action, filled from the gives table.
		/// </summary>
		private Dictionary<Act_Type_Raw,ResourcesAmount> acts_gives;
		/// <summary>
		/// Duration per action, taken only from the costs table rows; time values in the gives
		/// table are not read.
		/// </summary>
		private Dictionary<Act_Type_Raw,int> acts_time;

		/// <summary>
		/// Relative to Application.streamingAssetsPath.
		/// </summary>
		const string configPath = "Config/config.tsv";

		/// <summary>
		/// Unity runs an IEnumerator Start as a coroutine, so on mobile the method pauses at the
		/// download and the dictionaries stay null until it resumes in a later frame.
		/// </summary>
		System.Collections.IEnumerator Start()
		{
			// Starts with null tables; they are replaced only when one of the two platform
			// branches below reads the config.
			ConfigData configData = new ConfigData();
			configData.costs = null;
			configData.gives = null;

			string dataPath = Path.Combine(Application.streamingAssetsPath, configPath);

			// On Android the streaming assets sit inside the app package and cannot be read
			// through File, so mobile builds fetch the config through WWW instead.
			if (Application.platform == RuntimePlatform.Android ||
				Application.platform == RuntimePlatform.IPhonePlayer)
			{
				// Android & iOS
				if (!dataPath.Contains("://"))
				{
					dataPath = "file://" + dataPath;
				}

				WWW loadConfig = new WWW(dataPath);
				// Yielding the WWW suspends the coroutine until the download completes, so the
				// text is read only once it is whole.
				yield return loadConfig;
				configData = ConfigParser.GetConfigData (loadConfig.text);

			}
			else if (File.Exists(dataPath))
			{
				// Windows & Mac
				configData = ConfigParser.GetConfigData(File.ReadAllText(dataPath));
			}

			// Each table is handled separately: LoadCosts fills both acts_costs and acts_time, and
			// LoadGives fills acts_gives.
			LoadCosts (configData.costs);
			LoadGives (configData.gives);
		}

		/// <summary>
		/// Resolves each row's name to an Act_Type_Raw, writes it back into the row's type field
		/// and records the row's time; InitDictionary then reads that type field, so the ForEach
		/// has to run first. A name that is not an enum member makes Enum.Parse throw, and a name
		/// that appears twice makes Add throw.
		/// </summary>
		void LoadCosts(ODActionResourcesData data) 
		{
			acts_costs = new Dictionary<Act_Type_Raw, ResourcesAmount> ();
			acts_time = new Dictionary<Act_Type_Raw, int> ();

			data.actions_resources.ForEach (a => 
			{
				a.type = (int)Enum.Parse(typeof(Act_Type_Raw), a.name);
				acts_time.Add ((Act_Type_Raw)a.type, a.time);
			});
			
			InitDictionary (acts_costs, data);
		}

		/// <summary>
		/// Same name resolution as LoadCosts, applied to the gives table and without recording
		/// times.
		/// </summary>
		void LoadGives(ODActionResourcesData data) 
		{
			acts_gives = new Dictionary<Act_Type_Raw, ResourcesAmount> ();

			data.actions_resources.ForEach (a => 
			{
				a.type = (int)Enum.Parse(typeof(Act_Type_Raw), a.name);
			});
			
			InitDictionary (acts_gives, data);

			// InitDictionary copies no trouvaille value, so it is set here after loading; this
			// needs an act_remove_trouvaille row in the gives table or the indexer throws
			// KeyNotFoundException. Assigning a field through the indexer compiles only because
			// ResourcesAmount is a reference type, so this changes the stored entry.
			acts_gives[Act_Type_Raw.act_remove_trouvaille].trouvaille = 1;
		}

		/// <summary>
		/// Clears dict and adds one ResourcesAmount per row, copying the four resources and the
		/// four unit counts; each row's type must already be set by the caller's ForEach.
		/// </summary>
		void InitDictionary(Dictionary<Act_Type_Raw,ResourcesAmount> dict, ODActionResourcesData data) 
		{
			dict.Clear ();
			
			foreach (ODActionResources costData in data.actions_resources) 
			{
				ResourcesAmount res_amount = new ResourcesAmount ();
				
				res_amount.food = costData.food;
				res_amount.wood = costData.wood;
				res_amount.stone = costData.stone;
				res_amount.gem = costData.gem;
				
				res_amount.worker = costData.worker;
				res_amount.fireman = costData.fireman;
				res_amount.wizard = costData.wizard;
				res_amount.humorist = costData.humorist;
				
				// Add rather than the indexer, so a duplicate type throws instead of replacing an
				// earlier row.
				dict.Add ((Act_Type_Raw)costData.type, res_amount);
			}
		}

		/// <summary>
		/// Builds an Act_Type_Raw member name as text and parses it. Most names are a prefix for
		/// the action, a stem for the object family and the last two characters of the ObjectType
		/// name; for example, building a mill type whose name ends in 02 gives act_build_mill02.
		/// Any string that is not a member, including the bare act_ left by an action with no
		/// branch here, yields ACT_NONE.
		/// </summary>
		private Act_Type_Raw getRawActType(ObjectType obj, ActionType act) {
			string type = "act_";

			if (act == ActionType.Act_Obj_Build || act == ActionType.Act_Obj_Upgrade) 
			{
				type += "build_";

				// The first matching check picks the stem, and the branches below that assign type
				// outright discard the act_build_ prefix already appended.
				if (GameConsts.IsHouse(obj))
					type += "worker_house";
				else if (GameConsts.IsFiremanHouse(obj))
					type += "fireman_house";
				else if (GameConsts.IsWizardHouse(obj))
					type += "wizard_house";
				else if (GameConsts.IsHumoristHouse(obj))
					type += "humorist_house";
				else if (GameConsts.IsMill(obj))
					type += "mill";
				else if (GameConsts.IsMine(obj))
					type += "mine";
				else if (GameConsts.IsQuarry(obj))
					type += "quarry";
				else if (GameConsts.IsSawmill(obj))
					type += "sawmill";
				else if (GameConsts.IsFarm(obj))
					type += "farm";
				else if (GameConsts.IsDeadTree(obj)) {
					// Replaces the whole string, so the dead tree takes no suffix.
					type = "act_restore_tree";
				}
				else if (GameConsts.IsGardenTree(obj)) 
				{
					// Planting and watering use the same garden tree but map to different acts;
					// GetTreeGrowCost relies on the Upgrade case.
					if (act == ActionType.Act_Obj_Build)
						type = "act_plant_tree";
					else if (act == ActionType.Act_Obj_Upgrade)
						type = "act_water_seedbed";
				}
				else if (GameConsts.IsStoneheadge(obj))
					type = "act_build_megalith";
				else if (GameConsts.IsMagicTree(obj))
					type = "act_restore_big_tree";
				else if (GameConsts.IsWaterColumn(obj))
					type = "act_restore_well";
				else if (GameConsts.IsBeeHives(obj))
					type = "act_restore_beehive";
				else if (GameConsts.IsFishNet(obj))
					type = "act_restore_fishnet";
				else if (GameConsts.IsTower(obj))
					type = "act_restore_signal_tower";
				else if (GameConsts.IsWharf(obj))
					type = "act_restore_wharf";
				else if (GameConsts.IsPortal(obj))
					type = "act_enable_portal";
				else if (GameConsts.IsAltar(obj))
					type = "act_restore_altar";
				else if (GameConsts.IsCableway(obj))
					type = "act_restore_cableway";
				else if (GameConsts.IsStatue(obj))
					type = "act_restore_statue";
				else if (GameConsts.IsCastle(obj))
					type = "act_restore_castle";
				else if (GameConsts.IsObst_Ship(obj))
					type = "act_remove_ship";
				else if (GameConsts.IsObst_Colossus(obj))
					type = "act_remove_colossus";
				
				// Every family given a complete name above is excluded from the suffix, so a farm
				// builds as plain act_build_farm while houses, mills, mines, quarries and sawmills
				// end with the type name's last two characters, as in act_build_mine03.
				if (!GameConsts.IsFarm(obj) && !GameConsts.IsDeadTree(obj) 
				    && !GameConsts.IsGardenTree(obj) && !GameConsts.IsStoneheadge(obj) 
				    && !GameConsts.IsMagicTree(obj) && !GameConsts.IsWaterColumn(obj) 
				    && !GameConsts.IsBeeHives(obj) && !GameConsts.IsFishNet(obj) 
				    && !GameConsts.IsTower(obj) && !GameConsts.IsWharf(obj) 
				    && !GameConsts.IsPortal(obj) && !GameConsts.IsAltar(obj) 
				    && !GameConsts.IsStatue(obj) && !GameConsts.IsCableway(obj)
				    && !GameConsts.IsCastle(obj) && !GameConsts.IsObst_Ship(obj)
				    && !GameConsts.IsObst_Colossus(obj)) 
				{
					string objName = obj.ToString ();
					
					// Substring needs the type name to be at least two characters long.
					type += objName.Substring (objName.Length - 2, 2);
				}

			}
			else if (act == ActionType.Act_Res_Product) 
			{
				// Production names keep the suffix, including farms, so a farm type whose name
				// ends in 04 maps to act_production_farm04.
				type += "production_";

				if (GameConsts.IsMill (obj))
					type += "food";
				else if (GameConsts.IsSawmill (obj))
					type += "wood";
				else if (GameConsts.IsQuarry (obj))
					type += "stone";
				else if (GameConsts.IsMine (obj))
					type += "gem";
				else if (GameConsts.IsFarm(obj))
					type += "farm";

				string objName = obj.ToString ();
				type += objName.Substring (objName.Length - 2, 2);
			}
			else if (act == ActionType.Act_Res_Take) 
			{
				// Gather names take no suffix: every food resource type maps to the single
				// act_gather_food.
				type += "gather_";

				if (GameConsts.IsFood (obj))
					type += "food";
				else if (GameConsts.IsWood (obj))
					type += "wood";
				else if (GameConsts.IsStone (obj))
					type += "stone";
				else if (GameConsts.IsGem (obj))
					type += "gem";

			}
			else if (act == ActionType.Act_Obst_Remove) 
			{
				// These three branches skip the suffix step below; the waterlily keeps the act_
				// prefix and becomes act_plant_waterlily.
				if (GameConsts.IsObst_Sleepyhead(obj)) {
					type = "act_kill_monster02";
				}
				else if (GameConsts.IsObst_Troll(obj)) {
					type = "act_kill_monster04";
				}
				else if (GameConsts.IsObst_Waterlily(obj)) {
					type += "plant_waterlily";
				}
				else {
					type += "remove_";
					
					// Most stems are cut short so that the type name's final two characters
					// complete them: fi plus a name ending in re gives act_remove_fire, and the
					// signal fire branch rebuilds the prefix as act_burn_signal_fi for the same
					// reason. Bridge, stone, wood, swamp, pit and fern keep the whole word and end
					// with two more characters, as in act_remove_bridge01.
					if (GameConsts.IsObst_Bridge (obj))
						type += "bridge";
					else if (GameConsts.IsObst_Stone (obj))
						type += "stone";
					else if (GameConsts.IsObst_Wood (obj))
						type += "wood";
					else if (GameConsts.IsObst_Swamp (obj))
						type += "swamp";
					else if (GameConsts.IsObst_Pit (obj))
						type += "pit";
					else if (GameConsts.IsObst_Fern (obj))
						type += "fern";
					else if (GameConsts.IsHumanWarrior (obj))
						type += "humanwarri";
					else if (GameConsts.IsFire (obj))
						type += "fi";
					else if (GameConsts.IsBonfire (obj))
						type += "bonfi";
					else if (GameConsts.IsEnemyBird (obj))
						type += "enemy_bi";
					else if (GameConsts.IsCatapult(obj))
						type += "catapu";
					else if (GameConsts.IsEnemyWolf (obj))
						type += "enemy_wo";
					else if (GameConsts.IsEnemySnake (obj))
						type += "enemy_sna";
					else if (GameConsts.IsEnemyLion (obj))
						type += "enemy_li";
					else if (GameConsts.IsEgg (obj))
						type += "e";
					else if (GameConsts.IsAccelerator (obj))
						type += "accelerat";
					else if (GameConsts.IsBbq (obj))
						type += "b";
					else if (GameConsts.IsObst_Signalfire (obj))
						type = "act_burn_signal_fi";
					else if (GameConsts.IsDrums (obj))
						type += "dru";
					else if (GameConsts.IsFactory (obj))
						type += "facto";
					else if (GameConsts.IsPool (obj))
						type += "po";
					else if (GameConsts.IsObst_Castle (obj))
						type += "cast";
					else if (GameConsts.IsObst_Colossus (obj))
						type += "coloss";
					else if (GameConsts.IsObst_Ship (obj))
						type += "sh";
					else if (GameConsts.IsObst_Castle (obj))
						type += "cast";
					else if (GameConsts.IsGate (obj))
						type += "ga";
					else if (GameConsts.IsPaint (obj))
						type += "pai";
					else if (GameConsts.IsRepeater (obj))
						type += "repeat";
					else if (GameConsts.IsTable (obj))
						type += "tab";
					else if (GameConsts.IsTotem (obj))
						type += "tot";
					else if (GameConsts.IsEnemybase (obj))
						type += "enemybase";
					else if (GameConsts.IsLiana (obj))
						type += "lia";
					else if (GameConsts.IsHieratic (obj))
						type += "hierat";
					else if (GameConsts.IsSwitch (obj))
						type += "swit";
					else if (GameConsts.IsSolver (obj))
						type += "solv";
					else if (GameConsts.IsMultitool (obj))
						type += "multito";
					else if (GameConsts.IsTrouvaille (obj))
						type += "trouvail";
					
					string objName = obj.ToString ();
					// Runs for every removal branch, including types that matched no check above.
					type += objName.Substring (objName.Length - 2, 2);
				}
				
			} 
			else if (act == ActionType.Act_Obj_SpeedUpProduction) 
			{
				// Speed-up has one shared act with no object-derived part.
				type += "speedup_production";
			}

			Act_Type_Raw result = Act_Type_Raw.ACT_NONE;

			// Checking IsDefined first turns an unknown name into ACT_NONE instead of an
			// ArgumentException from Parse.
			if (Enum.IsDefined (typeof(Act_Type_Raw), type))
				result = (Act_Type_Raw)Enum.Parse (typeof(Act_Type_Raw), type);

			return result;
		}

		/// <summary>
		/// Returns an empty amount for a type with no cost row. The result is a new object filled
		/// by AddResources, not the stored entry.
		/// </summary>
		public ResourcesAmount GetBuildingCost(ObjectType type) 
		{
			ResourcesAmount res_amount = new ResourcesAmount ();
			Act_Type_Raw acttype = getRawActType (type, ActionType.Act_Obj_Build);

			if (acts_costs.ContainsKey (acttype))
				res_amount.AddResources(acts_costs[acttype]);

			return res_amount;
		}

		public ResourcesAmount GetObstRemoveCost(ObjectType type) 
		{
			ResourcesAmount res_amount = new ResourcesAmount ();
			Act_Type_Raw acttype = Act_Type_Raw.ACT_NONE;
			// Resource piles are costed as gathering, everything else as obstacle removal.
			if (GameConsts.IsResource (type))
				acttype = getRawActType (type, ActionType.Act_Res_Take);
			else
				acttype = getRawActType (type, ActionType.Act_Obst_Remove);

			if(acts_costs.ContainsKey(acttype))
				res_amount.AddResources(acts_costs[acttype]);

			return res_amount;
		}

		public int GetProductionTime(ObjectType type) 
		{
			// Unlike the other lookups this indexes directly, so a type without a matching
			// production row throws KeyNotFoundException.
			Act_Type_Raw acttype = getRawActType (type, ActionType.Act_Res_Product);

			return acts_time [acttype];
		}

		public int GetActionTime(ObjectType type, ActionType action) 
		{

			// For upgrades of houses and production buildings the type is first passed through
			// GameConsts.GetUpgradeType, so the time comes from the act named after the returned
			// type; other objects keep their own type.
			if (action == ActionType.Act_Obj_Upgrade)
			{
				if (GameConsts.IsProductionBuilding (type) || GameConsts.IsHouse (type) 
				    || GameConsts.IsFiremanHouse (type) || GameConsts.IsWizardHouse (type) 
				    || GameConsts.IsHumoristHouse (type)) 
				{
					type = GameConsts.GetUpgradeType (type);
				}
			}

			Act_Type_Raw acttype = getRawActType (type, action);

			if (acts_time.ContainsKey(acttype))
				return acts_time[acttype];

			return 0;
		}

		/// <summary>
		/// Starts from the gives entry for act_production_altar and zeroes the three basic
		/// resources other than the one requested; for example, Res_Wood keeps only the wood
		/// amount. Other types, and the unit counts, leave the entry's values as they are. Throws
		/// KeyNotFoundException if the gives table has no altar row.
		/// </summary>
		public ResourcesAmount GetAltarReward(ObjectType type) {

			ResourcesAmount res_amount = new ResourcesAmount (acts_gives [Act_Type_Raw.act_production_altar]);

			switch (type) 
			{
			case ObjectType.Res_Food:
				res_amount.gem = 0;
				res_amount.wood = 0;
				res_amount.stone = 0;
				break;
			case ObjectType.Res_Gem:
				res_amount.food = 0;
				res_amount.wood = 0;
				res_amount.stone = 0;
				break;
			case ObjectType.Res_Wood:
				res_amount.food = 0;
				res_amount.gem = 0;
				res_amount.stone = 0;
				break;
			case ObjectType.Res_Stone:
				res_amount.food = 0;
				res_amount.gem = 0;
				res_amount.wood = 0;
				break;
			}

			return res_amount;
		}

		public ResourcesAmount GetReward(ObjectType type, ActionType action) 
		{
			ResourcesAmount res_amount = new ResourcesAmount ();
			
			// Demolish shares the build branch, so it reports the same amounts as building.
			if (action == ActionType.Act_Obj_Build || action == ActionType.Act_Obj_Demolish) 
			{
				if (GameConsts.IsHouse (type)) 
				{
					// The worker count comes from digits in the type name: 1 by default, 2 if the
					// name contains 2, otherwise 3 if it contains 3; because the 2 check runs
					// first, a name containing both gives 2.
					res_amount.worker = 1;
					
					if (type.ToString ().Contains ("2"))
						res_amount.worker = 2;
					else if (type.ToString ().Contains ("3"))
						res_amount.worker = 3;
				}
				else if (GameConsts.IsFiremanHouse (type)) 
				{
				}
				else if (GameConsts.IsWizardHouse (type)) 
				{
					res_amount.wizard = 1;
					
					if (type.ToString ().Contains ("2"))
						res_amount.wizard = 2;
					else if (type.ToString ().Contains ("3"))
						res_amount.wizard = 3;
				}
				else if (GameConsts.IsHumoristHouse (type)) 
				{
					// Humorist houses give one humorist whatever their name.
					res_amount.humorist = 1;
				}
				else 
				{
					// The remaining buildings read their rewards under their build act names.
					Act_Type_Raw acttype = getRawActType (type, ActionType.Act_Obj_Build);
					
					if (acts_gives.ContainsKey (acttype))
						res_amount.AddResources(acts_gives[acttype]);
				}
			} 
			else if (action == ActionType.Act_Obst_Remove || action == ActionType.Act_Res_Take) 
			{
				// Resource piles removed as obstacles are rewarded as gathering, matching
				// GetObstRemoveCost.
				if (action == ActionType.Act_Obst_Remove && GameConsts.IsResource (type))
					action = ActionType.Act_Res_Take;
				
				Act_Type_Raw acttype = getRawActType (type, action);
				
				if (acts_gives.ContainsKey (acttype))
					res_amount.AddResources(acts_gives[acttype]);
			} 
			else if (action == ActionType.Act_Res_Product || action == ActionType.Act_Obj_Work) 
			{
				// Working a building yields its production reward.
				if (action == ActionType.Act_Obj_Work)
					action = ActionType.Act_Res_Product;
				
				Act_Type_Raw acttype = getRawActType (type, action);
				
				if (acts_gives.ContainsKey (acttype))
					res_amount.AddResources(acts_gives[acttype]);
			}

			return res_amount;
		}

		public ResourcesAmount GetUpgradeCost(ObjectType type, int curLevel) 
		{
			ResourcesAmount res_amount = new ResourcesAmount ();
			// The type is converted through GetUpgradeType before mapping; getRawActType names
			// Upgrade the same way as Build for these objects.
			type = GameConsts.GetUpgradeType (type);
			Act_Type_Raw acttype = getRawActType (type, ActionType.Act_Obj_Upgrade);
			
			if (acts_costs.ContainsKey (acttype))
				res_amount.AddResources(acts_costs[acttype]);
			
			return res_amount;
		}

		public ResourcesAmount GetTreeGrowCost() 
		{
			ResourcesAmount res_amount = new ResourcesAmount ();
			// Garden tree with Upgrade resolves to act_water_seedbed.
			Act_Type_Raw acttype = getRawActType (ObjectType.Obj_GardenTree, ActionType.Act_Obj_Upgrade);
			
			if (acts_costs.ContainsKey (acttype))
				res_amount.AddResources(acts_costs[acttype]);
			
			return res_amount;
		}

		public ResourcesAmount GetTreeRestoreCost() 
		{
			ResourcesAmount res_amount = new ResourcesAmount ();
			// Dead tree resolves to act_restore_tree.
			Act_Type_Raw acttype = getRawActType (ObjectType.Obj_DeadTree, ActionType.Act_Obj_Build);

			if (acts_costs.ContainsKey (acttype))
				res_amount.AddResources(acts_costs[acttype]);
			
			return res_amount;
		}

		public float GetStunCooldownTime() 
		{
			// The key is checked in acts_costs, but LoadCosts fills acts_costs and acts_time from
			// the same rows, so the key is present in both or in neither. The int time is widened
			// to float.
			if (acts_costs.ContainsKey (Act_Type_Raw.act_stun_delay))
				return acts_time [Act_Type_Raw.act_stun_delay];

			return 0f;
		}

		public ResourcesAmount GetGremlinKillCost() 
		{
			ResourcesAmount res_amount = new ResourcesAmount ();
			// Fixed act rather than one derived from an object type.
			Act_Type_Raw acttype = Act_Type_Raw.act_kill_monster01;

			if (acts_costs.ContainsKey (acttype))
				res_amount.AddResources(acts_costs[acttype]);

			return res_amount;
		}

		public ResourcesAmount GetSignalTowerBurnCost() 
		{
			ResourcesAmount res_amount = new ResourcesAmount ();
			Act_Type_Raw acttype = Act_Type_Raw.act_burn_signal_fire;
			
			if (acts_costs.ContainsKey (acttype))
				res_amount.AddResources(acts_costs[acttype]);
			
			return res_amount;
		}

		public ResourcesAmount GetWaterlilyPlantCost() 
		{
			ResourcesAmount res_amount = new ResourcesAmount ();
			Act_Type_Raw acttype = Act_Type_Raw.act_plant_waterlily;
			
			if (acts_costs.ContainsKey (acttype))
				res_amount.AddResources(acts_costs[acttype]);
			
			return res_amount;
		}

		public ResourcesAmount GetRemoveKrakenCost() 
		{
			ResourcesAmount res_amount = new ResourcesAmount ();
			Act_Type_Raw acttype = Act_Type_Raw.act_kill_kraken;
			
			if (acts_costs.ContainsKey (acttype))
				res_amount.AddResources(acts_costs[acttype]);
			
			return res_amount;
		}

		public ResourcesAmount GetBuidArcheopterixCost() 
		{
			ResourcesAmount res_amount = new ResourcesAmount ();
			// Reads the act_build_catapult row.
			Act_Type_Raw acttype = Act_Type_Raw.act_build_catapult;
			
			if (acts_costs.ContainsKey (acttype))
				res_amount.AddResources(acts_costs[acttype]);
			
			return res_amount;
		}

		public ResourcesAmount GetBuidCastleCost() 
		{
			ResourcesAmount res_amount = new ResourcesAmount ();
			Act_Type_Raw acttype = Act_Type_Raw.act_build_castle;
			
			if (acts_costs.ContainsKey (acttype))
				res_amount.AddResources(acts_costs[acttype]);
			
			return res_amount;
		}

		/// <summary>
		/// Cost lookup for any Act_Type_Raw passed in directly, bypassing getRawActType.
		/// </summary>
		public ResourcesAmount GetRemuve(Act_Type_Raw action) 
		{
			ResourcesAmount res_amount = new ResourcesAmount ();
			Act_Type_Raw acttype = action;
			
			if (acts_costs.ContainsKey (acttype))
				res_amount.AddResources(acts_costs[acttype]);

			return res_amount;
		}

		public ResourcesAmount GetSpeedUpProductionCost() 
		{
			ResourcesAmount res_amount = new ResourcesAmount ();
			Act_Type_Raw acttype = Act_Type_Raw.act_speedup_production;
			
			if (acts_costs.ContainsKey (acttype))
				res_amount.AddResources(acts_costs[acttype]);
			
			return res_amount;
		}

		public ResourcesAmount GetTeleportBaseCost() 
		{
			ResourcesAmount res_amount = new ResourcesAmount ();
			Act_Type_Raw acttype = Act_Type_Raw.act_teleport_base;
			
			if (acts_costs.ContainsKey (acttype))
				res_amount.AddResources(acts_costs[acttype]);
			
			return res_amount;
		}

		public ResourcesAmount GetDisableDevastatorCost() 
		{
			ResourcesAmount res_amount = new ResourcesAmount ();
			Act_Type_Raw acttype = Act_Type_Raw.act_disable_devastator;
			
			if (acts_costs.ContainsKey (acttype))
				res_amount.AddResources(acts_costs[acttype]);
			
			return res_amount;
		}

		public ResourcesAmount GetReturnPetCost() 
		{
			ResourcesAmount res_amount = new ResourcesAmount ();
			Act_Type_Raw acttype = Act_Type_Raw.act_return_pet_to_base;
			
			if (acts_costs.ContainsKey (acttype))
				res_amount.AddResources(acts_costs[acttype]);
			
			return res_amount;
		}

		public ResourcesAmount GetReturnDigMarkCost() 
		{
			ResourcesAmount res_amount = new ResourcesAmount ();
			Act_Type_Raw acttype = Act_Type_Raw.act_remove_dig_mark;
			
			if (acts_costs.ContainsKey (acttype))
				res_amount.AddResources(acts_costs[acttype]);
			
			return res_amount;
		}

		public ResourcesAmount GetReturnScanMarkCost() 
		{
			ResourcesAmount res_amount = new ResourcesAmount ();
			Act_Type_Raw acttype = Act_Type_Raw.act_scan_dig_mark;
			
			if (acts_costs.ContainsKey (acttype))
				res_amount.AddResources(acts_costs[acttype]);
			
			return res_amount;
		}

		/// <summary>
		/// As with the other fixed-key getters, an absent row gives an empty amount.
		/// </summary>
		public ResourcesAmount GetRestoreTrojanCost() 
		{
			ResourcesAmount res_amount = new ResourcesAmount ();
			Act_Type_Raw acttype = Act_Type_Raw.act_restore_trojan;
			
			if (acts_costs.ContainsKey (acttype))
				res_amount.AddResources(acts_costs[acttype]);
			
			return res_amount;
		}
	}
}

/*
 * Tracks the level's task list and reports progress to listeners. Progress comes from three
 * places: the player's resource amounts for gather tasks, object creation for build tasks, and
 * object destruction at its last stage or enemy kills for remove tasks. taskType, taskAmount and
 * taskHaveAmount are parallel arrays read at the same index, so taskAmount needs at least as many
 * entries as taskType. Level start resizes and zeroes the counts, and until then the loops over
 * taskHaveAmount run over nothing. event_taskChanged fires on each counted change, and
 * event_tasksCompleted fires at most once per level, when no unfinished task is left.
 */
using System;
using DDay;

namespace TimeManagerEngine
{
	/// <summary>
	/// The level's tasks: what to do and how much (set from the level data before GameLogicManager.OnLevelStart),
	/// how much of it is done, and the star time limits.
	/// </summary>
	public class TaskManager : wqLocalSingletonBehaviour<TaskManager>
	{
		/// <summary>
		/// Raised at level start, at the first click to start, and after each change in progress;
		/// listeners read the arrays themselves.
		/// </summary>
		public event Action event_taskChanged;
		public event Action event_tasksCompleted;

		/// <summary>
		/// Set from the level data; an entry of TaskType.NONE never gains progress and never blocks
		/// completion.
		/// </summary>
		public TaskType[] taskType = new TaskType[0];
		public int[] taskAmount = new int[0];
		public int[] taskHaveAmount = new int[0]; // counted from the level start

		// level time in seconds at which the stars go: 03 takes the 3rd star, 02 the 2nd, 01 the last (03 < 02 < 01)
		public float endCodtitionAmount01;
		public float endCodtitionAmount02;
		public float endCodtitionAmount03;

		/// <summary>
		/// Keeps event_tasksCompleted to one call per level; it is reset at level start.
		/// </summary>
		private bool isCompleted;

		/// <summary>
		/// Level events come from GameLogicManager and resource changes from Player; DoDestroy
		/// removes the same handlers.
		/// </summary>
		public override void DoAwake() {
			GameLogicManager.I.event_levelStarted += Handleevent_levelStarted;
			GameLogicManager.I.event_afterObjectCreated += Handleevent_afterObjectCreated;
			GameLogicManager.I.event_beforeObjectDestroyed += Handleevent_beforeObjectDestroyed;
			Player.I.event_resourcesAmountChanged += Handleevent_resourcesAmountChanged;
		}

		public override void DoDestroy() {
			// Inited is checked first, so teardown skips the GameLogicManager handlers when no
			// manager instance is left.
			if (GameLogicManager.Inited) {
				GameLogicManager.I.event_levelStarted -= Handleevent_levelStarted;
				GameLogicManager.I.event_afterObjectCreated -= Handleevent_afterObjectCreated;
				GameLogicManager.I.event_beforeObjectDestroyed -= Handleevent_beforeObjectDestroyed;
			}
			Player.I.event_resourcesAmountChanged -= Handleevent_resourcesAmountChanged;
			// Removed here too in case the level started but the start click never came.
			StartMessage.ClickToStartGame -= HandleClickToStartGame;

			base.DoDestroy();
		}

		// gremlins (the priest one of level 36 too) and priests call it when they are sent off
		public void Handleevent_afterEnemyKilled(BaseObject enemy, int enemyId) {
			// Kills skip IsLastStage: priests count for remove_priest, and every other enemy
			// passed here counts for remove_lizard.
			AddProgress(enemy is Priest ? TaskType.remove_priest : TaskType.remove_lizard);
		}

		private void Handleevent_levelStarted(int levelNumber) {
			// A fresh zeroed array sized to taskType, so counts from an earlier level never carry
			// over.
			taskHaveAmount = new int[taskType.Length];
			isCompleted = false;
			// Gather tasks start from what the player already holds: with a gather_food amount of
			// 50 and 20 food held, the count starts at 20.
			CountResources(Player.I.ResourcesHave);

			// Subscribed on each level start; the handler removes itself after its first call.
			StartMessage.ClickToStartGame += HandleClickToStartGame;

			// Raised directly, not through OnTasksChanged, so tasks already met here do not raise
			// event_tasksCompleted until a later change.
			if (event_taskChanged != null)
				event_taskChanged();
		}

		// the task list of the game panel shows from the game start on
		private void HandleClickToStartGame() {
			StartMessage.ClickToStartGame -= HandleClickToStartGame;

			if (event_taskChanged != null)
				event_taskChanged();
		}

		private void Handleevent_resourcesAmountChanged(ResourcesAmount resources) {
			// Only a real change in a gather count goes on to OnTasksChanged.
			if (CountResources(resources))
				OnTasksChanged();
		}

		private void Handleevent_afterObjectCreated(BaseObject obj) {
			if (obj == null) // a restored pool creates nothing
				return;
			if (obj.IsGardenTree && (obj as GardenTree).state == GardenTree.State.tree) // watered: it was planted before
				return;

			// Types without a build task give NONE, which AddProgress ignores.
			AddProgress(GetBuildTask(obj.ObjectType));
		}

		private void Handleevent_beforeObjectDestroyed(BaseObject obj) {
			if (IsLastStage(obj))
				AddProgress(GetRemoveTask(obj.ObjectType, obj.additionalInfo_1));
		}

		// gather tasks: the amount the player has
		private bool CountResources(ResourcesAmount resources) {
			bool changed = false;
			for (int i = 0; i < taskHaveAmount.Length; i++) {
				// Done gather tasks are skipped, so their count freezes: with an amount of 50,
				// holding 60 and then spending down to 10 leaves the count at 60.
				if (taskType[i] < TaskType.gather_food || taskType[i] > TaskType.gather_gem || IsTaskDone(i))
					continue;

				int have = resources[taskType[i] - TaskType.gather_food]; // gather_food..gather_gem go in ResourceType order
				if (taskHaveAmount[i] != have) {
					taskHaveAmount[i] = have;
					changed = true;
				}
			}
			return changed;
		}

		private void AddProgress(TaskType type) {
			bool changed = false;
			for (int i = 0; i < taskHaveAmount.Length; i++) {
				// Every unfinished entry of this type gains one, so two entries of the same type
				// both advance.
				if (type != TaskType.NONE && taskType[i] == type && !IsTaskDone(i)) {
					// A done entry is skipped, so these counts stop at their amount.
					taskHaveAmount[i]++;
					changed = true;
				}
			}

			if (changed)
				OnTasksChanged();
		}

		private void OnTasksChanged() {
			// Listeners get the change before completion is checked.
			if (event_taskChanged != null)
				event_taskChanged();

			if (isCompleted)
				return;

			// Any unfinished task other than NONE ends the check.
			for (int i = 0; i < taskHaveAmount.Length; i++)
				if (taskType[i] != TaskType.NONE && !IsTaskDone(i))
					return;

			isCompleted = true;
			if (event_tasksCompleted != null)
				event_tasksCompleted();
		}

		// a done task stays done (TasksPanel also sets its taskAmount to 0)
		private bool IsTaskDone(int i) {
			// A task with an amount of 0 is done from the start.
			return taskHaveAmount[i] >= taskAmount[i];
		}

		// multi-stage obstacles raise event_beforeObjectDestroyed at every stage; they go at the last one
		private static bool IsLastStage(BaseObject obj) {
			ObjectType type = obj.ObjectType;

			if (GameConsts.IsObst_Bridge(type))
				return obj.additionalInfo_2 == 0; // stages left, counted down in BaseObject.DeInit

			if (GameConsts.IsTrojan(type))
				return obj.additionalInfo_1 >= 1; // Trojan counts it up after the event; the horse stands at 2

			// These types count only when their hits reach zero or below, so earlier hits add
			// nothing.
			if (GameConsts.IsObstacleUnit(type) || GameConsts.IsRepeater(type) || GameConsts.IsPaint(type) ||
				GameConsts.IsPool(type) || GameConsts.IsObst_Castle(type) || GameConsts.IsObst_Ship(type) ||
				GameConsts.IsObst_Colossus(type) || GameConsts.IsCatapultedObjects(type))
				return obj.additionalInfo_1 <= 0; // hits left, counted down in DeInit (by the catapult before the event)

			// Any other type counts at its first event.
			return true;
		}

		private static TaskType GetBuildTask(ObjectType type) {
			// Farms are tested before the switch, so every farm type maps to restore_farm.
			if (GameConsts.IsFarm(type))
				return TaskType.restore_farm;

			switch (type) {
				case ObjectType.Obj_House01: return TaskType.build_worker_house01;
				case ObjectType.Obj_House02: return TaskType.build_worker_house02;
				case ObjectType.Obj_House03: return TaskType.build_worker_house03;
				case ObjectType.Obj_FiremanHouse01: return TaskType.build_fireman_house01;
				case ObjectType.Obj_FiremanHouse02: return TaskType.build_fireman_house02;
				case ObjectType.Obj_FiremanHouse03: return TaskType.build_fireman_house03;
				case ObjectType.Obj_Mill01: return TaskType.build_mill01;
				case ObjectType.Obj_Mill02: return TaskType.build_mill02;
				case ObjectType.Obj_Mill03: return TaskType.build_mill03;
				case ObjectType.Obj_Sawmill01: return TaskType.build_sawmill01;
				case ObjectType.Obj_Sawmill02: return TaskType.build_sawmill02;
				case ObjectType.Obj_Sawmill03: return TaskType.build_sawmill03;
				case ObjectType.Obj_Quarry01: return TaskType.build_quarry01;
				case ObjectType.Obj_Quarry02: return TaskType.build_quarry02;
				case ObjectType.Obj_Quarry03: return TaskType.build_quarry03;
				case ObjectType.Obj_Mine01: return TaskType.build_mine01;
				case ObjectType.Obj_Mine02: return TaskType.build_mine02;
				case ObjectType.Obj_Mine03: return TaskType.build_mine03;
				case ObjectType.Obj_HumoristHouse01: return TaskType.build_humorist_house01;
				case ObjectType.Obj_Behives: return TaskType.restore_beehive;
				case ObjectType.Obj_Portal: return TaskType.enable_portal;
				case ObjectType.Obj_WaterColumn: return TaskType.restore_well;
				case ObjectType.Obj_Altar: return TaskType.restore_altar;
				case ObjectType.Obj_Statue: return TaskType.build_statue;
				case ObjectType.Obj_Castle: return TaskType.restore_castle;
				case ObjectType.Obj_Wharf: return TaskType.restore_wharf;
				case ObjectType.Obj_DeadTree: return TaskType.restore_tree;
				case ObjectType.Obj_Stoneheadge: return TaskType.build_megalith;
				case ObjectType.Obj_FishNet: return TaskType.restore_net;
				case ObjectType.Obj_Cableway: return TaskType.build_cableway;
				case ObjectType.Obj_GardenTree: return TaskType.plant_tree;
				case ObjectType.Obj_MagicTree: return TaskType.plant_big_tree;
			}
			// Unlisted types get NONE, so creating them changes no task.
			return TaskType.NONE;
		}

		private static TaskType GetRemoveTask(ObjectType type, int additionalInfo) {
			// Trouvailles are tested first, before the type goes through DDTaskManager.GetType.
			if (GameConsts.IsTrouvaille(type))
				return TaskType.remove_trouvaille;

			// The match is on the type DDTaskManager.GetType returns for the object type and its
			// additionalInfo_1, not on the object type itself.
			switch (DDTaskManager.GetType(type, additionalInfo)) {
				case ObjectType.Obst_Stone01: return TaskType.remove_stone;
				case ObjectType.Obst_Wood01: return TaskType.remove_wood;
				case ObjectType.Obst_Swamp01: return TaskType.remove_swamp;
				case ObjectType.Obst_Pit01: return TaskType.remove_pit;
				case ObjectType.Obst_Bridge01: return TaskType.build_bridge;
				case ObjectType.Obst_HumanWarrior: return TaskType.remove_humanwarrior;
				case ObjectType.Obst_Bonfire: return TaskType.remove_bonfire;
				case ObjectType.Obst_Factory: return TaskType.remove_factory;
				case ObjectType.Obst_Fire: return TaskType.remove_fire;
				case ObjectType.Obst_Enemy_Bird: return TaskType.remove_enemy_bird;
				case ObjectType.Obst_Paint: return TaskType.remove_paint;
				case ObjectType.Obst_Enemy_Wolf: return TaskType.remove_enemy_wolf;
				case ObjectType.Obst_Enemy_Lion: return TaskType.remove_enemy_lion;
				case ObjectType.Obst_Gate: return TaskType.remove_gate;
				case ObjectType.Obst_Drums: return TaskType.remove_drums;
				case ObjectType.Obst_Pool: return TaskType.remove_pool;
				case ObjectType.Obst_Castle: return TaskType.remove_castle;
				case ObjectType.Obst_Accelerator: return TaskType.remove_accelerator;
				case ObjectType.Obst_Totem: return TaskType.remove_totem;
				case ObjectType.Obst_Bbq: return TaskType.remove_bbq;
				case ObjectType.Obst_Egg: return TaskType.remove_egg;
				case ObjectType.Obst_Catapult: return TaskType.remove_catapult;
				case ObjectType.Obst_Repeater: return TaskType.remove_repeater;
				case ObjectType.Obst_Enemybase03: return TaskType.remove_enemybase03;
				case ObjectType.Obst_Enemy_Snake: return TaskType.remove_enemy_snake;
				case ObjectType.Obst_Hieratic: return TaskType.remove_hieratic;
				case ObjectType.Obst_Switch: return TaskType.remove_switch;
				case ObjectType.Obst_Solver: return TaskType.remove_solver;
				case ObjectType.Obst_Multitool: return TaskType.remove_multitool;
				case ObjectType.Obst_Ship: return TaskType.remove_ship;
				case ObjectType.Obst_Colosus: return TaskType.remove_colossus;
				case ObjectType.Obj_Devastator: return TaskType.remove_devastator;
				case ObjectType.Obst_Signalfire: return TaskType.burn_signal_fire;
				case ObjectType.Obst_Table: return TaskType.set_table;
				case ObjectType.Obst_Trojan: return TaskType.restore_trojan;
				case ObjectType.Obst_Waterlily: return TaskType.plant_waterlily;
				case ObjectType.Obst_Troll: return TaskType.remove_troll;
			}
			// Unlisted types get NONE, so removing them changes no task.
			return TaskType.NONE;
		}
	}
}

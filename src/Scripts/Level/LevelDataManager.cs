using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;

namespace TimeManagerEngine
{
	/** Loads the player's current level from game.json into the level's managers **/
	public class LevelDataManager : wqLocalSingletonBehaviour<LevelDataManager>
	{
		const string levelsPath = "game.json";

		LDLevel level;

		IEnumerator Start()
		{
			// ObjectsDataManager reads the config in its Start, and objects ask it while they load (Farm.Init)
			yield return null;

			LoadLevel(Player.I.CurrentLevel);
		}

		void LoadLevel(int levelNumber)
		{
			string dataPath = Path.Combine(Application.streamingAssetsPath, levelsPath);
			List<LDLevel> levels = JsonConvert.DeserializeObject<List<LDLevel>>(File.ReadAllText(dataPath));
			level = levels.First(a => a.level == levelNumber);
			// the tasks panel has four slots; a level that lists fewer leaves the rest empty
			while (level.tasks.Count < 4) level.tasks.Add(new LDTask { type = TaskType.NONE });

			wqLocalSingletonBehaviour<ObjectsManager>.I.ClearAll();
			wqLocalSingletonBehaviour<EnvironmentManager>.I.ClearAll();
			wqLocalSingletonBehaviour<HexGrid>.I.ClearAll();
			wqLocalSingletonBehaviour<EnemyManager>.I.ClearAll();
			wqLocalSingletonBehaviour<PathGraph>.I.ClearAll();

			// houses add their workers to the resources while they load
			Player.I.ResourcesHave = new ResourcesAmount();
			Player.I.FiremanReseved = 0;
			Player.I.snow = level.snow;

			wqLocalSingletonBehaviour<PathGraph>.I.LoadData(level.path_points, level.path_joints);
			wqLocalSingletonBehaviour<HexGrid>.I.LoadData(level.grid_cells);
			wqLocalSingletonBehaviour<EnvironmentManager>.I.LoadData(level.env_objects, level.snow);
			wqLocalSingletonBehaviour<BoostsManager>.I.LoadData(level.boosts);
			wqLocalSingletonBehaviour<ObjectsManager>.I.LoadData(level.objects);
			wqLocalSingletonBehaviour<EnemyManager>.I.LoadData(level.enemies);

			TaskManager taskManager = wqLocalSingletonBehaviour<TaskManager>.I;
			taskManager.taskType = level.tasks.Select(a => a.type).ToArray();
			taskManager.taskAmount = level.tasks.Select(a => a.amount).ToArray();
			taskManager.taskHaveAmount = new int[level.tasks.Count];
			taskManager.endCodtitionAmount01 = level.endCodtitionAmount01;
			taskManager.endCodtitionAmount02 = level.endCodtitionAmount02;
			taskManager.endCodtitionAmount03 = level.endCodtitionAmount03;

			Player.I.AddResources(level.startResources);

			// the level waits for the player: StartMessage's OK starts the game time
			wqGlobalSingletonBehaviour<AppTimer>.I.gameTimeScale = 0f;
			wqLocalSingletonBehaviour<GameLogicManager>.I.OnLevelStart();
		}

		public bool IsBuildingPresent(ObjectType objType)
		{
			return level.buildings.Contains(objType);
		}

		public void NextLevel()
		{
			Player.I.CurrentLevel++;
			Player.I.Save();
		}

		// The scene reloads (GameGUIManager.MoveToGame(true)) and Start loads the same Player.I.CurrentLevel again.
		public void RestartLevel()
		{
		}
	}
}

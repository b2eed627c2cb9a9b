using System;
using System.Collections.Generic;

namespace TimeManagerEngine
{
	/** A level in game.json **/
	[Serializable]
	public class LDLevel
	{
		public int level;
		public int snow;
		public List<LDPathPoint> path_points = new List<LDPathPoint>();
		public List<LDPathJoint> path_joints = new List<LDPathJoint>();
		public List<LDGridCell> grid_cells = new List<LDGridCell>();
		public List<LDEnvObject> env_objects = new List<LDEnvObject>();
		public List<LDObject> objects = new List<LDObject>();
		public List<LDEnemyInfo> enemies = new List<LDEnemyInfo>();
		public List<int> boosts = new List<int>();	// BoostsManager.BoostType
		public List<LDTask> tasks = new List<LDTask>();
		public float endCodtitionAmount01;	// time limit (s) for 1 star
		public float endCodtitionAmount02;	// time limit (s) for 2 stars
		public float endCodtitionAmount03;	// time limit (s) for 3 stars
		public ResourcesAmount startResources = new ResourcesAmount();
		public List<ObjectType> buildings = new List<ObjectType>();	// buildings that may stand on the level (upgrades)
	}
}

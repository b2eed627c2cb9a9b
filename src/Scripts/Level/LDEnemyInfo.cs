using System;
using System.Collections.Generic;

namespace TimeManagerEngine
{
	/** An enemy of a level in game.json: when it comes and the path points it walks **/
	[Serializable]
	public class LDEnemyInfo
	{
		[Serializable]
		public class LDEnemyObjectToRemove
		{
			public int obj_id;
		}

		[Serializable]
		public class LDEnemyStartConditions
		{
			public List<LDEnemyObjectToRemove> objectsToRemove = new List<LDEnemyObjectToRemove>();
		}

		[Serializable]
		public class LDEnemyPathPoint
		{
			public int delay;
			public int globalPathPoint_id;
			public bool isOneShot;
		}

		[Serializable]
		public class LDEnemyPath
		{
			public List<LDEnemyPathPoint> points = new List<LDEnemyPathPoint>();
		}

		public int id;
		public int objectType;	// ObjectType
		public int delay;
		public LDEnemyStartConditions conditions = new LDEnemyStartConditions();
		public LDEnemyPath path = new LDEnemyPath();
	}
}

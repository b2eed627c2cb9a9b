using System;

namespace TimeManagerEngine
{
	/** A map object of a level in game.json **/
	[Serializable]
	public class LDObject
	{
		public int id;
		public int type;	// ObjectType
		public float pos_x;
		public float pos_y;
		public int additionalInfo_1;
		public int additionalInfo_2;
		public int additionalInfo_3;
		public LDVector spawnPoint;
		public int object_pointId;	// PathPoint id
	}
}

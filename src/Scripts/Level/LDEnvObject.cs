using System;

namespace TimeManagerEngine
{
	/** An environment object of a level in game.json **/
	[Serializable]
	public class LDEnvObject
	{
		public int id;
		public int type;	// EnvironmentType
		public float pos_x;
		public float pos_y;
	}
}

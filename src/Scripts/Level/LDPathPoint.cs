using System;

namespace TimeManagerEngine
{
	/** A path point of a level in game.json **/
	[Serializable]
	public class LDPathPoint
	{
		public int id;
		public float x;
		public float y;
		public float z;
	}
}

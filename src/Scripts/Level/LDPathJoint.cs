using System;

namespace TimeManagerEngine
{
	/** A joint between two path points (their ids) of a level in game.json **/
	[Serializable]
	public class LDPathJoint
	{
		public int a;
		public int b;
	}
}

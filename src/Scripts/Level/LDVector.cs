using System;

namespace TimeManagerEngine
{
	/** A vector in game.json (an object's spawn point, local to the object) **/
	[Serializable]
	public class LDVector
	{
		public float x;
		public float y;
		public float z;
	}
}

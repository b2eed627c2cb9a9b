using System;

namespace TimeManagerEngine
{
	/** A task of a level in game.json **/
	[Serializable]
	public class LDTask
	{
		public TaskType type;
		public int amount;
	}
}

using System;

namespace TimeManagerEngine
{
	/** One row of config.tsv: what an action costs or gives, and how long it takes **/
	[Serializable]
	public class ODActionResources
	{
		public string name;	// ObjectsDataManager.Act_Type_Raw name
		public int type;	// ObjectsDataManager.Act_Type_Raw, set from name by ObjectsDataManager
		public int time;	// seconds
		public int food;
		public int wood;
		public int stone;
		public int gem;
		public int worker;
		public int fireman;
		public int wizard;
		public int humorist;
	}
}

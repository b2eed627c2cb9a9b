using System;

namespace TimeManagerEngine
{
	/** The action tables of config.tsv: what the actions cost and what they give **/
	[Serializable]
	public class ConfigData
	{
		public ODActionResourcesData costs;
		public ODActionResourcesData gives;
	}
}

using System;
using System.Collections.Generic;

namespace TimeManagerEngine
{
	/** One table of config.tsv (costs or gives) **/
	[Serializable]
	public class ODActionResourcesData
	{
		public List<ODActionResources> actions_resources = new List<ODActionResources>();
	}
}

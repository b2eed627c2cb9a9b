/*
 * Turns the text of config.tsv into a ConfigData whose costs and gives lists hold one
 * ODActionResources row per line. Columns are looked up by name in the header line, so their order
 * is free, but every row needs each of them.
 */
using System;

namespace TimeManagerEngine
{
	/** Reads config.tsv: a tab-separated table with a header line;
	 *  the column "table" says cost or give, the others are the ODActionResources fields (name, time, food ... humorist) **/
	public static class ConfigParser
	{
		public static ConfigData GetConfigData(string text)
		{
			ConfigData configData = new ConfigData();
			configData.costs = new ODActionResourcesData();
			configData.gives = new ODActionResourcesData();

			// Dropping carriage returns lets CRLF files split like LF ones; blank lines are
			// removed.
			string[] lines = text.Replace("\r", "").Split(new char[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
			string[] header = lines[0].Split('\t');

			for (int i = 1; i < lines.Length; i++)
			{
				string[] cells = lines[i].Split('\t');

				ODActionResources row = new ODActionResources();
				row.name = cells[Array.IndexOf(header, "name")];
				row.time = GetInt(header, cells, "time");
				row.food = GetInt(header, cells, "food");
				row.wood = GetInt(header, cells, "wood");
				row.stone = GetInt(header, cells, "stone");
				row.gem = GetInt(header, cells, "gem");
				row.worker = GetInt(header, cells, "worker");
				row.fireman = GetInt(header, cells, "fireman");
				row.wizard = GetInt(header, cells, "wizard");
				row.humorist = GetInt(header, cells, "humorist");

				// Any table value other than exactly cost goes to gives.
				if (cells[Array.IndexOf(header, "table")] == "cost")
					configData.costs.actions_resources.Add(row);
				else
					configData.gives.actions_resources.Add(row);
			}

			return configData;
		}

		static int GetInt(string[] header, string[] cells, string column)
		{
			// A missing column gives index -1 and throws; a non-integer cell makes int.Parse
			// throw.
			return int.Parse(cells[Array.IndexOf(header, column)]);
		}
	}
}

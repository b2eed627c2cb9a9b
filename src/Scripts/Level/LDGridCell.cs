using System;

namespace TimeManagerEngine
{
	/** A hex cell of a level's map grid in game.json **/
	[Serializable]
	public class LDGridCell
	{
		public int index_i;
		public int index_j;
		public int cell_type;	// HexCellType
		public int cell_index;	// HexCellTileIndex mask
	}
}

/*
 * Integer constants shared by the hex grid: the cell types, the slot order of a cell's neighbour
 * list, and the decimal digit each differing neighbour adds to a tile index.
 */
using UnityEngine;
using System.Collections.Generic;

namespace TimeManagerEngine
{
	public class HexCellType
	{
		public const int kCell_Grass	= 0;
		public const int kCell_Road		= 1;
		public const int kCell_Water	= 2;
		public const int kCell_Ground	= 3;
	    
		public const int kCellTypesNum = 4;
	}

	public class HexCellNeighbour
	{
		/// <summary>
		/// This order matches the order in which HexCell.CalculateNeighbourCells appends the
		/// neighbours.
		/// </summary>
		public static int kNeighbour_Up = 0;
		public static int kNeighbour_RightUp = 1;
		public static int kNeighbour_RightDown = 2;
		public static int kNeighbour_Down = 3;
		public static int kNeighbour_LeftDown = 4;
		public static int kNeighbour_LeftUp = 5;
		public static int kNeighbourNum = 6;
	}

	public class HexCellTileIndex
	{
	    /// <summary>
	    /// The values are powers of ten, so each neighbour owns one digit. With all six neighbours
	    /// differing the index is 111111, which SetCellTile prints as the six-digit suffix of the
	    /// sprite name.
	    /// </summary>
	    public static int kIndex_Up = 1;
	    public static int kIndex_RightUp = 10;
	    public static int kIndex_RightDown = 100;
	    public static int kIndex_Down = 1000;
	    public static int kIndex_LeftDown = 10000;
	    public static int kIndex_LeftUp = 100000;

		/*
		 * some sprites have different appearances depending on surrounding cell types, but represented for one HexCell.CellTileIndex
		 * this list contains these indices
		 */
	    public static List<int> IndicesWithMultipleSprites = new List<int>
	    {
			11011,
			101101,
			110110
			};
    }

	public class HexGridData
	{

	}
}

/*
 * Holds the map's hex cells in a row-by-column table and places them in a skewed layout. LoadData
 * rebuilds the table with null slots and instantiates one cell per data entry at row·rowsOffset +
 * column·columnsOffset. It then shifts the grid object so the full table is centred on the origin.
 * GetCellByIndex is the bounds-checked lookup that HexCell uses to find its neighbours.
 */
using System;
using System.Linq;
using UnityEngine;
using System.Collections.Generic;

namespace TimeManagerEngine
{
	public class HexGrid : wqLocalSingletonBehaviour<HexGrid>
	{
		[SerializeField]
		int rowsCount = 34;
		[SerializeField]
		int columnsCount = 45;

		[SerializeField]
		Vector3 rowsOffset	  = new Vector3(18,78,0);
		[SerializeField]
		Vector3 columnsOffset = new Vector3(76,24,0);

		[SerializeField]
		HexCell cellPrefab;

		List<List<HexCell>>			cells = new List<List<HexCell>>();

		/// <summary>
		/// These loop counters are shared fields, so anything called inside one of these loops must
		/// not run another loop over them.
		/// </summary>
		int i;
		int j;

		public void BuildGrid()
		{
		}

		void CalculateNeigbours()
		{
			for(i = 0; i < rowsCount; i++)
				for(j = 0; j < columnsCount; j++)
					cells[i][j].CalculateNeighbourCells();
		}

		public HexCell GetCellByIndex( int row, int column )
		{
			if( row >= 0 && row < rowsCount && column >= 0 && column < columnsCount )
				return cells[row][column];

			return null;
		}

		/// <summary>
		/// Destroys every HexCell child at once and moves the grid back to the origin at z 900.
		/// </summary>
		public void	RemoveGrid()
		{
			Component[] components = gameObject.GetComponentsInChildren<HexCell>();

			for(i = 0; i < components.Length; i ++)
				DestroyImmediate(components[i].gameObject);


			transform.position = new Vector3(0,0,900);
		}

		/// <summary>
		/// An empty table means nothing was loaded. Otherwise every slot, which must hold a cell,
		/// is reset to grass with index 0; the type is set first so the redraw produces an empty
		/// name and hides the tile.
		/// </summary>
		public void ClearAll()
		{
			if(cells.Count<=0)
				return;

			for(i = 0; i < rowsCount; i++)
				for(j = 0; j < columnsCount; j++)
				{
					cells[i][j].CellType = HexCellType.kCell_Grass;
					cells[i][j].CellTileIndex = 0;
				}
		}

        public void LoadData( List<LDGridCell> grid_cells )
		{
			if(cellPrefab==null)
				return;
			    
			// Every row gets columnsCount null slots, so cells absent from the data stay null and
			// their lookups return null.
			cells = Enumerable.Range(0, rowsCount).Select(r => new List<HexCell>(new HexCell[columnsCount])).ToList();
			for( int idx = 0; idx < grid_cells.Count; ++idx)
			{
				LDGridCell cell = grid_cells[idx];

				// With the default offsets, row 2 and column 1 land at (2·18 + 76, 2·78 + 24) =
				// (112, 180).
				Vector3 pos = cell.index_i * rowsOffset + cell.index_j * columnsOffset;
				// Each later entry sits 0.001 lower in z than the one before it, starting at 900.
				pos.z = 900 - idx*0.001f;

				HexCell cellObject = Instantiate( cellPrefab );
				cellObject.transform.parent = gameObject.transform;
				cellObject.transform.position = pos;
				cellObject.row		= cell.index_i;
				cellObject.column	= cell.index_j;
				cellObject.CellType = cell.cell_type;
				// CellType is assigned before CellTileIndex because the index setter draws the
				// sprite using the current type.
				cellObject.CellTileIndex = cell.cell_index;
				cells[cell.index_i][cell.index_j] = cellObject;
			}

			// With the default sizes this is ((33·18 + 44·76), (33·78 + 44·24)) / −2 = (−1969,
			// −1815), which centres the table's extent on the origin.
			Vector3 gridPos = ((rowsCount-1)*rowsOffset + (columnsCount-1)*columnsOffset) / -2;
			gridPos.z = 900;
			transform.position = gridPos;
		}

	}
}

/*
 * Represents one hexagonal map cell whose tile sprite depends on which of its six neighbours
 * differ from it in type. CalculateNeighbourCells fills the neighbour list in HexCellNeighbour
 * order, so it must run once, after the grid holds every cell and before any tile update, or the
 * indexed lookups fail. SetCellType recomputes the tile index as a six-digit mask and passes the
 * update on to the neighbours, while setting CellTileIndex only redraws. SetCellTile turns type
 * and index into a sprite name and switches to a "_2" variant when a neighbour already shows the
 * same sprite.
 */
using System.Linq;
using UnityEngine;
using System.Collections.Generic;

namespace TimeManagerEngine
{
	public class HexCell : MonoBehaviour
	{
		List<HexCell>	neighbourCells = new List<HexCell>();
		
		[SerializeField]
		tk2dBaseSprite		spriteTile;

		[HideInInspector]
		public int row;
		[HideInInspector]
		public int column;

		int	cellTileIndex;
		int	cellType;

		/// <summary>
		/// Setting the index redraws the sprite at once but leaves the neighbours untouched.
		/// </summary>
		public int CellTileIndex
		{
			get { return cellTileIndex; }
			set {
				cellTileIndex = value;
				SetCellTile();
			}
		}

		/// <summary>
		/// This setter only stores the type, without redrawing; SetCellType both stores the type
		/// and recomputes the tile.
		/// </summary>
		public int CellType
		{
			get { return cellType; }
			set {   cellType = value; }
		}


		/* Use to access neighbour cells. The list is indexed by the HexCellNeighbour values:
		 * NeighbourCells[HexCellNeighbour.kNeighbour_Up] is NeighbourCells[0],
		 * NeighbourCells[HexCellNeighbour.kNeighbour_RightUp] is NeighbourCells[1] etc.
		 */
		public List<HexCell> NeighbourCells
		{
			get { return neighbourCells; }
		}

		public void CalculateNeighbourCells()
		{ 
			// In (row, column) terms: up is row+1, right-up is column+1, right-down is row−1 and
			// column+1, down is row−1, left-down is column−1, and left-up is row+1 and column−1.
			// Off-grid positions add null, so all six slots stay aligned with HexCellNeighbour.
			neighbourCells.Add( HexGrid.I.GetCellByIndex( row + 1, column	  ) );
			neighbourCells.Add( HexGrid.I.GetCellByIndex( row,	   column + 1 ) );
			neighbourCells.Add( HexGrid.I.GetCellByIndex( row - 1, column + 1 ) );
			neighbourCells.Add( HexGrid.I.GetCellByIndex( row - 1, column	  ) );
			neighbourCells.Add( HexGrid.I.GetCellByIndex( row,	   column - 1 ) );
			neighbourCells.Add( HexGrid.I.GetCellByIndex( row + 1, column - 1 ) );
		}


		public void SetCellType( int val )
		{
			cellType = val;
			UpdateCellTile();
		}

		void UpdateCellTile( HexCell excludeNeighbour = null )
		{
			int cellTileIndexOld = cellTileIndex;

			// Each neighbour whose type differs adds its own decimal digit, so differing Up and
			// Down neighbours give 1 + 1000 = 1001. A null neighbour counts as matching.
			int resultIndex = 0;
			
			if( neighbourCells[HexCellNeighbour.kNeighbour_Up] != null && neighbourCells[HexCellNeighbour.kNeighbour_Up].CellType != CellType  )
			{
				resultIndex += HexCellTileIndex.kIndex_Up;
			}
			if( neighbourCells[HexCellNeighbour.kNeighbour_RightUp] != null && neighbourCells[HexCellNeighbour.kNeighbour_RightUp].CellType != CellType  )
			{
				resultIndex += HexCellTileIndex.kIndex_RightUp;
			}

			if( neighbourCells[HexCellNeighbour.kNeighbour_RightDown] != null && neighbourCells[HexCellNeighbour.kNeighbour_RightDown].CellType != CellType  )
			{
				resultIndex += HexCellTileIndex.kIndex_RightDown;
			}
			if( neighbourCells[HexCellNeighbour.kNeighbour_Down] != null && neighbourCells[HexCellNeighbour.kNeighbour_Down].CellType != CellType  )
			{
				resultIndex += HexCellTileIndex.kIndex_Down;
			}

			if( neighbourCells[HexCellNeighbour.kNeighbour_LeftDown] != null && neighbourCells[HexCellNeighbour.kNeighbour_LeftDown].CellType != CellType  )
			{
				resultIndex += HexCellTileIndex.kIndex_LeftDown;
			}
			if( neighbourCells[HexCellNeighbour.kNeighbour_LeftUp] != null && neighbourCells[HexCellNeighbour.kNeighbour_LeftUp].CellType != CellType  )
			{
				resultIndex += HexCellTileIndex.kIndex_LeftUp;
			}


			cellTileIndex = resultIndex;
			SetCellTile();

			// Neighbours are revisited only when this cell's index changed, and the caller is
			// skipped so the recursion does not bounce straight back. A neighbour whose index
			// stays the same still redraws but spreads no further.
			if(resultIndex!=cellTileIndexOld)
				foreach(HexCell neighbour in neighbourCells)
					if(neighbour!=null && neighbour!=excludeNeighbour)
						neighbour.UpdateCellTile( this );
		}

		void SetCellTile()
		{
			string spriteName = string.Empty;

			switch ( cellType )
			{
				case HexCellType.kCell_Road:
					// The index is zero-padded to six digits, so a road cell with index 1001 gives
					// "road001001". Grass and any other type produce an empty name, which hides
					// the renderer.
					spriteName = "road" + cellTileIndex.ToString( "D6" );
					break;
				case HexCellType.kCell_Water:
					spriteName = "water" + cellTileIndex.ToString( "D6" );
					break;
				case HexCellType.kCell_Ground:
                    spriteName = "ground" + cellTileIndex.ToString( "D6" );
					break;
				default:
					break;
			}

			SetCellTileSprite( spriteName );
		}

		void SetCellTileSprite( string spriteName )
		{
			if( !string.IsNullOrEmpty( spriteName ) )
			{
				spriteTile.GetComponent<Renderer>().enabled = true;

				int spriteID = -1;

				int spriteIdx = spriteTile.Collection.GetSpriteIdByName( spriteName, -1 );
				// The base sprite id is compared with each neighbour's current sprite id. Only on
				// a match is a "_2" sprite looked up, and if the collection has none the base name
				// is used.
				if ( neighbourCells.Any( a => a != null && a.spriteTile != null && a.spriteTile.spriteId == spriteIdx ) )
				{
					string spriteName2 = spriteName + "_2";
					int spriteIdx2 = spriteTile.Collection.GetSpriteIdByName( spriteName2, -1 );
					if ( spriteIdx2 != -1 )
						spriteID = spriteIdx2;
				}
				if ( spriteID != -1 )
					spriteTile.SetSprite( spriteID );
				else spriteTile.SetSprite( spriteName );
			}
			else
			    spriteTile.GetComponent<Renderer>().enabled = false;

		}
	}
}

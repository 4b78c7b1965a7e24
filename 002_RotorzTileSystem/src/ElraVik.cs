using UnityEngine;

namespace Rotorz.TileSystem
{
  /// <summary>
  /// A tile system: a grid of <see cref="rows"/> by <see cref="columns"/> cells that are painted
  /// with tile brushes. Cell (row, column) sits at local (column, -row).
  /// </summary>
  [AddComponentMenu("")] // Hide from "Add Component" menu
  public class ElraVik : MonoBehaviour
  {
    public int rows = 10;
    public int columns = 10;

    private TileData[] _tiles;

    private TileData[] tiles
    {
      get
      {
        if (this._tiles == null)
          this._tiles = new TileData[this.rows * this.columns];
        return this._tiles;
      }
    }

    /// <summary>
    /// The tile painted at the cell, or <c>null</c>.
    /// </summary>
    public TileData GetTile(int row, int column)
    {
      return this.tiles[row * this.columns + column];
    }

    /// <summary>
    /// Paints a cell with a brush and variation, then prepares its coalescing neighbours again
    /// and recreates those whose orientation changed.
    /// </summary>
    public void PaintTile(int row, int column, TileBrush brush, int variationIndex)
    {
      IBrushContext context = new BrushContext(this, row, column, brush);
      this.PlaceTile(context, brush.PrepareTileData(context, variationIndex));

      for (int neighborRow = row - 1; neighborRow <= row + 1; ++neighborRow)
        for (int neighborColumn = column - 1; neighborColumn <= column + 1; ++neighborColumn)
        {
          if (neighborRow < 0 || neighborRow >= this.rows || neighborColumn < 0 || neighborColumn >= this.columns)
            continue;
          if (neighborRow == row && neighborColumn == column)
            continue;

          TileData neighbor = this.GetTile(neighborRow, neighborColumn);
          if (neighbor == null || neighbor.brush.coalesce == Coalesce.None)
            continue;

          IBrushContext neighborContext = new BrushContext(this, neighborRow, neighborColumn, neighbor.brush);
          TileData refreshed = neighbor.brush.PrepareTileData(neighborContext, neighbor.variationIndex, true);
          if (refreshed == null || refreshed.orientationMask != neighbor.orientationMask)
            this.PlaceTile(neighborContext, refreshed);
        }
    }

    /// <summary>
    /// Replaces the cell's tile; a <c>null</c> tile erases it.
    /// </summary>
    private void PlaceTile(IBrushContext context, TileData tile)
    {
      int index = context.row * this.columns + context.column;
      if (this.tiles[index] != null && this.tiles[index].gameObject != null)
        InternalUtility.Destroy(this.tiles[index].gameObject);

      this.tiles[index] = tile;
      if (tile == null)
        return;

      tile._flags = context.brush.userFlags;
      context.brush.CreateTile(context, tile);
      if (tile.gameObject != null)
        context.brush.PostProcessTile(context, tile);
    }

    private class BrushContext : IBrushContext
    {
      private readonly ElraVik _tileSystem;
      private readonly int _row;
      private readonly int _column;
      private readonly TileBrush _brush;

      public BrushContext(ElraVik tileSystem, int row, int column, TileBrush brush)
      {
        this._tileSystem = tileSystem;
        this._row = row;
        this._column = column;
        this._brush = brush;
      }

      public ElraVik tileSystem { get { return this._tileSystem; } }
      public int row { get { return this._row; } }
      public int column { get { return this._column; } }
      public TileBrush brush { get { return this._brush; } }
    }
  }
}

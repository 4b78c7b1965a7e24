/*
 * Encodes which of a cell's eight neighbours satisfy a brush's coalesce rule as an 8-bit mask. It
 * converts masks to and from eight-character names of '0' and '1', so masks can double as child
 * object names. It also scores how closely two masks agree, which is used to rank candidate
 * orientations.
 */
using UnityEngine;

namespace Rotorz.TileSystem
{
  /// <summary>
  /// Provides a range of utility methods that are useful for orienting tiles on tile sheet.
  /// </summary>
  public static class OrientationUtility
  {
    private static char[] BUFFER = new char[8];

    #region Count Connections

    /// <summary>
    /// Compares the bits of the four edge neighbours, 1, 3, 4 and 6 in the walk order below, and
    /// returns 0 to 4. For example, 24 and 26 differ only at bit 1, which gives 3.
    /// </summary>
    public static int CountStrongConnections(int a, int b)
    {
      int result = 0;
      if ((a & (1 << 1)) == (b & (1 << 1))) result += 1;
      if ((a & (1 << 3)) == (b & (1 << 3))) result += 1;
      if ((a & (1 << 4)) == (b & (1 << 4))) result += 1;
      if ((a & (1 << 6)) == (b & (1 << 6))) result += 1;
      return result;
    }

    /// <summary>
    /// Makes the same comparison over the diagonal neighbours, bits 0, 2, 5 and 7.
    /// </summary>
    public static int CountWeakConnections(int a, int b)
    {
      int result = 0;
      if ((a & (1 << 0)) == (b & (1 << 0))) result += 1;
      if ((a & (1 << 2)) == (b & (1 << 2))) result += 1;
      if ((a & (1 << 5)) == (b & (1 << 5))) result += 1;
      if ((a & (1 << 7)) == (b & (1 << 7))) result += 1;
      return result;
    }

    #endregion

    #region Convert Between Orientation Mask And Name

    /// <summary>
    /// Character i holds bit i, so bit 0 comes first: 26 gives "01011000".
    /// </summary>
    public static string NameFromMask(int mask)
    {
      for (int i = 0; i < 8; ++i)
        BUFFER[i] = (mask & (1 << i)) == 0 ? '0' : '1';

      return new string(BUFFER);
    }

    /// <summary>
    /// Does the inverse of NameFromMask. Any character other than '1' counts as clear, and a name
    /// shorter than eight characters throws.
    /// </summary>
    public static int MaskFromName(string name)
    {
      int mask = 0;
      for (int i = 0; i < 8; ++i)
        if (name[i] == '1') mask |= (1 << i);

      return mask;
    }

    #endregion

    #region Determine Tile Orientation

    /// <summary>
    /// Numbers the 3x3 block around the cell in reading order with k, skipping the centre, so k
    /// runs from 0 to 7. Cells outside the grid still advance k but leave their bit clear. For
    /// example, Own with matching tiles left and right gives bits 3 and 4, which is mask 24.
    /// </summary>
    public static int DetermineTileOrientation(ElraVik system, int row, int column, TileBrush brush)
    {
      if (brush.coalesce == Coalesce.None)
        return 0;

      int mask = 0;
      int k = 0;
      for (int neighborRow = row - 1; neighborRow <= row + 1; ++neighborRow)
      {
        if (neighborRow < 0 || neighborRow == system.rows)
        {
          k += 3;
          continue;
        }

        for (int neighborColumn = column - 1; neighborColumn <= column + 1; ++neighborColumn)
        {
          if (neighborColumn < 0 || neighborColumn == system.columns)
          {
            ++k;
            continue;
          }

          if ((neighborRow == row && neighborColumn == column))
            continue;

          TileData tile = system.GetTile(neighborRow, neighborColumn);
          if (tile != null && tile.brush != null)
          {
            switch (brush.coalesce)
            {
              case Coalesce.Own:
                if (tile.brush == brush) mask |= (1 << k);
                break;
              case Coalesce.Other:
                if (tile.brush != brush) mask |= (1 << k);
                break;
              case Coalesce.Any:
                mask |= (1 << k);
                break;
              case Coalesce.Group:
                if (tile.brush.tileGroup == brush.coalesceTileGroup) mask |= (1 << k);
                break;
            }
          }

          ++k;
        }
      }

      return mask;
    }

    #endregion
  }
}

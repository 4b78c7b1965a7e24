using UnityEngine;

namespace Rotorz.TileSystem
{
  /// <summary>
  /// Data of one painted tile.
  /// </summary>
  public class TileData
  {
    /// <summary>
    /// Game object created for the tile, if any.
    /// </summary>
    public GameObject gameObject;
    /// <summary>
    /// Brush that painted the tile.
    /// </summary>
    public TileBrush brush;
    /// <summary>
    /// <c>true</c> when the tile holds nothing.
    /// </summary>
    public bool empty = true;
    /// <summary>
    /// Mask of the orientation the tile was created with.
    /// </summary>
    public byte orientationMask;
    /// <summary>
    /// Index of the variation the tile was created with.
    /// </summary>
    public int variationIndex;

    internal int _flags;
  }
}

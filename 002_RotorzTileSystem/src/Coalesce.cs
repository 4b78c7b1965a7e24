namespace Rotorz.TileSystem
{
  /// <summary>
  /// Which neighbouring tiles a brush joins up with.
  /// </summary>
  public enum Coalesce
  {
    /// <summary>
    /// No neighbours; every tile takes orientation 0.
    /// </summary>
    None,
    /// <summary>
    /// Tiles of the same brush.
    /// </summary>
    Own,
    /// <summary>
    /// Tiles of other brushes.
    /// </summary>
    Other,
    /// <summary>
    /// Any tile.
    /// </summary>
    Any,
    /// <summary>
    /// Tiles whose brush's group is the brush's coalesce group.
    /// </summary>
    Group
  }
}

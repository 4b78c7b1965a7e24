namespace Rotorz.TileSystem
{
  /// <summary>
  /// Offset of a prefab's transform.
  /// </summary>
  public struct TransformOffset
  {
    /// <summary>
    /// No offset.
    /// </summary>
    public static readonly TransformOffset zero = new TransformOffset();
  }
}

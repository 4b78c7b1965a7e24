namespace Rotorz.TileSystem
{
  /// <summary>
  /// Where a brush is painting: the tile system, the cell and the painting brush.
  /// </summary>
  public interface IBrushContext
  {
    ElraVik tileSystem { get; }
    int row { get; }
    int column { get; }
    TileBrush brush { get; }
  }
}

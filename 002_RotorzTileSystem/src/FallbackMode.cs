namespace Rotorz.TileSystem
{
  /// <summary>
  /// What an oriented brush falls back to when no orientation matches its neighbours exactly.
  /// </summary>
  public enum FallbackMode
  {
    /// <summary>
    /// The orientation that agrees on most edges, then corners.
    /// </summary>
    NextBest,
    /// <summary>
    /// The default orientation, unless a candidate matches all four edges, or two edges with more
    /// corners than those before it.
    /// </summary>
    UseDefault
  }
}

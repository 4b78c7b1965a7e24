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
    /// Only a match on all four edges wins over the default orientation.
    /// </summary>
    UseDefault
  }
}

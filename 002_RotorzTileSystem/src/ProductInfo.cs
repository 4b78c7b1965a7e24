using System;

namespace Rotorz.TileSystem
{
  /// <summary>
  /// Product information.
  /// </summary>
  public static class ProductInfo
  {
    /// <summary>
    /// The product name.
    /// </summary>
    public const string name = "ElraVik";
    /// <summary>
    /// The name of the product developer.
    /// </summary>
    public const string developer = "Rotorz Limited";
    /// <summary>
    /// The url of the developer's website.
    /// </summary>
    public const string developerUri = "http://www.rotorz.example";
    /// <summary>
    /// Prefix for settings keys; the trailing dot lets a key name be appended directly.
    /// </summary>
    public const string settingsKey = "rotorz.tilesystem.";

    /// <summary>
    /// The version info.
    /// </summary>
    public static readonly Version version = new Version("1.1.3");
  }
}

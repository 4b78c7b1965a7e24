using UnityEngine;

namespace Rotorz.TileSystem
{
  /// <summary>
  /// <para>Atlas managers are used internally by atlasing system. It is possible to access
  /// these brushes from <see cref="TileBrushCollection"/> but this is generally not
  /// necessary or useful.</para>
  /// </summary>
  [AddComponentMenu("")] // Hide from "Add Component" menu
  public class AtlasManagerBrush : TileBrush
  {
    /// <summary>
    /// Serialized so the link survives saving; only code in this assembly can assign it.
    /// </summary>
    [SerializeField, HideInInspector]
    private AtlasManager _manager;

    public AtlasManager atlasManager
    {
      get { return this._manager; }
      internal set { this._manager = value; }
    }

    /// <summary>
    /// Is always <c>false</c>.
    /// </summary>
    public override bool isPhysical
    {
      get { return false; }
    }

    /// <summary>
    /// This brush has no preview.
    /// </summary>
    public override GameObject CreatePreviewObject(AliasTileBrush alias = null)
    {
      return null;
    }

    /// <summary>
    /// Paints nothing: the tile is left without a game object.
    /// </summary>
    protected internal override void CreateTile(IBrushContext context, TileData tile)
    {
    }
  }
}

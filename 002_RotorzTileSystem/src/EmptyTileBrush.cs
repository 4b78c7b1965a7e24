using UnityEngine;

namespace Rotorz.TileSystem
{
  [AddComponentMenu("")] // Hide from "Add Component" menu
  public sealed class EmptyTileBrush : TileBrush
  {
    /// <summary>
    /// Is always <c>false</c>.
    /// </summary>
    public override bool isPhysical
    {
      get { return false; }
    }

    /// <summary>
    /// Painting creates no game object.
    /// </summary>
    protected internal override void CreateTile(IBrushContext context, TileData tile)
    {
    }

    /// <summary>
    /// This brush has no preview.
    /// </summary>
    public override GameObject CreatePreviewObject(AliasTileBrush alias)
    {
      return null;
    }
  }
}

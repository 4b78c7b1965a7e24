using UnityEngine;

namespace Rotorz.TileSystem
{
  /// <summary>
  /// A tile brush that is used as an alias of another tile brush. Provides the option to
  /// override transforms and flags.
  /// </summary>
  [AddComponentMenu("")] // Hide from "Add Component" menu
  public class AliasTileBrush : TileBrush
  {
    /// <summary>
    /// Tile brush that <c>this</c> instance is an alias of. Inherits transform properties
    /// of <c>this</c> instance when <see cref="overrideTransforms"/> is <c>true</c>.
    /// </summary>
    public TileBrush aliasOf;
    /// <summary>
    /// Override transforms of tile brush that this instance is an alias of?
    /// </summary>
    public bool overrideTransforms = false;
    /// <summary>
    /// Override flags of tile brush that this instance is an alias of?
    /// </summary>
    public bool overrideFlags = false;

    #region Flags

    /// <summary>
    /// Sets or gets user flags. Uses flags of alias target when <see cref="overrideFlags"/>
    /// is <c>false</c>.
    /// </summary>
    internal override int userFlags
    {
      // Without overrideFlags, reads come from the alias target, or 0 when there is no target.
      get { return this.overrideFlags ? this._userFlags : (aliasOf != null ? aliasOf.userFlags : 0); }
      set
      {
        // Writes are dropped unless overrideFlags is set, so setting flags through the alias never
        // touches the target's flags.
        if (this.overrideFlags) {
          this._userFlags = value;
        }
      }
    }

    #endregion

    /// <summary>
    /// Is always <c>false</c>.
    /// </summary>
    public override bool isPhysical
    {
      get { return false; }
    }

    protected internal override TileData PrepareTileData(IBrushContext context, int variationIndex, bool refresh = false)
    {
      // Tile data is prepared wholly by the aliased brush, with the same context, variation and
      // refresh values.
      return this.aliasOf.PrepareTileData(context, variationIndex, refresh);
    }

    /// <summary>
    /// Creates a new instance of <see cref="GameObject"/> that can be used to preview
    /// this brush. Inherits properties of the brush that is aliased.
    /// </summary>
    /// <param name="alias">
    /// The <see cref="AliasTileBrush"/> that provides the final values for some properties
    /// that otherwise would use those of this instance. Should always be <c>null</c>.
    /// </param>
    /// <returns>
    /// A preview game object or <c>null</c>.
    /// </returns>
    public override GameObject CreatePreviewObject(AliasTileBrush alias = null)
    {
      // Passing this lets the target apply the alias's post-processing to the preview in place of
      // its own.
      return aliasOf != null ? this.aliasOf.CreatePreviewObject(this) : null;
    }

    /// <summary>
    /// Create instance of tile brush to be stored in tile system structure using the
    /// tile brush that is aliased.
    /// </summary>
    /// <param name="tile">
    /// Tile data structure.
    /// </param>
    protected internal override void CreateTile(IBrushContext context, TileData tile)
    {
      this.aliasOf.CreateTile(context, tile);
    }

    protected internal override void ApplyTransforms(IBrushContext context, TileData tile)
    {
      // With overrideTransforms this alias's own transform properties apply; otherwise the
      // target's do.
      if (this.overrideTransforms) {
        base.ApplyTransforms(context, tile);
      } else {
        this.aliasOf.ApplyTransforms(context, tile);
      }
    }

    public override Material GetNthMaterial(int n)
    {
      // Materials come from the target; null when no target is set.
      return aliasOf != null ? this.aliasOf.GetNthMaterial(n) : null;
    }
  }
}

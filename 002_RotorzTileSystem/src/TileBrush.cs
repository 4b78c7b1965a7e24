using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Rotorz.TileSystem
{
  /// <summary>
  /// Base class of every tile brush: prepares, creates and post-processes the tiles that a tile
  /// system paints with it.
  /// </summary>
  public abstract class TileBrush : MonoBehaviour
  {
    /// <summary>
    /// Variation index that asks the brush to pick a variation at random.
    /// </summary>
    public const int RANDOM_VARIATION = -2;

    /// <summary>
    /// Which neighbouring tiles this brush joins up with.
    /// </summary>
    public Coalesce coalesce = Coalesce.None;
    /// <summary>
    /// Group of this brush, matched against <see cref="coalesceTileGroup"/> of others.
    /// </summary>
    public int tileGroup;
    /// <summary>
    /// Group that this brush joins up with when <see cref="coalesce"/> is <c>Group</c>.
    /// </summary>
    public int coalesceTileGroup;

    [SerializeField, HideInInspector]
    internal int _userFlags;

    /// <summary>
    /// User flags given to the tiles painted with this brush.
    /// </summary>
    internal virtual int userFlags
    {
      get { return this._userFlags; }
      set { this._userFlags = value; }
    }

    /// <summary>
    /// Whether tiles of this brush are physical objects.
    /// </summary>
    public abstract bool isPhysical { get; }

    /// <summary>
    /// Creates a hidden game object that previews this brush, or <c>null</c>.
    /// </summary>
    public abstract GameObject CreatePreviewObject(AliasTileBrush alias = null);

    /// <summary>
    /// Prepares the data of a tile about to be painted at the context's cell; <c>null</c> erases
    /// the cell instead. <paramref name="refresh"/> is set when a neighbour's painting asks for
    /// the tile to be prepared again.
    /// </summary>
    protected internal virtual TileData PrepareTileData(IBrushContext context, int variationIndex, bool refresh = false)
    {
      TileData tile = new TileData();
      tile.brush = context.brush;
      tile.variationIndex = variationIndex;
      tile.empty = false;
      return tile;
    }

    /// <summary>
    /// Creates the game object of a prepared tile.
    /// </summary>
    protected internal abstract void CreateTile(IBrushContext context, TileData tile);

    /// <summary>
    /// Finishes the game object of a created tile.
    /// </summary>
    protected internal virtual void PostProcessTile(IBrushContext context, TileData tile)
    {
      this.ApplyTransforms(context, tile);
    }

    /// <summary>
    /// With a context the tile's object goes under the tile system at its cell, one unit a cell;
    /// in every case it takes the rotation and scale of this brush's transform.
    /// </summary>
    protected internal virtual void ApplyTransforms(IBrushContext context, TileData tile)
    {
      Transform tileTransform = tile.gameObject.transform;
      if (context != null)
      {
        tileTransform.parent = context.tileSystem.transform;
        tileTransform.localPosition = new Vector3(context.column, -context.row, 0);
      }
      tileTransform.localRotation = this.transform.localRotation;
      tileTransform.localScale = this.transform.localScale;
    }

    /// <summary>
    /// The n-th distinct shared material of this brush's renderers, or <c>null</c> past the end.
    /// </summary>
    public virtual Material GetNthMaterial(int n)
    {
      var materials = new List<Material>();
      foreach (Renderer renderer in this.GetComponentsInChildren<Renderer>())
        materials.AddRange(renderer.sharedMaterials);

      materials = materials.Distinct().ToList();
      return n < materials.Count ? materials[n] : null;
    }

    /// <summary>
    /// Components of type <typeparamref name="T"/> of <paramref name="root"/> and its children.
    /// </summary>
    protected T[] EditorGetComponentsInChildren<T>(Transform root) where T : Component
    {
      return root.GetComponentsInChildren<T>();
    }
  }
}

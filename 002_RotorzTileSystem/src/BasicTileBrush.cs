using UnityEngine;

namespace Rotorz.TileSystem
{
  /// <summary>
  /// A basic tile brush that is used for all non-proxy tiles. It is designed around Unity's
  /// prefab model.
  /// </summary>
  [AddComponentMenu("")] // Hide from "Add Component" menu
  public class BasicTileBrush : TileBrush
  {
    /// <summary>
    /// Is always <c>true</c>.
    /// </summary>
    public override bool isPhysical
    {
      get { return true; }
    }

    public override GameObject CreatePreviewObject(AliasTileBrush alias = null)
    {
      TileData tile = new TileData();

      // Create instance of prefab game object.
      GameObject gameObject = InternalUtility.InstantiatePrefab(this.gameObject) as GameObject;
      // Hidden and not saved, so the preview never appears in the hierarchy or persists with the
      // scene.
      gameObject.hideFlags = HideFlags.HideAndDontSave;
      InternalUtility.DisconnectPrefabInstance(gameObject);

      tile.gameObject = gameObject;
      // An alias post-processes instead of this brush, so the preview shows the alias's overrides.
      if (alias != null)
        alias.PostProcessTile(null, tile);
      else
        this.PostProcessTile(null, tile);

      // Reset after post-processing so the preview sits at the origin at unit scale.
      gameObject.transform.localPosition = Vector3.zero;
      gameObject.transform.localScale = Vector3.one;

      // Don't want tile brush to be visibible in preview!
      DestroyImmediate(gameObject.GetComponent<TileBrush>());

      // Remove unnecessary colliders from GUI preview.
      Collider[] colliders = gameObject.GetComponentsInChildren<Collider>();
      for (int i = 0; i < colliders.Length; ++i)
      {
        Collider collider = colliders[i];
        DestroyImmediate(collider);
      }

      return gameObject;
    }

    protected internal override void CreateTile(IBrushContext context, TileData tile)
    {
      // The painted copy loses its brush component so tiles don't carry brushes.
      tile.gameObject = InternalUtility.InstantiatePrefab(this.gameObject) as GameObject;
      InternalUtility.Destroy(tile.gameObject.GetComponent<TileBrush>());
    }
  }
}

/*
 * Chooses and builds one of several child orientation variants from the neighbouring cells that
 * coalesce with the brush. PrepareTileData turns the neighbour mask into the nearest child name
 * and stores that child's mask and a variation index. CreateTile later turns the stored mask back
 * into the name and instantiates the chosen variation, delegating to a nested TileBrush when the
 * variation has one. Previews and material lookup use only defaultOrientation.
 */
using System.Linq;
using UnityEngine;

namespace Rotorz.TileSystem
{
  /// <summary>
  /// Special tile brush that covers all possible permutations of a cohesive set of tiles.
  /// </summary>
  [AddComponentMenu("")] // Hide from "Add Component" menu
  public class OrientedTileBrush : TileBrush
  {
    /// <summary>
    /// The default orientation name to use, if others are not valid.
    /// </summary>
    public string defaultOrientation = "00000000";
    /// <summary>
    /// NextBest lets FindClosestOrientation accept a child that matches only some edge neighbours.
    /// Any other mode makes the first branch accept only children that match all four.
    /// </summary>
    public FallbackMode fallbackMode = FallbackMode.NextBest;
    /// <summary>
    /// When true, CreateTile keeps the tile's existing flags instead of taking the nested brush's
    /// user flags.
    /// </summary>
    public bool forceOverrideFlags = false;

    /// <summary>
    /// Is always <c>false</c>.
    /// </summary>
    public override bool isPhysical
    {
      get { return false; }
    }

    #region Query Orientation

    public string FindClosestOrientation(int orientation)
    {
      Transform root = this.transform;

      string targetName = OrientationUtility.NameFromMask(orientation);
      if (root.FindChild(targetName) != null)
        return targetName;

      // Find most compatible configuration.
      int strongRank = 2, weakRank = 0;
      // This name is kept when no child beats the starting ranks. Because strongRank starts at 2,
      // a candidate needs three or more matching edge bits, or exactly 2 with at least one
      // matching diagonal, to replace it.
      string resultName = this.defaultOrientation;


      for (int i = 0; i < root.childCount; ++i)
      {
        Transform trans = root.GetChild(i);
        // Only children carrying TileBrushOrientation are ranked, and their names are parsed as
        // masks.
        if (trans.GetComponent<TileBrushOrientation>() == null)
          continue;

        int mask = OrientationUtility.MaskFromName(trans.name);
        int rank = OrientationUtility.CountStrongConnections(orientation, mask);
        // Example: for mask 24, a child named "01011000" (26) scores 3 edge matches and 4 diagonal
        // matches, so under NextBest it replaces the default. Edge ties go to the else branch,
        // which keeps whichever child has more diagonal matches; the earlier child wins an exact
        // tie.
        if ((this.fallbackMode == FallbackMode.NextBest || rank == 4) && rank > strongRank)
        {
          strongRank = rank;
          weakRank = OrientationUtility.CountWeakConnections(orientation, mask);
          resultName = trans.name;
        }
        else if (rank == strongRank)
        {
          int cur = OrientationUtility.CountWeakConnections(orientation, mask);
          if (cur > weakRank)
          {
            resultName = trans.name;
            weakRank = cur;
          }
        }
      }

      return resultName;
    }

    /// <summary>
    /// Logs an error and returns null when no child has this name. A child without
    /// TileBrushOrientation also gives null, without a log.
    /// </summary>
    public TileBrushOrientation FindOrientationComponent(string orientation)
    {
      // Find target configuration.
      Transform orientationTransform = this.transform.FindChild(orientation);
      GameObject go = orientationTransform != null ? orientationTransform.gameObject : null;
      if (go == null)
      {
        Debug.LogError("No suitable orientation was found for brush '" + this.name + "'");
        return null;
      }

      return go.GetComponent<TileBrushOrientation>();
    }

    #endregion

    public override GameObject CreatePreviewObject(AliasTileBrush alias = null)
    {
      // The preview always shows the first variation of the default orientation, whatever the
      // neighbours are.
      TileBrushOrientation oriComp = this.FindOrientationComponent(this.defaultOrientation);

      // Sanity check!
      if (oriComp == null || oriComp.variations.Length == 0)
        return null;

      GameObject variationObject = oriComp.variations[0] as GameObject;
      if (variationObject == null)
        return null;

      TileData tile = new TileData();

      // Compatibility with Version 1.0: The biggest drawback of `OrientedTileBrush` in
      // oldschool format was the preview of the tile.
      TileBrush tileBrush = variationObject.GetComponent<TileBrush>();
      // A variation that is itself a brush builds its own preview, with the alias passed through,
      // and then this brush post-processes the result.
      if (tileBrush != null)
      {
        tile.gameObject = tileBrush.CreatePreviewObject(alias);
        if (tile.gameObject != null)
          this.PostProcessTile(null, tile);
        return tile.gameObject;
      }

      // Otherwise the preview is built much as in BasicTileBrush: a hidden, unsaved clone,
      // post-processed by the alias when one is given, reset to the origin at unit scale, with its
      // colliders removed.
      GameObject gameObject = InternalUtility.InstantiatePrefab(variationObject) as GameObject;
      gameObject.hideFlags = HideFlags.HideAndDontSave;
      InternalUtility.DisconnectPrefabInstance(gameObject);

      tile.gameObject = gameObject;

      if (alias != null)
        alias.PostProcessTile(null, tile);
      else
        this.PostProcessTile(null, tile);

      gameObject.transform.localPosition = Vector3.zero;
      gameObject.transform.localScale = Vector3.one;

      // Remove unnecessary colliders from GUI preview.
      Collider[] colliders = gameObject.GetComponentsInChildren<Collider>();
      for (int i = 0; i < colliders.Length; ++i)
      {
        Collider collider = colliders[i];
        InternalUtility.Destroy(collider);
      }

      return gameObject;
    }

    protected internal override TileData PrepareTileData(IBrushContext context, int variationIndex, bool refresh = false)
    {
      TileData tile = new TileData();
      // Records the context's brush rather than this instance.
      tile.brush = context.brush;
      tile.empty = false;

      int orientation = OrientationUtility.DetermineTileOrientation(context.tileSystem, context.row, context.column, context.brush);
      // The stored mask comes from the resolved child name, not from the raw neighbour mask, so
      // CreateTile finds the same child again.
      string orientationName = this.FindClosestOrientation(orientation);

      // The term mask is a little unfortunate for this operation! :(
      tile.orientationMask = (byte)OrientationUtility.MaskFromName(orientationName);

      TileBrushOrientation oriComp = this.FindOrientationComponent(orientationName);
      if (oriComp == null)
      {
        Debug.LogError("Brush orientation is missing `TileBrushOrientation` component");
        return null;
      }

      // If we don't have a variation, erase instead...
      if (oriComp.variations.Length == 0)
      {
        Debug.LogWarning("Brush orientation has no variations, erase instead");
        return null;
      }

      // RANDOM_VARIATION picks from 0 to Length-1, because Random.Range's integer upper bound is
      // exclusive.
      if (variationIndex == RANDOM_VARIATION)
        variationIndex = UnityEngine.Random.Range(0, oriComp.variations.Length);
      // Outside a refresh, an out-of-range index wraps: with 3 variations, -1 becomes 2 and 3
      // becomes 0. On a refresh the index is kept as given, and CreateTile later falls back to 0
      // when it is too large.
      if (refresh == false)
      {
        if (variationIndex < 0)
          variationIndex = oriComp.variations.Length - 1;
        else if (variationIndex >= oriComp.variations.Length)
          variationIndex = 0;
      }

      tile.variationIndex = variationIndex;
      return tile;
    }

    protected internal override void CreateTile(IBrushContext context, TileData tile)
    {
      string orientationName = OrientationUtility.NameFromMask(tile.orientationMask);

      TileBrushOrientation oriComp = this.FindOrientationComponent(orientationName);
      if (oriComp == null)
      {
        Debug.LogError("Brush orientation is missing `TileBrushOrientation` component");
        return;
      }
      if (oriComp.variations.Length == 0)
      {
        Debug.LogWarning("Brush orientation has no variations, erase instead");
        return;
      }

      // Sanity guard to prevent invalid variation index
      int variationIndex = tile.variationIndex < oriComp.variations.Length ? tile.variationIndex : 0;
      // An empty or non-GameObject entry ends the call with tile.gameObject left untouched.
      GameObject variationObject = oriComp.variations[variationIndex] as GameObject;
      if (variationObject == null)
        return;

      TileBrush tileBrush = variationObject.GetComponent<TileBrush>();
      if (tileBrush != null)
      {
        if (!this.forceOverrideFlags)
        {
          // The bits covered by 0x8FFFF are cleared and replaced with the nested brush's user
          // flags; all other bits of _flags are kept.
          tile._flags = (tile._flags & ~0x8FFFF) | tileBrush.userFlags;
        }
        // The nested brush both creates and post-processes the tile; this brush adds no
        // post-processing of its own.
        tileBrush.CreateTile(context, tile);
        tileBrush.PostProcessTile(context, tile);
        return;
      }

      // For a plain prefab variation, any TileBrush component on the clone is removed.
      tile.gameObject = InternalUtility.InstantiatePrefab(variationObject) as GameObject;
      if (tile.gameObject != null)
      {
        // Just in case brush component has been added to the prefab...
        TileBrush aliasBrush = tile.gameObject.GetComponent<TileBrush>();
        if (aliasBrush != null)
          InternalUtility.Destroy(aliasBrush);
      }
    }

    /// <summary>
    /// Reads materials only from the default orientation, and only when its first variation slot is
    /// filled.
    /// </summary>
    public override Material GetNthMaterial(int n)
    {
      Transform orientationTransform = this.transform.FindChild(this.defaultOrientation);
      GameObject go = orientationTransform != null ? orientationTransform.gameObject : null;
      if (go == null)
        return null;

      TileBrushOrientation oriComp = go.GetComponent<TileBrushOrientation>();

      // Sanity check!
      if (oriComp == null || oriComp.variations.Length == 0)
        return null;
      if (oriComp.variations[0] == null)
        return null;

      // Find all materials of variations.
      var materials = new System.Collections.Generic.List<Material>();

      // Both paths collect the shared materials of every variation's renderers; an empty slot is
      // skipped.
      if (Application.isEditor)
      {
        foreach (Object o in oriComp.variations)
        {
          GameObject variationObject = (GameObject)o;
          if (variationObject == null)
            continue;
          // In the editor the renderers are gathered through EditorGetComponentsInChildren on the
          // variation's transform.
          Renderer[] renderers = this.EditorGetComponentsInChildren<Renderer>(variationObject.transform);
          for (int j = 0; j < renderers.Length; ++j)
          {
            Renderer renderer = renderers[j];
            materials.AddRange(renderer.sharedMaterials);
          }
        }
      }
      else
      {
        foreach (Object o in oriComp.variations)
        {
          GameObject variationObject = (GameObject)o;
          if (variationObject == null)
            continue;
          Renderer[] renderers = variationObject.GetComponentsInChildren<Renderer>();
          for (int j = 0; j < renderers.Length; ++j)
          {
            Renderer renderer = renderers[j];
            materials.AddRange(renderer.sharedMaterials);
          }
        }
      }

      // Remove duplicates!
      materials = materials.Distinct().ToList();

      // n indexes the de-duplicated list, and an index past its end gives null.
      return n < materials.Count ? materials[n] : null;
    }
  }
}

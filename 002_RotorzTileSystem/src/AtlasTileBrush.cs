/*
 * Basic tile brush that also stores an atlas texture and a row, column and tile size within it.
 */
using UnityEngine;

namespace Rotorz.TileSystem
{
  [AddComponentMenu("")] // Hide from "Add Component" menu
  public class AtlasTileBrush : BasicTileBrush
  {
    public Texture atlasTexture;
    public int atlasRow;
    public int atlasColumn;
    public int atlasTileWidth;
    public int atlasTileHeight;
  }
}

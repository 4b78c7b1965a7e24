// The tile library's example: a small tile system painted with a basic brush, an alias of it and
// an oriented brush, on the engine stand-in; it prints each painted cell.
using System;
using Rotorz.TileSystem;
using UnityEngine;

static class Program
{
  static void Main()
  {
    ElraVik system = new GameObject("Tile System").AddComponent<ElraVik>();
    system.rows = 2;
    system.columns = 4;

    GameObject stone = new GameObject("Stone");
    stone.AddComponent<Renderer>();
    BasicTileBrush stoneBrush = stone.AddComponent<BasicTileBrush>();

    AliasTileBrush bigStone = new GameObject("Big Stone").AddComponent<AliasTileBrush>();
    bigStone.aliasOf = stoneBrush;
    bigStone.overrideTransforms = true;
    bigStone.transform.localScale = new Vector3(2, 2, 2);

    // Grass joins up with its own tiles: one orientation a neighbour layout, named by its mask.
    OrientedTileBrush grass = new GameObject("Grass").AddComponent<OrientedTileBrush>();
    grass.coalesce = Coalesce.Own;
    foreach (string orientation in new[] { "00000000", "00010000", "00001000", "00011000" })
    {
      GameObject child = new GameObject(orientation);
      child.transform.parent = grass.transform;
      child.AddComponent<TileBrushOrientation>().variations = new UnityEngine.Object[] {
        new GameObject("Grass " + orientation + " A"), new GameObject("Grass " + orientation + " B") };
    }

    system.PaintTile(0, 0, stoneBrush, 0);
    system.PaintTile(0, 2, bigStone, 0);
    system.PaintTile(1, 0, grass, 0);
    system.PaintTile(1, 1, grass, 1);
    system.PaintTile(1, 2, grass, 0);
    // Replaced tiles are destroyed at the end of the frame.
    EngineHost.Frame();

    for (int row = 0; row < system.rows; ++row)
      for (int column = 0; column < system.columns; ++column)
      {
        TileData tile = system.GetTile(row, column);
        if (tile != null)
          Console.WriteLine("cell " + row + "," + column + ": " + tile.gameObject.name + " at " + tile.gameObject.transform.position
            + " scale " + tile.gameObject.transform.localScale + ", orientation " + OrientationUtility.NameFromMask(tile.orientationMask));
      }
  }
}

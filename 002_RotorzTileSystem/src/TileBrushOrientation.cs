using UnityEngine;

namespace Rotorz.TileSystem
{
  /// <summary>
  /// One orientation of an oriented brush: a child named after its mask, holding the variations
  /// painted for it.
  /// </summary>
  [AddComponentMenu("")] // Hide from "Add Component" menu
  public class TileBrushOrientation : MonoBehaviour
  {
    /// <summary>
    /// Prefabs, or game objects with their own brush, to paint.
    /// </summary>
    public Object[] variations = new Object[0];
  }
}

using UnityEngine;

namespace Rotorz.TileSystem
{
  /// <summary>
  /// Holds only the procedural flag; hidden from the Add Component menu.
  /// </summary>
  [AddComponentMenu("")] // Hide from "Add Component" menu
  public class AtlasManager : MonoBehaviour
  {
    /// <summary>
    /// <c>true</c> when atlases are created procedurally at runtime or <c>false</c> when
    /// atlasses are encoded into project via <c>GeneratedAtlasAsset</c>.
    /// </summary>
    public bool procedural;
  }
}

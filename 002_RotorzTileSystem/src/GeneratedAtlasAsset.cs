using UnityEngine;

namespace Rotorz.TileSystem
{
  /// <summary>
  /// Provides access to result of baked atlases.
  /// </summary>
  /// <seealso cref="AtlasUtility"/>
  public sealed class GeneratedAtlasAsset : ScriptableObject
  {
    /// <summary>
    /// Assigned from inside the assembly; serialized so baked meshes persist with the asset.
    /// </summary>
    [SerializeField, HideInInspector]
    internal Mesh[] _meshes;

    /// <summary>
    /// Create instance of class.
    /// </summary>
    public GeneratedAtlasAsset()
    {
    }

    /// <summary>
    /// Array of merged meshes for each possible configuration.
    /// </summary>
    public Mesh[] Meshes
    {
      // Returns the stored array itself, not a copy.
      get { return _meshes; }
    }
  }
}

/*
 * Routes prefab instantiation, destruction, wireframe hiding, prefab disconnection and prefab
 * offset lookup through one replaceable instance. Each public static method forwards to a virtual
 * Impl method on that instance, so installing a subclass changes the behaviour at every call site
 * at once. The base versions fall back to plain runtime calls or do nothing. The grid colour and
 * chunk properties likewise read the fields of whichever instance is installed.
 */
using UnityEngine;

namespace Rotorz.TileSystem
{
  /// <summary>
  /// Provides internal utility methods whose implementation can be overridden when
  /// running within the Unity editor.
  /// </summary>
  internal class InternalUtility
  {
    /// <summary>
    /// Static, so it is shared whichever instance is installed.
    /// </summary>
    internal static ElraVik _selectedSystem;
    internal Color _backgroundGridColor;
    internal Color _majorGridColor;
    internal Color _minorGridColor;
    internal Color _chunkGridColor;
    internal bool _showChunks;

    protected InternalUtility()
    {}

    /// <summary>
    /// Public and assignable: replacing it with a subclass, which the protected constructor
    /// permits, redirects every static wrapper and property in this class.
    /// </summary>
    public static InternalUtility instance = new InternalUtility();

    #region Unity Specific Utilities

    public static Object InstantiatePrefab(Object asset)
    {
      return instance.InstantiatePrefabImpl(asset);
    }

    public static void Destroy(Object obj)
    {
      instance.DestroyImpl(obj);
    }

    public static void HideEditorWireframe(GameObject go)
    {
      instance.HideEditorWireframeImpl(go);
    }

    public static void DisconnectPrefabInstance(Object targetObject)
    {
      instance.DisconnectPrefabInstanceImpl(targetObject);
    }

    public static TransformOffset GetPrefabTransformOffset(GameObject targetObject)
    {
      return instance.GetPrefabTransformOffsetImpl(targetObject);
    }

    #endregion

    #region Unity Editor Specific Utilities

    public static Color backgroundGridColor
    {
      get { return instance._backgroundGridColor; }
    }

    public static Color majorGridColor
    {
      get { return instance._majorGridColor; }
    }

    public static Color minorGridColor
    {
      get { return instance._minorGridColor; }
    }

    public static Color chunkGridColor
    {
      get { return instance._chunkGridColor; }
    }

    public static bool showChunks
    {
      get { return instance._showChunks; }
    }

    #endregion

    #region Methods That Can Be Overridden By Unity Editor

    /// <summary>
    /// The default is a plain Object.Instantiate clone.
    /// </summary>
    internal virtual Object InstantiatePrefabImpl(Object asset)
    {
      return Object.Instantiate(asset);
    }

    internal virtual void DestroyImpl(Object instance)
    {
      Object.Destroy(instance);
    }

    internal virtual void HideEditorWireframeImpl(GameObject go)
    {
    }

    internal virtual void DisconnectPrefabInstanceImpl(Object targetObject)
    {
    }

    /// <summary>
    /// The default reports a zero offset; only an override can supply another.
    /// </summary>
    internal virtual TransformOffset GetPrefabTransformOffsetImpl(GameObject targetObject)
    {
      return TransformOffset.zero;
    }

    #endregion
  }
}

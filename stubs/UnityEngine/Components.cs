// Engine stand-in (UnityEngine): renderers, materials, colliders, bodies, cameras, sound and
// particles, and the physics queries the project makes. No rendering, no physics simulation and no
// sound output: bodies keep the velocity code gives them, and the host delivers contacts.
using System;
using System.Collections.Generic;

namespace UnityEngine {
    public enum HideFlags { None = 0, HideAndDontSave = 61 }

    [Flags]
    public enum RigidbodyConstraints {
        None = 0,
        FreezePositionX = 2,
        FreezePositionY = 4,
        FreezePositionZ = 8,
        FreezeRotationX = 16,
        FreezeRotationY = 32,
        FreezeRotationZ = 64,
        FreezePosition = 14,
        FreezeRotation = 112,
        FreezeAll = 126
    }

    public enum RigidbodyInterpolation { None, Interpolate, Extrapolate }

    public class Texture : Object {
    }

    public class Texture2D : Texture {
    }

    public class AudioClip : Object {
    }

    public class Mesh : Object {
    }

    public class ScriptableObject : Object {
    }

    public class TextAsset : Object {
        public string text;
    }

    public class Material : Object {
        public Texture mainTexture;
        public Color color = Color.white;
        public Vector2 mainTextureScale = new Vector2(1, 1);

        public Material() {
        }

        public Material(Material source) {
            name = source.name;
            mainTexture = source.mainTexture;
            color = source.color;
            mainTextureScale = source.mainTextureScale;
        }
    }

    public class Renderer : Component {
        public bool enabled = true;
        public Material[] sharedMaterials = { new Material() };
        private Material instance;

        public Material sharedMaterial {
            get { return sharedMaterials[0]; }
            set { sharedMaterials = new Material[] { value }; }
        }

        /// <summary>
        /// The renderer's own copy of its shared material, made on first use.
        /// </summary>
        public Material material {
            get {
                if (instance == null) {
                    // The copy keeps the shared material's name, where Unity adds " (Instance)" to
                    // it.
                    instance = new Material(sharedMaterial);
                    sharedMaterial = instance;
                }
                return instance;
            }
        }
    }

    public class Collider : Component {
        public bool enabled = true;
    }

    public class BoxCollider : Collider {
        public Vector3 center;
        public Vector3 size = Vector3.one;
    }

    public class SphereCollider : Collider {
        public Vector3 center;
        public float radius = 0.5f;
    }

    public class Rigidbody : Component {
        public Vector3 velocity;
        public bool useGravity = true;
        public RigidbodyConstraints constraints;
        public RigidbodyInterpolation interpolation;
    }

    public struct ContactPoint {
        public Vector3 point;
        public Vector3 normal;
    }

    public class Collision {
        public Collider collider;
        public ContactPoint[] contacts;
    }

    public struct RaycastHit {
        public Collider collider;
        public float distance;
        public Vector3 point;
    }

    public static class Physics {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance) {
            // Hits every layer, where Unity's default mask leaves out the Ignore Raycast layer.
            RaycastHit[] hits = RaycastAll(ray.origin, ray.direction, distance, ~0);
            hitInfo = hits.Length > 0 ? hits[0] : new RaycastHit();
            return hits.Length > 0;
        }

        /// <summary>
        /// Enabled box and sphere colliders of the scene on the mask's layers, nearest first; a
        /// collider that the ray starts in is skipped.
        /// </summary>
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float distance, int layerMask) {
            // Hits come back sorted nearest first, and only box and sphere colliders can be hit;
            // Unity hits every collider type and gives no set order.
            Vector3 d = direction.normalized;
            List<RaycastHit> hits = new List<RaycastHit>();
            foreach (GameObject go in EngineHost.scene.ToArray()) {
                if ((layerMask & (1 << go.layer)) == 0) {
                    continue;
                }
                foreach (Component component in go.components) {
                    Collider collider = component as Collider;
                    float t;
                    if (collider != null && collider.enabled && Hit(collider, origin, d, out t) && t <= distance) {
                        hits.Add(new RaycastHit { collider = collider, distance = t, point = origin + d * t });
                    }
                }
            }
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits.ToArray();
        }

        private static bool Hit(Collider collider, Vector3 origin, Vector3 d, out float t) {
            Transform tr = collider.transform;
            t = 0;
            BoxCollider box = collider as BoxCollider;
            if (box != null) {
                // The box is tested in its own space, where the ray keeps its parameter.
                Vector3 o = tr.InverseTransformPoint(origin) - box.center;
                Vector3 v = tr.InverseTransformPoint(origin + d) - tr.InverseTransformPoint(origin);
                float[] oa = { o.x, o.y, o.z }, va = { v.x, v.y, v.z }, half = { box.size.x / 2, box.size.y / 2, box.size.z / 2 };
                float near = float.MinValue, far = float.MaxValue;
                bool inside = true;
                for (int i = 0; i < 3; i++) {
                    inside &= Math.Abs(oa[i]) <= half[i] + 1e-4f;
                    if (Math.Abs(va[i]) < 1e-9f) {
                        if (Math.Abs(oa[i]) > half[i]) {
                            return false;
                        }
                        continue;
                    }
                    float t1 = (-half[i] - oa[i]) / va[i], t2 = (half[i] - oa[i]) / va[i];
                    near = Math.Max(near, Math.Min(t1, t2));
                    far = Math.Min(far, Math.Max(t1, t2));
                }
                t = near;
                return !inside && near <= far && near >= 0;
            }
            SphereCollider sphere = collider as SphereCollider;
            if (sphere != null) {
                // The radius takes the largest of the transform's axis scales, whatever its rotation.
                Vector3 s = tr.TransformPoint(Vector3.zero);
                float r = sphere.radius * Math.Max((tr.TransformPoint(Vector3.right) - s).magnitude,
                    Math.Max((tr.TransformPoint(Vector3.up) - s).magnitude, (tr.TransformPoint(Vector3.forward) - s).magnitude));
                Vector3 oc = origin - tr.TransformPoint(sphere.center);
                float b = oc.x * d.x + oc.y * d.y + oc.z * d.z, c = oc.x * oc.x + oc.y * oc.y + oc.z * oc.z - r * r;
                if (c <= 0 || b * b - c < 0) {
                    return false;
                }
                t = -b - (float)Math.Sqrt(b * b - c);
                return t >= 0;
            }
            return false;
        }
    }

    public class Camera : Behaviour {
        public Rect rect = new Rect(0, 0, 1, 1);
        public float fieldOfView = 60;

        /// <summary>
        /// The camera tagged MainCamera.
        /// </summary>
        public static Camera main {
            get {
                // Takes the first object with the tag even if its camera is disabled, where Unity
                // returns only an enabled camera.
                GameObject go = GameObject.FindGameObjectWithTag("MainCamera");
                return go != null ? go.camera : null;
            }
        }

        public static Camera mainCamera { get { return main; } }

        /// <summary>
        /// A perspective view along the camera's Z, in pixels of its rect on the screen.
        /// </summary>
        public Vector3 WorldToScreenPoint(Vector3 position) {
            Vector3 p = transform.InverseTransformPoint(position);
            float w = Screen.width * rect.width, h = Screen.height * rect.height;
            float tan = (float)Math.Tan(fieldOfView * Math.PI / 360.0) * p.z;
            return new Vector3(
                Screen.width * rect.x + (p.x / (tan * w / h) * 0.5f + 0.5f) * w,
                Screen.height * rect.y + (p.y / tan * 0.5f + 0.5f) * h,
                p.z);
        }
    }

    public class AudioSource : Behaviour {
        public AudioClip clip;
        public float pitch = 1;
        public bool isPlaying;

        public void Play() {
            // isPlaying stays true until code clears it; in Unity it goes false when a clip ends.
            isPlaying = true;
        }
    }

    public class AudioListener : Behaviour {
        public static float volume = 1;
    }

    /// <summary>
    /// Counts what it emits; nothing is simulated.
    /// </summary>
    public class ParticleSystem : Component {
        public int particleCount;
        public bool isPlaying;

        public void Emit(int count) {
            // The count only grows, where Unity's particles die off and lower it.
            particleCount += count;
        }

        public void Play() {
            isPlaying = true;
        }
    }
}

// Engine stand-in (UnityEngine): objects, game objects, components, scripts and transforms, as the
// project's callers use them. Not the engine itself: no rendering, no editor, no serialisation.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
    public class Object {
        private string objectName;
        public HideFlags hideFlags;
        internal bool destroyed;

        public virtual string name {
            get { return objectName; }
            set { objectName = value; }
        }

        /// <summary>
        /// A game object is copied deeply, children and components included, into the scene; any
        /// other object is copied as it is.
        /// </summary>
        public static Object Instantiate(Object original) {
            GameObject source = original as GameObject;
            if (source == null) {
                // A component is cloned on its own and still points at the original's game object,
                // where Unity copies the whole game object and returns the component on the copy.
                Object clone = (Object)original.MemberwiseClone();
                clone.name = original.name + "(Clone)";
                return clone;
            }
            List<MonoBehaviour> scripts = new List<MonoBehaviour>();
            GameObject copy = Copy(source, null, scripts);
            copy.name = source.name + "(Clone)";
            foreach (MonoBehaviour script in scripts) {
                EngineHost.Awake(script);
            }
            return copy;
        }

        private static GameObject Copy(GameObject source, Transform parent, List<MonoBehaviour> scripts) {
            GameObject copy = new GameObject(source.name);
            copy.tag = source.tag;
            copy.layer = source.layer;
            copy.hideFlags = source.hideFlags;
            Transform from = source.transform, to = copy.transform;
            to.SetParent(parent);
            to.localPosition = from.localPosition;
            to.localRotation = from.localRotation;
            to.localScale = from.localScale;
            foreach (Component component in source.components) {
                if (component is Transform) {
                    continue;
                }
                // The clone's fields still refer to the original's objects and components, where
                // Unity points references within the copied hierarchy at the copies.
                Component clone = (Component)component.MemberwiseClone();
                clone.gameObject = copy;
                copy.components.Add(clone);
                if (clone is MonoBehaviour) {
                    ((MonoBehaviour)clone).started = false;
                    scripts.Add((MonoBehaviour)clone);
                }
            }
            foreach (Transform child in from.children) {
                Copy(child.gameObject, to, scripts);
            }
            return copy;
        }

        /// <summary>
        /// Takes effect at the end of the frame.
        /// </summary>
        public static void Destroy(Object obj) {
            EngineHost.destroyQueue.Add(obj);
        }

        public static void DestroyImmediate(Object obj) {
            // A destroyed object is not equal to null here, since == is not overloaded; in Unity
            // it compares equal to null once destroyed, so null tests behave differently.
            if (obj == null || obj.destroyed) {
                return;
            }
            obj.destroyed = true;
            GameObject go = obj as GameObject;
            Component component = obj as Component;
            if (go != null) {
                foreach (Transform child in go.transform.children.ToArray()) {
                    DestroyImmediate(child.gameObject);
                }
                foreach (Component c in go.components) {
                    c.destroyed = true;
                }
                go.transform.SetParent(null);
                EngineHost.scene.Remove(go);
            } else if (component != null) {
                // A Transform is taken out of the list like any other component here, where Unity
                // refuses to destroy a Transform.
                component.gameObject.components.Remove(component);
            }
        }
    }

    public sealed class GameObject : Object {
        internal readonly List<Component> components = new List<Component>();
        internal bool inScene = true;
        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object") {
        }

        public GameObject(string name) {
            this.name = name;
            Transform t = new Transform();
            t.gameObject = this;
            components.Add(t);
            EngineHost.scene.Add(this);
        }

        public GameObject gameObject { get { return this; } }
        public Transform transform { get { return (Transform)components[0]; } }
        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public Collider collider { get { return GetComponent<Collider>(); } }
        public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
        public AudioSource audio { get { return GetComponent<AudioSource>(); } }
        public Camera camera { get { return GetComponent<Camera>(); } }
        public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }

        public T AddComponent<T>() where T : Component {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type) {
            Component component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            components.Add(component);
            if (component is MonoBehaviour) {
                EngineHost.Awake((MonoBehaviour)component);
            }
            return component;
        }

        public T GetComponent<T>() where T : Component {
            return (T)GetComponent(typeof(T));
        }

        /// <summary>
        /// The type may be an interface.
        /// </summary>
        public Component GetComponent(Type type) {
            foreach (Component component in components) {
                if (type.IsInstanceOfType(component)) {
                    return component;
                }
            }
            return null;
        }

        public T GetComponentInChildren<T>() where T : Component {
            return (T)GetComponentInChildren(typeof(T));
        }

        /// <summary>
        /// The object itself first, then its children depth-first.
        /// </summary>
        public Component GetComponentInChildren(Type type) {
            Component found = GetComponent(type);
            for (int i = 0; found == null && i < transform.childCount; i++) {
                found = transform.GetChild(i).gameObject.GetComponentInChildren(type);
            }
            return found;
        }

        public T[] GetComponentsInChildren<T>() where T : Component {
            List<T> found = new List<T>();
            Collect(found);
            return found.ToArray();
        }

        private void Collect<T>(List<T> found) where T : Component {
            foreach (Component component in components) {
                if (component is T) {
                    found.Add((T)component);
                }
            }
            foreach (Transform child in transform.children) {
                child.gameObject.Collect(found);
            }
        }

        /// <summary>
        /// Calls the method of that name, private ones too, on every script of the object, with
        /// the value when the method takes one argument.
        /// </summary>
        public void SendMessage(string methodName, object value = null) {
            // Nothing is reported when no script has the method, where Unity logs an error by
            // default.
            foreach (Component component in components.ToArray()) {
                if (component is MonoBehaviour && !component.destroyed) {
                    EngineHost.Call((MonoBehaviour)component, methodName, value);
                }
            }
        }

        public static GameObject Find(string name) {
            // A name containing '/' is matched as it stands, not read as a path as Unity does.
            return EngineHost.scene.Find(go => go.name == name);
        }

        public static GameObject FindGameObjectWithTag(string tag) {
            // An unknown tag gives null here, where Unity throws for a tag that is not defined.
            return EngineHost.scene.Find(go => go.tag == tag);
        }

        public static GameObject[] FindGameObjectsWithTag(string tag) {
            return EngineHost.scene.FindAll(go => go.tag == tag).ToArray();
        }
    }

    public class Component : Object {
        public GameObject gameObject { get; internal set; }

        public Transform transform { get { return gameObject.transform; } }
        public string tag { get { return gameObject.tag; } }
        public Renderer renderer { get { return gameObject.renderer; } }
        public Collider collider { get { return gameObject.collider; } }
        public Rigidbody rigidbody { get { return gameObject.rigidbody; } }
        public AudioSource audio { get { return gameObject.audio; } }
        public Camera camera { get { return gameObject.camera; } }
        public ParticleSystem particleSystem { get { return gameObject.particleSystem; } }

        public override string name {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }
        public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
        public T GetComponentInChildren<T>() where T : Component { return gameObject.GetComponentInChildren<T>(); }
        public Component GetComponentInChildren(Type type) { return gameObject.GetComponentInChildren(type); }
        public T[] GetComponentsInChildren<T>() where T : Component { return gameObject.GetComponentsInChildren<T>(); }
    }

    public class Behaviour : Component {
        public bool enabled = true;
    }

    /// <summary>
    /// Awake when added, Start before its first frame, then FixedUpdate and Update every frame.
    /// </summary>
    public class MonoBehaviour : Behaviour {
        internal bool started;

        public void StartCoroutine(IEnumerator routine) {
            EngineHost.StartCoroutine(this, routine);
        }
    }

    public class Transform : Component {
        private Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        /// <summary>
        /// Setting it keeps the world position and rotation.
        /// </summary>
        public Transform parent {
            get { return parentTransform; }
            set {
                Vector3 worldPosition = position;
                Quaternion worldRotation = rotation;
                // Only position and rotation are restored; localScale is kept, so world scale
                // changes under a scaled parent, where Unity adjusts localScale to keep it.
                SetParent(value);
                rotation = worldRotation;
                position = worldPosition;
            }
        }

        internal void SetParent(Transform value) {
            if (parentTransform != null) {
                parentTransform.children.Remove(this);
            }
            parentTransform = value;
            if (value != null) {
                value.children.Add(this);
            }
        }

        public Vector3 position {
            get { return parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition); }
            set { localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
        }

        public Quaternion rotation {
            get { return parentTransform == null ? localRotation : parentTransform.rotation * localRotation; }
            set { localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
        }

        public Vector3 eulerAngles {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        public Vector3 localEulerAngles {
            get { return localRotation.eulerAngles; }
            set { localRotation = Quaternion.Euler(value); }
        }

        public int childCount { get { return children.Count; } }

        public Transform GetChild(int index) {
            return children[index];
        }

        public Transform FindChild(string name) {
            // Matches only a direct child's exact name; Unity's lookup also takes a path.
            return children.Find(child => child.name == name);
        }

        public Vector3 TransformPoint(Vector3 point) {
            Vector3 v = localPosition + localRotation * Vector3.Scale(localScale, point);
            return parentTransform == null ? v : parentTransform.TransformPoint(v);
        }

        public Vector3 InverseTransformPoint(Vector3 point) {
            Vector3 v = parentTransform == null ? point : parentTransform.InverseTransformPoint(point);
            v = Quaternion.Inverse(localRotation) * (v - localPosition);
            return new Vector3(v.x / localScale.x, v.y / localScale.y, v.z / localScale.z);
        }
    }
}

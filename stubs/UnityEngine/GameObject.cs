// Stand-in for the engine's UnityEngine.GameObject: a named node holding components (Transform first),
// active state, component lookup, SendMessage and Find by name or "a/b" path among active objects.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Keeps a node's components in a list whose first entry is the Transform made by the
    /// constructor, and hands registration, activation changes, component creation, hierarchy
    /// searches and message sending to EngineLoop; activeInHierarchy walks up the parents and, at
    /// the root, reports whether the object was registered with the scene.
    /// </summary>
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfFlag = true;
        internal bool keepOnLoad;
        internal bool inScene;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, true)
        {
        }

        internal GameObject(string name, bool inScene)
        {
            this.name = name;
            var t = new Transform();
            t.gameObject = this;
            components.Add(t);
            this.inScene = inScene;
            if (inScene) EngineLoop.register(this);
        }

        public Transform transform
        {
            get { return (Transform)components[0]; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        /// <summary>
        /// Any string is accepted as a tag here, unlike Unity, which throws when the tag is not
        /// defined in the project.
        /// </summary>
        public string tag { get; set; } = "Untagged";

        public bool activeSelf
        {
            get { return activeSelfFlag; }
        }

        public bool activeInHierarchy
        {
            get
            {
                Transform t = transform;
                for (; ; t = t.parentTransform)
                {
                    if (!t.gameObject.activeSelfFlag) return false;
                    if (t.parentTransform == null) return t.gameObject.inScene;
                }
            }
        }

        public bool active
        {
            get { return activeInHierarchy; }
            set { SetActive(value); }
        }

        public Renderer renderer
        {
            get { return GetComponent<Renderer>(); }
        }

        public Collider collider
        {
            get { return GetComponent<Collider>(); }
        }

        public void SetActive(bool value)
        {
            if (activeSelfFlag == value) return;
            var before = EngineLoop.activeStates(this);
            activeSelfFlag = value;
            EngineLoop.activeChanged(before);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            return EngineLoop.addComponent(this, componentType);
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
                if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }

        public T[] GetComponents<T>()
        {
            return EngineLoop.collect<T>(this, false, true);
        }

        public T GetComponentInChildren<T>()
        {
            return (T)(object)GetComponentInChildren(typeof(T));
        }

        public Component GetComponentInChildren(Type type)
        {
            List<Component> found = EngineLoop.collect(this, type, true, false);
            return found.Count > 0 ? found[0] : null;
        }

        public T[] GetComponentsInChildren<T>()
        {
            return EngineLoop.collect<T>(this, true, false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return EngineLoop.collect<T>(this, true, includeInactive);
        }

        public Component[] GetComponentsInChildren(Type type)
        {
            return EngineLoop.collect(this, type, true, false).ToArray();
        }

        public void SendMessage(string methodName)
        {
            EngineLoop.sendMessage(this, methodName, null, false);
        }

        public void SendMessage(string methodName, object value)
        {
            EngineLoop.sendMessage(this, methodName, value, true);
        }

        public static GameObject Find(string name)
        {
            if (name == null) return null;
            bool fromRoot = name.StartsWith("/");
            string[] parts = name.Trim('/').Split('/');
            foreach (GameObject go in EngineLoop.sceneObjects())
            {
                if (go.destroyed || !go.activeInHierarchy || go.name != parts[parts.Length - 1]) continue;
                Transform t = go.transform;
                bool match = true;
                for (int i = parts.Length - 2; i >= 0 && match; i--)
                {
                    t = t.parentTransform;
                    match = t != null && t.gameObject.name == parts[i];
                }
                if (match && (!fromRoot || t.parentTransform == null)) return go;
            }
            return null;
        }

    }
}

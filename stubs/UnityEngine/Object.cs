// Stand-in for the engine's UnityEngine.Object: base of scene objects, components and assets.
// Destroyed objects read as null (bool conversion, ==/!= against null, Equals(null)).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Equality compares references, except that a destroyed object counts as equal to null;
    /// hashing uses reference identity, and destroying, copying and finding objects go to
    /// EngineLoop or walk its registered scene objects.
    /// </summary>
    public class Object
    {
        internal bool destroyed;
        internal bool pendingDestroy;
        string objectName = "";

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        internal Object shallowCopy()
        {
            var copy = (Object)MemberwiseClone();
            copy.pendingDestroy = false;
            return copy;
        }

        internal static bool alive(Object o)
        {
            return !ReferenceEquals(o, null) && !o.destroyed;
        }

        public static implicit operator bool(Object o)
        {
            return alive(o);
        }

        static bool compare(Object a, Object b)
        {
            if (ReferenceEquals(a, null)) return !alive(b);
            if (ReferenceEquals(b, null)) return !alive(a);
            return ReferenceEquals(a, b);
        }

        public static bool operator ==(Object a, Object b)
        {
            return compare(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !compare(a, b);
        }

        public override bool Equals(object other)
        {
            if (other != null && !(other is Object)) return false;
            return compare(this, (Object)other);
        }

        public override int GetHashCode()
        {
            return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        public static void Destroy(Object obj)
        {
            EngineLoop.destroyLater(obj);
        }

        public static void DestroyObject(Object obj)
        {
            EngineLoop.destroyLater(obj);
        }

        public static void DestroyImmediate(Object obj)
        {
            EngineLoop.destroyNow(obj);
        }

        /// <summary>
        /// allowDestroyingAssets is ignored in this stub, unlike Unity, which refuses to destroy an
        /// asset unless it is true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
        {
            EngineLoop.destroyNow(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.keepOnLoad = true;
        }

        public static Object Instantiate(Object original)
        {
            return EngineLoop.instantiate(original, null);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            Object copy = EngineLoop.instantiate(original, null);
            GameObject go = copy as GameObject ?? (copy as Component)?.gameObject;
            if (go != null)
            {
                go.transform.position = position;
                go.transform.rotation = rotation;
            }
            return copy;
        }

        public static Object FindObjectOfType(Type type)
        {
            Object[] found = FindObjectsOfType(type);
            return found.Length > 0 ? found[0] : null;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)FindObjectOfType(typeof(T));
        }

        public static Object[] FindObjectsOfType(Type type)
        {
            var found = new List<Object>();
            foreach (GameObject go in EngineLoop.sceneObjects())
            {
                if (!go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) found.Add(go);
                foreach (Component c in go.components)
                    if (alive(c) && type.IsInstanceOfType(c)) found.Add(c);
            }
            return found.ToArray();
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            Object[] found = FindObjectsOfType(typeof(T));
            var typed = new T[found.Length];
            for (int i = 0; i < found.Length; i++) typed[i] = (T)found[i];
            return typed;
        }
    }
}

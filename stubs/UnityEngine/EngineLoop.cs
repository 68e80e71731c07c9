// Stand-in for the engine's player loop (the host drives it; the engine has no class of this name): the
// scene object list, component lifecycle by reflection (Awake, OnEnable, Start, FixedUpdate, Update,
// LateUpdate, OnGUI, OnDisable, OnDestroy, OnApplicationPause, OnApplicationQuit, OnLevelWasLoaded),
// coroutines, Invoke, end-of-frame destroys, SendMessage, Instantiate and level loading.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineLoop
    {
        // Game time per frame, before Time.timeScale.
        public static float frameTime = 1f / 30f;

        // Level name -> builder that creates the level's root objects (Application.LoadLevel calls it).
        public static readonly Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();

        // Resources path -> fills the blank template that Resources.Load returns for that prefab path.
        public static readonly Dictionary<string, Action<GameObject>> prefabBuilders = new Dictionary<string, Action<GameObject>>();

        // The same for the prefabs a plug-in ships, kept apart so that clearing a run's own builders keeps them.
        public static readonly Dictionary<string, Action<GameObject>> pluginPrefabBuilders = new Dictionary<string, Action<GameObject>>();

        // Level names in build order, for Application.LoadLevel(int) and Application.loadedLevel.
        public static readonly List<string> levelNames = new List<string>();

        static string resources;

        // Folder that Resources.Load reads files (TextAssets) from.
        public static string resourcesFolder
        {
            get { return Application.folder(ref resources, "Resources"); }
            set { resources = value; }
        }

        public static bool inFrame { get; private set; }

        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Object> destroyQueue = new List<Object>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Invocation> invocations = new List<Invocation>();
        static readonly List<PendingLoad> pendingLoads = new List<PendingLoad>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        class Invocation
        {
            public MonoBehaviour owner;
            public string methodName;
            public float due;
        }

        class PendingLoad
        {
            public string name;
            public bool additive;
            public AsyncOperation operation;
        }

        // ---- frame loop ----

        public static void runFrame()
        {
            if (Application.quitRequested) return;
            inFrame = true;
            try
            {
                // Game time advances by Time.deltaTime each frame rather than by measured real
                // time as in Unity, so a run gives the same times on every machine.
                Time.frames++;
                Time.currentTime += Time.deltaTime;
                runInvocations();
                startPending();
                // FixedUpdate runs exactly once per frame here, unlike Unity, which runs it on a
                // fixed timestep zero or more times per frame.
                callAll("FixedUpdate");
                callAll("Update");
                runCoroutines(false);
                callAll("LateUpdate");
                // OnGUI is called once per frame here, while Unity calls it once per GUI event, so
                // several times per frame; since GUI.Button here always returns false, no click
                // reaches the game.
                callAll("OnGUI");
                runCoroutines(true);
                Input.keysDown.Clear();
                Input.keysUp.Clear();
                while (destroyQueue.Count > 0)
                {
                    Object[] queued = destroyQueue.ToArray();
                    destroyQueue.Clear();
                    foreach (Object o in queued) destroyNow(o);
                }
                PendingLoad[] loads = pendingLoads.ToArray();
                pendingLoads.Clear();
                foreach (PendingLoad load in loads) doLoad(load.name, load.additive, load.operation);
            }
            finally
            {
                inFrame = false;
            }
        }

        public static void runFrames(int count)
        {
            for (int i = 0; i < count && !Application.quitRequested; i++) runFrame();
        }

        public static void runFor(float seconds)
        {
            runFrames((int)Math.Ceiling(seconds / frameTime - 1e-4));
        }

        // Runs frames until the condition holds (true) or maxSeconds of frames have run (false).
        public static bool runUntil(Func<bool> condition, float maxSeconds)
        {
            int frames = (int)Math.Ceiling(maxSeconds / frameTime);
            for (int i = 0; i < frames && !condition() && !Application.quitRequested; i++) runFrame();
            return condition();
        }

        // The app goes to the background (pause) or comes back (resume).
        public static void pause()
        {
            sendToAll("OnApplicationPause", true);
        }

        public static void resume()
        {
            sendToAll("OnApplicationPause", false);
        }

        // Destroys every object, clears coroutines, invocations, pending loads and destroys, and resets Time
        // and the recorded Application state. Builders, levelNames and folders are kept.
        public static void reset()
        {
            foreach (GameObject go in objects.ToArray())
                if (Object.alive(go) && go.transform.parentTransform == null) destroyNow(go);
            foreach (Coroutine c in coroutines) c.done = true;
            objects.Clear();
            coroutines.Clear();
            invocations.Clear();
            destroyQueue.Clear();
            pendingLoads.Clear();
            Time.currentTime = 0;
            Time.frames = 0;
            Time.timeScale = 1;
            Application.loadedLevelName = "";
            Application.lastOpenedUrl = null;
            Application.quitRequested = false;
            Input.keysDown.Clear();
            Input.keysUp.Clear();
        }

        public static void sendToAll(string methodName, object value = null)
        {
            foreach (GameObject go in sceneObjects())
            {
                if (!go.activeInHierarchy) continue;
                foreach (Component c in go.components.ToArray())
                    if (c is MonoBehaviour && c.awoken && !c.destroyed) call(c, methodName, value);
            }
        }

        static void callAll(string methodName)
        {
            foreach (GameObject go in sceneObjects())
            {
                if (go.destroyed || !go.activeInHierarchy) continue;
                foreach (Component c in go.components.ToArray())
                {
                    if (!(c is MonoBehaviour mb) || mb.destroyed || !mb.enabledFlag || !mb.started || !go.activeInHierarchy) continue;
                    if (findMethod(c.GetType(), methodName) != null) call(c, methodName);
                }
            }
        }

        static void startPending()
        {
            foreach (GameObject go in sceneObjects())
            {
                if (go.destroyed || !go.activeInHierarchy) continue;
                foreach (Component c in go.components.ToArray())
                {
                    if (!(c is MonoBehaviour mb) || mb.started || mb.destroyed || !mb.enabledFlag || !mb.awoken || !go.activeInHierarchy) continue;
                    mb.started = true;
                    call(mb, "Start");
                }
            }
        }

        // ---- objects and lifecycle ----

        internal static void register(GameObject go)
        {
            objects.Add(go);
        }

        internal static GameObject[] sceneObjects()
        {
            return objects.ToArray();
        }

        internal static MethodInfo findMethod(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.GetParameters().Length <= 1 && !m.ContainsGenericParameters)
                    {
                        found = m;
                        break;
                    }
                if (found != null) break;
            }
            methods[(type, name)] = found;
            return found;
        }

        static object invokeMethod(Component target, MethodInfo method, object value, bool hasValue)
        {
            object[] args = null;
            ParameterInfo[] parameters = method.GetParameters();
            if (parameters.Length == 1)
            {
                Type p = parameters[0].ParameterType;
                args = new[] { hasValue ? value : (p.IsValueType ? Activator.CreateInstance(p) : null) };
            }
            try
            {
                object result = method.Invoke(target, args);
                // Any called message that returns an enumerator starts a coroutine here, Update
                // included, while Unity does so for Start and some other messages and reports an
                // error for a coroutine Update.
                if (result is IEnumerator routine && target is MonoBehaviour mb) startCoroutine(mb, routine, method.Name);
                return result;
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
            catch (ArgumentException e)
            {
                Debug.LogError("Calling " + method.Name + " on " + target.name + " failed: " + e.Message);
            }
            return null;
        }

        // Calls a lifecycle method by name (public or private, declared anywhere below MonoBehaviour).
        internal static void call(Component c, string methodName, object value = null)
        {
            MethodInfo m = findMethod(c.GetType(), methodName);
            if (m != null) invokeMethod(c, m, value, value != null);
        }

        internal static void sendMessage(GameObject go, string methodName, object value, bool hasValue)
        {
            if (!Object.alive(go) || !go.activeInHierarchy) return;
            bool received = false;
            foreach (Component c in go.components.ToArray())
            {
                if (!(c is MonoBehaviour) || c.destroyed) continue;
                MethodInfo m = findMethod(c.GetType(), methodName);
                if (m == null) continue;
                received = true;
                invokeMethod(c, m, value, hasValue);
            }
            if (!received) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        internal static Component addComponent(GameObject go, Type type)
        {
            if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract || type == typeof(MonoBehaviour))
            {
                Debug.LogError("AddComponent: " + type + " is not a component type");
                return null;
            }
            foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (required.m_Type0 != null && go.GetComponent(required.m_Type0) == null) addComponent(go, required.m_Type0);
            var c = create(type);
            c.gameObject = go;
            go.components.Add(c);
            if (go.activeInHierarchy) awake(c);
            return c;
        }

        // A component with no parameterless constructor is made without running its own
        // constructor; the engine's base classes are still initialised.
        static Component create(Type type)
        {
            const BindingFlags any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            if (type.GetConstructor(any, null, Type.EmptyTypes, null) != null)
                return (Component)Activator.CreateInstance(type, true);
            var c = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
            var baseType = type.BaseType;
            while (baseType.GetConstructor(any, null, Type.EmptyTypes, null) == null) baseType = baseType.BaseType;
            baseType.GetConstructor(any, null, Type.EmptyTypes, null).Invoke(c, null);
            return (Component)c;
        }

        static void awake(Component c)
        {
            c.awoken = true;
            call(c, "Awake");
            if (c is Behaviour b && b.enabledFlag && !c.destroyed && c.gameObject.activeInHierarchy) setLive(b, true);
        }

        // OnEnable when a behaviour starts taking part, OnDisable when it stops; each only once per change.
        internal static void setLive(Behaviour b, bool live)
        {
            if (b.live == live) return;
            b.live = live;
            call(b, live ? "OnEnable" : "OnDisable");
        }

        internal static List<Transform> subtree(Transform root)
        {
            var list = new List<Transform> { root };
            for (int i = 0; i < list.Count; i++) list.AddRange(list[i].children);
            return list;
        }

        internal static List<(GameObject, bool)> activeStates(GameObject go)
        {
            var states = new List<(GameObject, bool)>();
            foreach (Transform t in subtree(go.transform)) states.Add((t.gameObject, t.gameObject.activeInHierarchy));
            return states;
        }

        internal static void activeChanged(List<(GameObject, bool)> before)
        {
            foreach ((GameObject go, bool wasActive) in before)
            {
                bool active = go.activeInHierarchy;
                if (active == wasActive || go.destroyed) continue;
                foreach (Component c in go.components.ToArray())
                {
                    if (c.destroyed) continue;
                    if (active)
                    {
                        if (!c.awoken) awake(c);
                        else if (c is Behaviour b && b.enabledFlag) setLive(b, true);
                    }
                    else
                    {
                        if (c is Behaviour b) setLive(b, false);
                        stopCoroutines(r => r.owner == c);
                    }
                }
            }
        }

        internal static List<Component> collect(GameObject go, Type type, bool children, bool includeInactive)
        {
            var found = new List<Component>();
            var pending = new List<Transform> { go.transform };
            for (int i = 0; i < pending.Count; i++)
            {
                GameObject g = pending[i].gameObject;
                if (!includeInactive && !g.activeSelfFlag) continue;
                foreach (Component c in g.components)
                    if (!c.destroyed && type.IsInstanceOfType(c)) found.Add(c);
                if (children) pending.AddRange(pending[i].children);
            }
            return found;
        }

        internal static T[] collect<T>(GameObject go, bool children, bool includeInactive)
        {
            List<Component> found = collect(go, typeof(T), children, includeInactive);
            var typed = new T[found.Count];
            for (int i = 0; i < typed.Length; i++) typed[i] = (T)(object)found[i];
            return typed;
        }

        // ---- destroy ----

        internal static void destroyLater(Object obj)
        {
            if (!Object.alive(obj) || obj.pendingDestroy) return;
            obj.pendingDestroy = true;
            destroyQueue.Add(obj);
        }

        internal static void destroyNow(Object obj)
        {
            if (!Object.alive(obj)) return;
            if (obj is GameObject go)
            {
                destroyGameObject(go);
                go.transform.parentTransform?.children.Remove(go.transform);
                go.transform.parentTransform = null;
            }
            else if (obj is Transform)
                Debug.LogError("Can't destroy Transform component of '" + obj.name + "'.");
            else if (obj is Component c)
            {
                destroyComponent(c);
                c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        static void destroyGameObject(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
                if (!c.destroyed && c is Behaviour b) setLive(b, false);
            foreach (Component c in go.components.ToArray())
                if (c.awoken && !c.destroyed) call(c, "OnDestroy");
            foreach (Transform child in go.transform.children.ToArray())
                if (!child.gameObject.destroyed) destroyGameObject(child.gameObject);
            foreach (Component c in go.components) release(c);
            go.destroyed = true;
            objects.Remove(go);
        }

        static void destroyComponent(Component c)
        {
            if (c is Behaviour b) setLive(b, false);
            if (c.awoken) call(c, "OnDestroy");
            release(c);
        }

        static void release(Component c)
        {
            c.destroyed = true;
            stopCoroutines(r => r.owner == c);
            invocations.RemoveAll(i => i.owner == c);
        }

        // ---- instantiate ----

        internal static Object instantiate(Object original, Transform parent)
        {
            if (!Object.alive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                Object asset = original.shallowCopy();
                asset.name = original.name + "(Clone)";
                return asset;
            }
            var map = new Dictionary<Object, Object>();
            var sourceTree = subtree(source.transform);
            foreach (Transform t in sourceTree)
            {
                GameObject g = t.gameObject;
                var copy = new GameObject(g.name, true) { activeSelfFlag = g.activeSelfFlag, tag = g.tag };
                map[g] = copy;
                map[t] = copy.transform;
                if (t != source.transform)
                {
                    Transform copyParent = (Transform)map[t.parentTransform];
                    copy.transform.parentTransform = copyParent;
                    copyParent.children.Add(copy.transform);
                }
                copy.transform.localPosition = t.localPosition;
                copy.transform.localRotation = t.localRotation;
                copy.transform.localScale = t.localScale;
                foreach (Component c in g.components)
                {
                    if (c is Transform || c.destroyed) continue;
                    var cc = create(c.GetType());
                    cc.gameObject = copy;
                    if (c is Behaviour b) ((Behaviour)cc).enabledFlag = b.enabledFlag;
                    copy.components.Add(cc);
                    map[c] = cc;
                }
            }
            foreach (KeyValuePair<Object, Object> pair in map)
                if (pair.Key is Component && !(pair.Key is Transform)) copyFields(pair.Key, pair.Value, map, pair.Key.GetType().Assembly == typeof(Object).Assembly);
            GameObject root = (GameObject)map[source];
            root.name = source.name + "(Clone)";
            root.transform.localPosition = source.transform.position;
            root.transform.localRotation = source.transform.rotation;
            if (parent != null) root.transform.SetParent(parent, true);
            foreach (Transform t in subtree(root.transform))
                if (t.gameObject.activeInHierarchy)
                    foreach (Component c in t.gameObject.components.ToArray())
                        if (!c.awoken && !c.destroyed) awake(c);
            return original is Component ? map[original] : root;
        }

        // Copies what the engine would serialize: for game classes, public or [SerializeField] fields of
        // serializable types; for the stand-ins' own components, every field.
        static void copyFields(object from, object to, Dictionary<Object, Object> map, bool allFields)
        {
            for (Type t = from.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    bool serialized = allFields || (!f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && serializable(f.FieldType));
                    if (serialized) f.SetValue(to, copyValue(f.GetValue(from), map, allFields, 0));
                }
            }
        }

        static bool serializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return serializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return serializable(t.GetGenericArguments()[0]);
            if (t.IsValueType) return t.Namespace == "UnityEngine" || t.IsDefined(typeof(SerializableAttribute), false);
            return t.IsDefined(typeof(SerializableAttribute), false) && !t.IsAbstract && !t.IsGenericType;
        }

        static object copyValue(object value, Dictionary<Object, Object> map, bool allFields, int depth)
        {
            if (value == null || value is string || value.GetType().IsPrimitive || value.GetType().IsEnum) return value;
            if (value is Object o) return map.TryGetValue(o, out Object mapped) ? mapped : o;
            if (depth > 8) return value;
            if (value is Array array)
            {
                var copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++) copy.SetValue(copyValue(array.GetValue(i), map, allFields, depth + 1), i);
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>))
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list) copy.Add(copyValue(item, map, allFields, depth + 1));
                return copy;
            }
            if (value.GetType().IsValueType || allFields || !value.GetType().IsDefined(typeof(SerializableAttribute), false)) return value;
            object clone = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(value.GetType());
            for (Type t = value.GetType(); t != null && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    f.SetValue(clone, copyValue(f.GetValue(value), map, allFields, depth + 1));
            return clone;
        }

        // ---- coroutines ----

        internal static Coroutine startCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null)
            {
                Debug.LogError("StartCoroutine: routine is null");
                return null;
            }
            if (!Object.alive(owner) || owner.gameObject == null || !owner.gameObject.activeInHierarchy)
            {
                Debug.LogWarning("Coroutine couldn't be started because the game object '" + owner?.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = owner, routine = routine, methodName = methodName };
            coroutines.Add(c);
            step(c);
            return c;
        }

        internal static Coroutine startCoroutine(MonoBehaviour owner, string methodName)
        {
            MethodInfo m = findMethod(owner.GetType(), methodName);
            if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            return startCoroutine(owner, (IEnumerator)m.Invoke(owner, m.GetParameters().Length == 1 ? new object[] { null } : null), methodName);
        }

        internal static void stopCoroutines(Predicate<Coroutine> match)
        {
            foreach (Coroutine c in coroutines.ToArray())
                if (match(c))
                {
                    c.done = true;
                    coroutines.Remove(c);
                }
        }

        static void step(Coroutine c)
        {
            if (c.done) return;
            bool more;
            try
            {
                more = c.routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                more = false;
            }
            if (c.done) return;
            if (!more)
            {
                finish(c);
                return;
            }
            object waitingFor = c.routine.Current;
            c.waitFrame = Time.frames;
            if (waitingFor is WaitForSeconds w) c.resumeAt = Time.time + w.seconds;
            if (waitingFor is IEnumerator nestedRoutine) waitingFor = startCoroutine(c.owner, nestedRoutine, null);
            if (waitingFor is Coroutine nested)
            {
                if (nested.done) waitingFor = null;
                else nested.waiters.Add(c);
            }
            c.waitingFor = waitingFor;
        }

        static void finish(Coroutine c)
        {
            c.done = true;
            coroutines.Remove(c);
            foreach (Coroutine waiter in c.waiters)
                if (!waiter.done && waiter.waitingFor == c && Object.alive(waiter.owner)) step(waiter);
        }

        static bool ready(Coroutine c)
        {
            if (c.waitFrame >= Time.frames) return false;
            switch (c.waitingFor)
            {
                case Coroutine _:
                case WaitForEndOfFrame _:
                    return false;
                case WaitForSeconds _:
                    return Time.time >= c.resumeAt;
                case AsyncOperation operation:
                    return operation.isDone;
                case WWW www:
                    return www.isDone;
                default:
                    return true;
            }
        }

        static void runCoroutines(bool endOfFrame)
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.done) continue;
                if (!Object.alive(c.owner) || !c.owner.gameObject.activeInHierarchy)
                {
                    c.done = true;
                    coroutines.Remove(c);
                    continue;
                }
                if (endOfFrame ? c.waitingFor is WaitForEndOfFrame : ready(c)) step(c);
            }
        }

        // ---- Invoke ----

        internal static void invoke(MonoBehaviour owner, string methodName, float delay)
        {
            invocations.Add(new Invocation { owner = owner, methodName = methodName, due = Time.time + delay });
        }

        static void runInvocations()
        {
            foreach (Invocation i in invocations.ToArray())
            {
                if (Time.time < i.due) continue;
                invocations.Remove(i);
                if (!Object.alive(i.owner)) continue;
                MethodInfo m = findMethod(i.owner.GetType(), i.methodName);
                if (m == null) Debug.LogError("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.methodName + " couldn't be called.");
                else invokeMethod(i.owner, m, null, false);
            }
        }

        // ---- levels ----

        internal static void loadLevel(string name, bool additive, AsyncOperation operation)
        {
            if (inFrame || operation != null) pendingLoads.Add(new PendingLoad { name = name, additive = additive, operation = operation });
            else doLoad(name, additive, null);
        }

        static void doLoad(string name, bool additive, AsyncOperation operation)
        {
            if (!additive)
            {
                foreach (GameObject go in objects.ToArray())
                    if (Object.alive(go) && go.transform.parentTransform == null && !go.keepOnLoad) destroyNow(go);
                Application.loadedLevelName = name;
            }
            // A name with no builder still tears down the current scene here and loads nothing,
            // whereas Unity leaves the scene alone and logs an error for a level not in the build
            // settings.
            if (sceneBuilders.TryGetValue(name, out Action build)) build();
            else Debug.LogWarning("Level '" + name + "' has no scene builder; it loads empty.");
            if (operation != null)
            {
                // Progress jumps straight from its start value to 1 at the end of the frame that
                // queued the load, unlike Unity, where it rises while the level loads.
                operation.progress = 1;
                operation.isDone = true;
            }
            // A name missing from levelNames reports index -1 here.
            if (!additive) sendToAll("OnLevelWasLoaded", levelNames.IndexOf(name));
        }
    }
}

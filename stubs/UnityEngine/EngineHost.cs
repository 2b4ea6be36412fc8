// Stand-in for the Unity engine (written for this project): the player loop, messages, coroutines,
// destruction and cloning. EngineHost's public members are for the host (the example, tests) only.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineHost
    {
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Object> destroyQueue = new List<Object>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        internal static List<Component> pendingWake;
        internal static int frame;

        /// <summary>Adds a scene to the build list; build creates the scene's objects when it loads.</summary>
        public static void AddScene(string name, Action build) => SceneManager.AddToBuild(name, build);

        /// <summary>Runs one frame of the player loop.</summary>
        public static void Frame()
        {
            SceneManager.ProcessPending();
            foreach (var c in Behaviours()) if (!c.started && c.isActiveAndEnabled && c.awoken) { c.started = true; Send(c, "Start"); }
            // FixedUpdate runs exactly once each frame in this stub, whereas Unity runs it zero or
            // more times per frame, as elapsed time requires.
            ForEach("FixedUpdate");
            Physics2D.Step();
            InputSystem.InputSystem.Update();
            ForEach("Update");
            StepCoroutines(false);
            ForEach("LateUpdate");
            foreach (var cam in LiveObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<Camera>()).Where(c => c.enabled).ToList())
                foreach (var c in cam.GetComponents<MonoBehaviour>().Where(c => c.enabled && c.started))
                    Send(c, "OnRenderImage", new RenderTexture(), new RenderTexture());
            StepCoroutines(true);
            ProcessDestroys();
            SceneManager.FinishUnloads();
            frame++;
            // Time advances by a fixed 0.02 per frame whatever real time passed, whereas Unity's
            // time follows the clock.
            Time.time += Time.deltaTime;
        }

        public static void RunFrames(int count) { for (int i = 0; i < count; i++) Frame(); }
        public static void RunSeconds(float seconds) => RunFrames(Mathf.CeilToInt(seconds / Time.fixedDeltaTime - 1e-4f));

        /// <summary>Everything back to a fresh start: no objects, scenes, listeners, devices or time.</summary>
        public static void Reset()
        {
            foreach (var go in objects) { go.destroyed = true; foreach (var c in go.components) c.destroyed = true; }
            objects.Clear(); destroyQueue.Clear(); coroutines.Clear(); pendingWake = null;
            frame = 0; Time.time = 0;
            SceneManager.ResetAll();
            Physics2D.ResetAll();
            Application.ResetAll();
            // Seeds Random with 0, so runs repeat, whereas Unity seeds it differently on each
            // start.
            Random.InitState(0);
            Cursor.visible = true; Cursor.lockState = CursorLockMode.None;
            InputSystem.InputSystem.Reset();
        }

        internal static void Register(GameObject go) => objects.Add(go);
        internal static IEnumerable<GameObject> LiveObjects() => objects.Where(g => g.sceneData != null && g.sceneData.isLoaded).ToList();
        static IEnumerable<MonoBehaviour> Behaviours() =>
            LiveObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
        static void ForEach(string message)
        {
            foreach (var c in Behaviours()) if (c.started && c && c.isActiveAndEnabled) Send(c, message);
        }

        internal static IEnumerable<GameObject> Subtree(GameObject go)
        {
            yield return go;
            foreach (var child in go.transform.children.ToList())
                foreach (var g in Subtree(child.gameObject)) yield return g;
        }

        internal static MethodInfo FindMethod(Type type, string name, int parameterCount)
        {
            if (methods.TryGetValue((type, name, parameterCount), out var cached)) return cached;
            MethodInfo found = null;
            for (var t = type; t != null && found == null && t != typeof(MonoBehaviour); t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && (parameterCount < 0 || m.GetParameters().Length == parameterCount));
            return methods[(type, name, parameterCount)] = found;
        }

        /// <summary>Calls a message method if the component has one; an exception is logged, as Unity does.</summary>
        internal static object Send(Component c, string message, params object[] args)
        {
            if (!(c is MonoBehaviour) || !c) return null;
            var method = FindMethod(c.GetType(), message, args.Length);
            if (method == null) return null;
            try { return method.Invoke(c, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
        }

        internal static void ComponentAdded(Component c)
        {
            if (c.owner.sceneData == null) return;
            if (pendingWake != null) { pendingWake.Add(c); return; }
            if (c.owner.activeInHierarchy) Wake(new List<Component> { c });
        }

        /// <summary>OnValidate for all, then Awake and OnEnable, for the active components not yet woken.</summary>
        internal static void Wake(List<Component> list)
        {
            list = list.Where(c => c && !c.awoken && c.owner.activeInHierarchy && c.owner.sceneData != null).ToList();
            // This stub calls OnValidate at run time, before Awake, on every component it wakes,
            // whereas Unity calls it only in the editor.
            foreach (var c in list) Send(c, "OnValidate");
            foreach (var c in list)
            {
                if (c.awoken || !c || !c.owner.activeInHierarchy) continue;
                c.awoken = true;
                c.EngineAwake();
                Send(c, "Awake");
                if (c is Behaviour b && b.enabled && c.owner.activeInHierarchy) Send(c, "OnEnable");
            }
        }

        internal static void Activate(GameObject go)
        {
            if (pendingWake != null || go.sceneData == null) return;
            var list = Subtree(go).Where(g => g.activeInHierarchy).SelectMany(g => g.components).ToList();
            var asleep = list.Where(c => !c.awoken).ToList();
            foreach (var c in list.OfType<Behaviour>()) if (c.awoken && c.enabled) Send(c, "OnEnable");
            Wake(asleep);
        }

        internal static void Deactivated(GameObject go)
        {
            foreach (var c in go.components.OfType<Behaviour>()) if (c.awoken && c.enabled) Send(c, "OnDisable");
            StopCoroutines(r => r.owner.gameObject == go);
        }

        // Coroutines

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the game object '{owner.name}' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner };
            co.stack.Push(routine);
            coroutines.Add(co);
            Step(co);
            return co;
        }

        internal static void StopCoroutines(Func<Coroutine, bool> which)
        {
            foreach (var c in coroutines.Where(which).ToList()) { c.done = true; coroutines.Remove(c); }
        }

        static void StepCoroutines(bool endOfFrame)
        {
            foreach (var co in coroutines.ToList())
            {
                if (co.done || co.lastStep == frame && !endOfFrame) continue;
                bool ready = co.waitingFor switch
                {
                    WaitForEndOfFrame _ => endOfFrame,
                    WaitForSeconds _ => !endOfFrame && Time.time >= co.resumeTime - 1e-5f,
                    Coroutine other => !endOfFrame && other.done,
                    AsyncOperation op => !endOfFrame && op.isDone,
                    _ => !endOfFrame,
                };
                if (ready) Step(co);
            }
        }

        static void Step(Coroutine co)
        {
            co.lastStep = frame;
            co.waitingFor = null;
            while (!co.done)
            {
                if (!co.owner || !co.owner.gameObject.activeInHierarchy) { Finish(co); return; }
                var top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); Finish(co); return; }
                if (!more)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) { Finish(co); return; }
                    continue;
                }
                switch (top.Current)
                {
                    case IEnumerator nested: co.stack.Push(nested); continue;
                    case Coroutine other when other.done: continue;
                    case AsyncOperation op when op.isDone: continue;
                    case WaitForSeconds w: co.resumeTime = Time.time + w.seconds; break;
                }
                co.waitingFor = top.Current;
                return;
            }
        }

        static void Finish(Coroutine co) { co.done = true; coroutines.Remove(co); }

        // Destruction

        internal static void QueueDestroy(Object obj) { if (!destroyQueue.Contains(obj)) destroyQueue.Add(obj); }

        static void ProcessDestroys()
        {
            while (destroyQueue.Count > 0)
            {
                var batch = destroyQueue.ToList();
                destroyQueue.Clear();
                foreach (var obj in batch) DestroyNow(obj);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (!obj) return;
            if (obj is GameObject go)
            {
                var all = Subtree(go).ToList();
                foreach (var g in all) foreach (var c in g.components.ToList()) DestroyComponent(c, g.activeInHierarchy);
                go.transform.parent?.children.Remove(go.transform);
                foreach (var g in all) { g.destroyed = true; objects.Remove(g); }
            }
            else if (obj is Component c && !(c is Transform)) { DestroyComponent(c, c.owner.activeInHierarchy); c.owner.components.Remove(c); }
            else obj.destroyed = true;
        }

        static void DestroyComponent(Component c, bool active)
        {
            if (c.destroyed) return;
            if (c.awoken && active && c is Behaviour b && b.enabled) Send(c, "OnDisable");
            if (c.awoken) Send(c, "OnDestroy");
            if (c is MonoBehaviour mb) StopCoroutines(r => r.owner == mb);
            c.destroyed = true;
            Physics2D.Forget(c);
        }

        // Serialization: defaults and cloning

        static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (var t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), false))) yield return f;
        }

        static bool IsSerializableClass(Type t) =>
            t.IsClass && !t.IsAbstract && !typeof(Object).IsAssignableFrom(t) && t.IsDefined(typeof(SerializableAttribute), false) && t.GetConstructor(Type.EmptyTypes) != null;

        /// <summary>Fills null serialized fields as Unity's serializer does.</summary>
        internal static void FillSerializedDefaults(object target, int depth)
        {
            if (depth > 7) return;
            foreach (var f in SerializedFields(target.GetType()))
            {
                if (f.GetValue(target) != null) continue;
                var t = f.FieldType;
                object value = null;
                if (t == typeof(string)) value = "";
                else if (t.IsArray) value = Array.CreateInstance(t.GetElementType(), 0);
                else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) value = Activator.CreateInstance(t);
                else if (IsSerializableClass(t)) { value = Activator.CreateInstance(t); FillSerializedDefaults(value, depth + 1); }
                if (value != null) f.SetValue(target, value);
            }
        }

        internal static T Clone<T>(T original, Transform parent, Vector3? position, Quaternion? rotation) where T : Object
        {
            var sourceRoot = original as GameObject ?? (original as Component)?.gameObject;
            if (sourceRoot == null)
            {
                var copy = (Object)Activator.CreateInstance(original.GetType());
                CopyFields(original, copy, new Dictionary<Object, Object>());
                copy.name = original.name + "(Clone)";
                return (T)copy;
            }
            var map = new Dictionary<Object, Object>();
            var wake = new List<Component>();
            var outer = pendingWake;
            pendingWake = wake;
            try
            {
                var cloneRoot = CloneTree(sourceRoot, map);
                cloneRoot.name = sourceRoot.name + "(Clone)";
                foreach (var pair in map.Where(p => p.Key is Component).ToList())
                    if (!(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, map);
                if (parent != null) cloneRoot.transform.SetParent(parent, false);
                if (position.HasValue) cloneRoot.transform.position = position.Value;
                if (rotation.HasValue) cloneRoot.transform.rotation = rotation.Value;
            }
            finally { pendingWake = outer; }
            if (outer != null) outer.AddRange(wake); else Wake(wake);
            return (T)map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var clone = new GameObject(source.name) { tag = source.tag, layer = source.layer };
            map[source] = clone;
            if (source.transform is RectTransform) clone.AddComponent<RectTransform>();
            var st = source.transform; var ct = clone.transform;
            ct.localPosition = st.localPosition; ct.localRotation = st.localRotation; ct.localScale = st.localScale;
            map[st] = ct;
            foreach (var c in source.components.Skip(1))
            {
                var copy = (Component)Activator.CreateInstance(c.GetType());
                copy.owner = clone;
                clone.components.Add(copy);
                if (c is Behaviour b) ((Behaviour)copy).enabled = b.enabled;
                map[c] = copy;
                ComponentAdded(copy);
            }
            foreach (var child in st.children.ToList())
                CloneTree(child.gameObject, map).transform.SetParent(ct, false);
            if (!source.activeSelf) clone.SetActive(false);
            return clone;
        }

        static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            var type = from.GetType();
            var fields = from is Object && !(from is MonoBehaviour || from is ScriptableObject)
                ? AllFields(type).Where(f => f.DeclaringType != typeof(Component) && f.DeclaringType != typeof(Object))
                : SerializedFields(type);
            foreach (var f in fields) f.SetValue(to, CopyValue(f.GetValue(from), map));
        }

        static IEnumerable<FieldInfo> AllFields(Type type)
        {
            for (var t = type; t != null && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly) yield return f;
        }

        static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var mapped) ? mapped : o;
                case string _: return value;
                case Array a:
                    var arr = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) arr.SetValue(CopyValue(a.GetValue(i), map), i);
                    return arr;
                case IList list when value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>):
                    var copy = (IList)Activator.CreateInstance(value.GetType());
                    foreach (var item in list) copy.Add(CopyValue(item, map));
                    return copy;
            }
            if (IsSerializableClass(value.GetType()))
            {
                var copy = Activator.CreateInstance(value.GetType());
                CopyFields(value, copy, map);
                return copy;
            }
            return value;
        }
    }
}

// Stand-in for the Unity engine's player loop (no Unity here): scene roots, messages found by reflection, activation, destruction, cloning, coroutines and Invoke.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.Events;
using Object = UnityEngine.Object;

namespace UnityStub
{
    internal static class Engine
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<string> errors = new List<string>();
        static readonly List<InvokeCall> invokes = new List<InvokeCall>();
        static readonly List<Object> pendingDestroy = new List<Object>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

        sealed class InvokeCall
        {
            internal MonoBehaviour owner;
            internal string name;
            internal MethodInfo method;
            internal float due;
            internal float repeat;
            internal bool cancelled;
        }

        // ---- errors: logged like Unity's console, the frame goes on ----

        internal static void Report(Exception e, string where)
        {
            if (e is TargetInvocationException t && t.InnerException is not null) e = t.InnerException;
            string text = where + ": " + e;
            errors.Add(text);
            Console.Error.WriteLine(text);
        }

        internal static void Report(string message)
        {
            errors.Add(message);
            Console.Error.WriteLine(message);
        }

        // ---- messages ----

        // The most-derived instance method of that name and parameter count, private ones included.
        internal static MethodInfo FindMethod(Type type, string name, int parameterCount)
        {
            var key = (type, name, parameterCount);
            if (methods.TryGetValue(key, out MethodInfo found)) return found;
            for (Type t = type; t is not null && found is null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length == parameterCount)
                    {
                        found = m;
                        break;
                    }
                }
            }
            methods[key] = found;
            return found;
        }

        internal static void Call(MonoBehaviour mb, string name, params object[] args)
        {
            MethodInfo m = FindMethod(mb.GetType(), name, args.Length);
            if (m is null) return;
            Call(mb, m, name);
        }

        static void Call(MonoBehaviour mb, MethodInfo m, string name, params object[] args)
        {
            try
            {
                object result = m.Invoke(mb, args.Length == 0 ? null : args);
                if (result is IEnumerator routine && name == "Start") StartCoroutine(mb, routine, null);
            }
            catch (Exception e)
            {
                Report(e, name + " of " + mb.GetType().Name + " on '" + mb.go?.name + "'");
            }
        }

        /// <summary>
        /// If no method is found, nothing happens here, whereas Unity's SendMessage with its
        /// default RequireReceiver option logs an error.
        /// </summary>
        internal static void SendMessage(GameObject go, string methodName, object value)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (c is not MonoBehaviour mb || mb.destroyed) continue;
                MethodInfo m = FindMethod(mb.GetType(), methodName, 1);
                if (m is not null)
                    Call(mb, m, methodName, value);
                else if ((m = FindMethod(mb.GetType(), methodName, 0)) is not null)
                    Call(mb, m, methodName);
            }
        }

        // ---- components and activation ----

        internal static void Attach(GameObject go, Component c)
        {
            c.go = go;
            go.components.Add(c);
            if (c is MonoBehaviour mb) behaviours.Add(mb);
        }

        internal static Component AddComponent(GameObject go, Type type)
        {
            if (type is null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
                throw new ArgumentException("AddComponent: '" + type + "' is not a component type that can be added");
            if (typeof(Transform).IsAssignableFrom(type)) return go.transform;
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(go, c);
            if (c is MonoBehaviour mb && go.activeInHierarchy)
            {
                Wake(mb);
                if (!mb.destroyed && !mb.pendingDestroy && go.activeInHierarchy) Enable(mb);
            }
            return c;
        }

        static void Wake(MonoBehaviour mb)
        {
            if (mb.awoken) return;
            mb.awoken = true;
            Call(mb, "Awake");
        }

        static void Enable(MonoBehaviour mb)
        {
            if (mb.live || !mb.enabledFlag || mb.destroyed) return;
            mb.live = true;
            Call(mb, "OnEnable");
        }

        static void Disable(MonoBehaviour mb)
        {
            if (!mb.live) return;
            mb.live = false;
            Call(mb, "OnDisable");
        }

        // Awake (once) and OnEnable for go and its active children, in hierarchy order.
        internal static void ActivateTree(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (c is not MonoBehaviour mb || mb.destroyed) continue;
                if (!go.activeInHierarchy) return;
                Wake(mb);
                if (!mb.destroyed && !mb.pendingDestroy && go.activeInHierarchy) Enable(mb);
            }
            foreach (Transform child in go.rectTransform.children.ToArray())
            {
                if (!go.activeInHierarchy) return;
                if (ReferenceEquals(child.parentTransform, go.rectTransform) && !child.go.destroyed && child.go.activeFlag)
                    ActivateTree(child.go);
            }
        }

        static void DeactivateTree(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (c is not MonoBehaviour mb) continue;
                StopCoroutines(mb);
                Disable(mb);
            }
            foreach (Transform child in go.rectTransform.children.ToArray())
                if (child.go.activeFlag) DeactivateTree(child.go);
        }

        internal static void SetActive(GameObject go, bool value)
        {
            if (go.activeFlag == value) return;
            bool was = go.activeInHierarchy;
            go.activeFlag = value;
            bool now = go.activeInHierarchy;
            if (was == now) return;
            if (now) ActivateTree(go);
            else DeactivateTree(go);
        }

        internal static void SetEnabled(Behaviour b, bool value)
        {
            if (b.enabledFlag == value) return;
            b.enabledFlag = value;
            if (b is MonoBehaviour mb && mb.awoken && !mb.destroyed && mb.go.activeInHierarchy)
            {
                if (value) Enable(mb);
                else Disable(mb);
            }
        }

        // Brings a root built outside the scene (loaded view, new clone) into the scene and wakes it.
        internal static void MakeLive(GameObject root)
        {
            root.isTemplate = false;
            if (!roots.Contains(root)) roots.Add(root);
            if (root.activeInHierarchy) ActivateTree(root);
        }

        internal static void SetParent(Transform t, Transform parent, bool worldPositionStays)
        {
            if (ReferenceEquals(t.parentTransform, parent)) return;
            for (Transform p = parent; p is not null; p = p.parentTransform)
            {
                if (ReferenceEquals(p, t))
                {
                    Report("SetParent: cannot make '" + t.go.name + "' a child of its own child");
                    return;
                }
            }
            GameObject go = t.go;
            bool was = go.activeInHierarchy;
            Vector3 worldPosition = t.position;
            Vector3 worldScale = t.lossyScale;
            bool template = go.Root.isTemplate;
            if (t.parentTransform is not null) t.parentTransform.children.Remove(t);
            else roots.Remove(go);
            t.parentTransform = parent;
            if (parent is not null)
            {
                parent.children.Add(t);
            }
            else
            {
                go.isTemplate = template;
                if (!template) roots.Add(go);
            }
            // Only world position and scale are kept here, whereas Unity also keeps the world
            // rotation; localEuler stays unchanged.
            if (worldPositionStays)
            {
                t.position = worldPosition;
                Vector3 ps = parent is not null ? parent.lossyScale : new Vector3(1f, 1f, 1f);
                Vector3 ls = t.localScaleValue;
                t.localScaleValue = new Vector3(
                    ps.x != 0f ? worldScale.x / ps.x : ls.x,
                    ps.y != 0f ? worldScale.y / ps.y : ls.y,
                    ps.z != 0f ? worldScale.z / ps.z : ls.z);
            }
            bool now = go.activeInHierarchy;
            if (was == now) return;
            if (now) ActivateTree(go);
            else DeactivateTree(go);
        }

        // ---- destruction ----

        internal static void Destroy(Object obj, bool immediate)
        {
            if (obj is null || obj.destroyed) return;
            if (obj is Transform)
            {
                Report("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                return;
            }
            if (immediate)
            {
                DestroyNow(obj);
            }
            else if (!obj.pendingDestroy)
            {
                obj.pendingDestroy = true;
                pendingDestroy.Add(obj);
            }
        }

        static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
                DestroyGameObject(go);
            else if (obj is Component c)
                DestroyComponent(c);
            else
                obj.destroyed = true;
        }

        static void DestroyGameObject(GameObject go)
        {
            if (go.activeInHierarchy) DeactivateTree(go);
            if (go.destroyed) return;
            var all = new List<GameObject>();
            CollectTree(go, all);
            // OnDestroy sees the hierarchy still in place (Updater.OnDestroy walks transform.parent).
            foreach (GameObject g in all)
                foreach (Component c in g.components.ToArray())
                    if (c is MonoBehaviour mb && !mb.destroyed) TearDown(mb);
            Transform t = go.rectTransform;
            if (go.destroyed) return;
            if (t.parentTransform is not null) t.parentTransform.children.Remove(t);
            else roots.Remove(go);
            t.parentTransform = null;
            foreach (GameObject g in all)
            {
                foreach (Component c in g.components) c.destroyed = true;
                g.destroyed = true;
            }
        }

        static void CollectTree(GameObject go, List<GameObject> all)
        {
            all.Add(go);
            foreach (Transform child in go.rectTransform.children) CollectTree(child.go, all);
        }

        static void TearDown(MonoBehaviour mb)
        {
            Disable(mb);
            StopCoroutines(mb);
            CancelInvokes(mb, null);
            if (mb.awoken) Call(mb, "OnDestroy");
        }

        static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour mb) TearDown(mb);
            c.go?.components.Remove(c);
            c.destroyed = true;
        }

        internal static void FlushDestroys()
        {
            for (int round = 0; pendingDestroy.Count > 0 && round < 100; round++)
            {
                Object[] list = pendingDestroy.ToArray();
                pendingDestroy.Clear();
                foreach (Object o in list)
                {
                    o.pendingDestroy = false;
                    DestroyNow(o);
                }
            }
        }

        // ---- finding ----

        internal static Object FindObjectOfType(Type type)
        {
            foreach (GameObject root in roots.ToArray())
            {
                Object found = FindOfType(root, type);
                if (found is not null) return found;
            }
            return null;
        }

        static Object FindOfType(GameObject go, Type type)
        {
            if (!go.activeFlag || go.destroyed) return null;
            if (type.IsInstanceOfType(go)) return go;
            foreach (Component c in go.components)
                if (type.IsInstanceOfType(c) && !c.destroyed) return c;
            foreach (Transform child in go.rectTransform.children)
            {
                Object found = FindOfType(child.go, type);
                if (found is not null) return found;
            }
            return null;
        }

        internal static GameObject FindGameObject(string name)
        {
            if (name.Contains('/'))
            {
                Transform t = FindPath(name.TrimStart('/'));
                return t is not null && t.go.activeInHierarchy ? t.go : null;
            }
            return FindActive(g => g.name == name);
        }

        /// <summary>
        /// An undefined tag just gives null here, unlike Unity, which throws a UnityException for a
        /// tag that is not defined.
        /// </summary>
        internal static GameObject FindGameObjectWithTag(string tag) => FindActive(g => g.tag == tag);

        static GameObject FindActive(Predicate<GameObject> match)
        {
            var stack = new Stack<GameObject>();
            for (int i = roots.Count - 1; i >= 0; i--) stack.Push(roots[i]);
            while (stack.Count > 0)
            {
                GameObject g = stack.Pop();
                if (!g.activeFlag || g.destroyed) continue;
                if (match(g)) return g;
                List<Transform> children = g.rectTransform.children;
                for (int i = children.Count - 1; i >= 0; i--) stack.Push(children[i].go);
            }
            return null;
        }

        // A scene path: the first segment names a root, the rest is a Transform.Find path below it.
        internal static Transform FindPath(string path)
        {
            int slash = path.IndexOf('/');
            string first = slash < 0 ? path : path.Substring(0, slash);
            foreach (GameObject root in roots)
            {
                if (root.name != first || root.destroyed) continue;
                Transform t = slash < 0 ? root.transform : root.transform.Find(path.Substring(slash + 1));
                if (t is not null) return t;
            }
            return null;
        }

        // ---- Instantiate ----

        internal static Object Instantiate(Object original)
        {
            if (original is null || original.destroyed)
                throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is GameObject go)
                return CloneHierarchy(go, out _);
            if (original is Component c)
            {
                CloneHierarchy(c.go, out Dictionary<Object, Object> map);
                return map[c];
            }
            // This is a shallow field copy, so lists and other reference fields stay shared with
            // the original, whereas Unity's Instantiate copies an asset's serialized data.
            Object copy = (Object)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(original, null);
            copy.instanceId = Object.NextInstanceId();
            copy.objectName = original.objectName + "(Clone)";
            return copy;
        }

        static GameObject CloneHierarchy(GameObject original, out Dictionary<Object, Object> map)
        {
            map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject root = CloneObject(original, null, map);
            root.objectName = original.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map)
                if (pair.Key is Component c && c is not Transform) CopySerialized(c, pair.Value, map);
            MakeLive(root);
            return root;
        }

        static GameObject CloneObject(GameObject src, Transform parent, Dictionary<Object, Object> map)
        {
            var g = new GameObject(src.name, true);
            if (parent is not null)
            {
                g.isTemplate = false;
                g.rectTransform.parentTransform = parent;
                parent.children.Add(g.rectTransform);
            }
            g.activeFlag = src.activeFlag;
            g.tag = src.tag;
            g.layer = src.layer;
            CopyTransform(src.rectTransform, g.rectTransform);
            map[src] = g;
            map[src.rectTransform] = g.rectTransform;
            foreach (Component c in src.components)
            {
                if (c is Transform) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                if (c is Behaviour b) ((Behaviour)copy).enabledFlag = b.enabledFlag;
                Attach(g, copy);
                map[c] = copy;
            }
            foreach (Transform child in src.rectTransform.children) CloneObject(child.go, g.rectTransform, map);
            return g;
        }

        internal static void CopyTransform(RectTransform from, RectTransform to)
        {
            to.localPos = from.localPos;
            to.localEuler = from.localEuler;
            to.localScaleValue = from.localScaleValue;
            to.anchorMin = from.anchorMin;
            to.anchorMax = from.anchorMax;
            to.pivot = from.pivot;
            to.anchoredPosition = from.anchoredPosition;
            to.sizeDelta = from.sizeDelta;
        }

        static bool IsEngineBase(Type t) =>
            t == typeof(MonoBehaviour) || t == typeof(Behaviour) || t == typeof(Component) || t == typeof(Object) || t == typeof(object);

        // Unity's serialization rules: public or [SerializeField] fields of the scripts (all fields of the engine's
        // own components); references into the cloned hierarchy are remapped, lists and [Serializable] classes are copied.
        static void CopySerialized(object src, object dst, Dictionary<Object, Object> map, int depth = 0)
        {
            for (Type t = src.GetType(); !IsEngineBase(t); t = t.BaseType)
            {
                bool engineType = t.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                    if (!engineType && (f.IsInitOnly || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false)))) continue;
                    if (CloneValue(f.GetValue(src), map, engineType, depth, out object value)) f.SetValue(dst, value);
                }
            }
        }

        static bool CloneValue(object value, Dictionary<Object, Object> map, bool engineType, int depth, out object result)
        {
            result = value;
            if (value is null) return true;
            if (value is Object o)
            {
                if (map.TryGetValue(o, out Object mapped)) result = mapped;
                return true;
            }
            if (value is UnityEventBase e)
            {
                result = e.CloneFor(map);
                return true;
            }
            Type type = value.GetType();
            if (type.IsPrimitive || type.IsEnum || value is string || value is decimal) return true;
            if (value is Delegate || depth > 10) return false;
            if (value is Array array)
            {
                var copy = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                    if (CloneValue(array.GetValue(i), map, engineType, depth + 1, out object item)) copy.SetValue(item, i);
                result = copy;
                return true;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (object element in (IList)value)
                    list.Add(CloneValue(element, map, engineType, depth + 1, out object item) ? item : null);
                result = list;
                return true;
            }
            if (type.IsValueType) return true;
            if (!type.IsDefined(typeof(SerializableAttribute), false) || type.IsAbstract || value is IEnumerable || type.Assembly == typeof(object).Assembly) return false;
            object instance = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) is not null
                ? Activator.CreateInstance(type, true)
                : RuntimeHelpers.GetUninitializedObject(type);
            CopyPlain(value, instance, map, engineType, depth + 1);
            result = instance;
            return true;
        }

        static void CopyPlain(object src, object dst, Dictionary<Object, Object> map, bool engineType, int depth)
        {
            for (Type t = src.GetType(); t is not null && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                    if (!engineType && (f.IsInitOnly || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false)))) continue;
                    if (CloneValue(f.GetValue(src), map, engineType, depth, out object value)) f.SetValue(dst, value);
                }
            }
        }

        // A blank asset of that type (Sprite, Material, AudioClip, ...).
        internal static Object NewAsset(Type type)
        {
            if (type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) is not null)
                return (Object)Activator.CreateInstance(type, true);
            var asset = (Object)RuntimeHelpers.GetUninitializedObject(type);
            asset.instanceId = Object.NextInstanceId();
            return asset;
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine, string methodName)
        {
            if (routine is null)
            {
                Report("StartCoroutine: routine is null (" + mb.GetType().Name + ")");
                return null;
            }
            if (mb.destroyed || !mb.go.activeInHierarchy)
            {
                Report("Coroutine couldn't be started because the game object '" + mb.go?.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine(mb, routine, methodName);
            coroutines.Add(c);
            c.Advance();
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour mb)
        {
            foreach (Coroutine c in coroutines)
                if (c.owner == mb) c.Stop();
        }

        static void RunCoroutines()
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.done) continue;
                if (c.owner.destroyed || !c.owner.go.activeInHierarchy)
                {
                    c.Stop();
                    continue;
                }
                if (c.Ready) c.Advance();
            }
            coroutines.RemoveAll(c => c.done);
        }

        // ---- Invoke ----

        internal static void AddInvoke(MonoBehaviour mb, string name, float time, float repeat)
        {
            MethodInfo m = FindMethod(mb.GetType(), name, 0);
            if (m is null)
            {
                Report("Trying to Invoke method: " + mb.GetType().Name + "." + name + " couldn't be called.");
                return;
            }
            invokes.Add(new InvokeCall { owner = mb, name = name, method = m, due = Time.time + time, repeat = repeat });
        }

        internal static void CancelInvokes(MonoBehaviour mb, string name)
        {
            foreach (InvokeCall call in invokes)
                if (call.owner == mb && (name is null || call.name == name)) call.cancelled = true;
        }

        static void RunInvokes()
        {
            foreach (InvokeCall call in invokes.ToArray())
            {
                if (call.cancelled) continue;
                if (call.owner.destroyed)
                {
                    call.cancelled = true;
                    continue;
                }
                if (Time.time < call.due) continue;
                if (call.repeat < 0f) call.cancelled = true;
                else call.due = Math.Max(call.due + call.repeat, Time.time);
                Call(call.owner, call.method, call.name);
            }
            invokes.RemoveAll(c => c.cancelled);
        }

        // ---- the frame ----

        internal static void Frame(float deltaSeconds)
        {
            // Only Start, Update, Invoke calls and coroutines run here; Unity's player loop also
            // calls FixedUpdate and LateUpdate, which this stub never calls.
            Time.Advance(deltaSeconds);
            Input.BeginFrame();
            for (int round = 0; round < 10; round++)
            {
                bool any = false;
                foreach (MonoBehaviour mb in behaviours.ToArray())
                {
                    if (mb.started || !mb.live || mb.destroyed || mb.pendingDestroy || mb.go.pendingDestroy) continue;
                    mb.started = true;
                    any = true;
                    Call(mb, "Start");
                }
                if (!any) break;
            }
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (!mb.started || !mb.live || mb.destroyed || mb.pendingDestroy || mb.go.pendingDestroy) continue;
                MethodInfo update = FindMethod(mb.GetType(), "Update", 0);
                if (update is not null) Call(mb, update, "Update");
            }
            RunInvokes();
            RunCoroutines();
            FlushDestroys();
            behaviours.RemoveAll(b => b.destroyed);
            Input.EndFrame();
        }

        // Drops everything without messages: the scene, pending work and caches.
        internal static void Clear()
        {
            foreach (MonoBehaviour mb in behaviours) mb.destroyed = true;
            foreach (GameObject root in roots.ToArray())
            {
                var all = new List<GameObject>();
                CollectTree(root, all);
                foreach (GameObject g in all)
                {
                    foreach (Component c in g.components) c.destroyed = true;
                    g.destroyed = true;
                }
            }
            roots.Clear();
            behaviours.Clear();
            coroutines.Clear();
            invokes.Clear();
            pendingDestroy.Clear();
            errors.Clear();
        }
    }
}

// Stand-in for Unity's scene and prefab assets (no Unity here): reads the plain-text view files under Assets/Resources.
//
// View file: Assets/Resources/<path>.prefab, one statement a line; blank lines and lines starting with # are skipped.
//
// Objects:   [!]PATH [: Type, Type, ...]
//   A file with a "." line is a prefab: "." is its root, named after the file, and every other PATH is relative to it
//   ("Panel/Title"). A file without one is a scene: the first segment of each PATH names a root ("Canvas/Panel/Title").
//   "!" makes the object inactive (activeSelf false). Parents not listed are created, active and bare. Children keep
//   the order of their first mention. Every object has a RectTransform; the listed component types (simple or full
//   name, from any loaded assembly) are added in order. Sibling names are unique within a file.
//
// Settings:  PATH | Type.member = VALUE
//   Type names a component on that object (its class or a base class), or GameObject (tag, layer), or RectTransform
//   (sizeDelta, anchoredPosition, anchorMin, anchorMax, pivot, localScale, ...). member is a field or property,
//   public or not; a dotted member goes into nested objects and structs (Type.data.count = 3).
//   VALUE, read as the member's type:
//     12   -3.5   true   false   null   "text" (escapes \" \\ \n)   EnumMember
//     1,2   1,2,3   1,2,3,4 (or in parentheses): a struct built by its constructor of that many floats (Vector2/3, Color, Rect)
//     (field = VALUE, ...): a new object of a [Serializable] class with those fields set (list rows of a component)
//     @PATH or @"PATH with spaces": that object as GameObject, Transform/RectTransform, or its component of the member's type
//     res:Some/Path: Resources.Load(path, member's type)
//     [VALUE, VALUE, ...]: an array or List of the element type (structs in parentheses)
//
// Wirings:   PATH | event -> @TARGET Type.Method [ARG]
//   Adds a persistent (inspector) listener to the UnityEvent named event (e.g. onClick; or Type.event) of a component on
//   PATH. It calls Method (public or not) on component Type of TARGET (or on the GameObject: GameObject.SetActive false),
//   with no argument, with ARG (a VALUE of the parameter's type), or, for a UnityEvent<T> and no ARG, with the event's value.
//
// Paths in @references are written like object paths of the same file. Objects are all built and set before any
// message runs; Resources.Load keeps a prefab outside the scene as a template that Instantiate clones.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.Events;
using Object = UnityEngine.Object;

namespace UnityStub
{
    internal static class ViewLoader
    {
        sealed class View
        {
            internal GameObject prefabRoot;
            internal readonly List<GameObject> roots = new List<GameObject>();

            internal GameObject Get(string path, bool create)
            {
                path = path.Trim();
                string[] parts = path.Split('/').Select(p => p.Trim()).ToArray();
                GameObject go;
                int start;
                if (prefabRoot is not null)
                {
                    if (path == ".") return prefabRoot;
                    go = prefabRoot;
                    start = 0;
                }
                else
                {
                    if (path == ".") throw new FormatException("'.' is only for prefabs; this file has no '.' line");
                    go = roots.FirstOrDefault(r => r.name == parts[0]);
                    if (go is null)
                    {
                        if (!create) return null;
                        go = new GameObject(parts[0], true);
                        roots.Add(go);
                    }
                    start = 1;
                }
                for (int i = start; i < parts.Length; i++)
                {
                    Transform child = go.rectTransform.children.FirstOrDefault(c => c.go.name == parts[i]);
                    if (child is null)
                    {
                        if (!create) return null;
                        var made = new GameObject(parts[i], true) { isTemplate = false };
                        made.rectTransform.parentTransform = go.rectTransform;
                        go.rectTransform.children.Add(made.rectTransform);
                        child = made.rectTransform;
                    }
                    go = child.go;
                }
                return go;
            }
        }

        // The prefab's root, kept outside the scene.
        internal static GameObject LoadPrefab(string file)
        {
            View v = Build(file);
            if (v.prefabRoot is not null) return v.prefabRoot;
            if (v.roots.Count != 1) throw new FormatException(file + ": a prefab needs one root ('.' line)");
            return v.roots[0];
        }

        // Every root of the file goes live in the scene, then they are woken in order.
        internal static List<GameObject> LoadScene(string file)
        {
            View v = Build(file);
            List<GameObject> list = v.prefabRoot is not null ? new List<GameObject> { v.prefabRoot } : v.roots;
            foreach (GameObject root in list)
            {
                root.isTemplate = false;
                Engine.roots.Add(root);
            }
            foreach (GameObject root in list)
                if (!root.destroyed && root.activeInHierarchy) Engine.ActivateTree(root);
            return list;
        }

        static View Build(string file)
        {
            string[] lines = File.ReadAllLines(file);
            var view = new View();
            var objectLines = new List<int>();
            var otherLines = new List<int>();
            for (int i = 0; i < lines.Length; i++)
            {
                string line = lines[i].Trim();
                if (line.Length == 0 || line.StartsWith("#")) continue;
                if (line.Contains('|'))
                {
                    otherLines.Add(i);
                    continue;
                }
                objectLines.Add(i);
                if (ObjectPath(line) == ".") view.prefabRoot ??= new GameObject(Path.GetFileNameWithoutExtension(file), true);
            }
            foreach (int i in objectLines) Run(file, i, () => ReadObject(view, lines[i].Trim()));
            foreach (int i in otherLines) Run(file, i, () => ReadSetting(view, lines[i].Trim()));
            return view;
        }

        static void Run(string file, int index, Action action)
        {
            try
            {
                action();
            }
            catch (Exception e) when (e is not FileNotFoundException)
            {
                throw new FormatException(file + ":" + (index + 1) + ": " + e.Message, e);
            }
        }

        static string ObjectPath(string line)
        {
            int colon = line.IndexOf(':');
            string path = (colon < 0 ? line : line.Substring(0, colon)).Trim();
            return path.StartsWith("!") ? path.Substring(1).Trim() : path;
        }

        static void ReadObject(View view, string line)
        {
            GameObject go = view.Get(ObjectPath(line), true);
            if (line.StartsWith("!")) go.activeFlag = false;
            int colon = line.IndexOf(':');
            if (colon < 0) return;
            foreach (string raw in line.Substring(colon + 1).Split(','))
            {
                string name = raw.Trim();
                if (name.Length == 0) continue;
                Type type = ResolveComponentType(name);
                if (typeof(Transform).IsAssignableFrom(type)) continue;
                Engine.Attach(go, (Component)Activator.CreateInstance(type, true));
            }
        }

        static void ReadSetting(View view, string line)
        {
            int bar = line.IndexOf('|');
            string path = line.Substring(0, bar).Trim();
            string rest = line.Substring(bar + 1).Trim();
            GameObject go = view.Get(path, false) ?? throw new FormatException("no object '" + path + "'");
            int arrow = rest.IndexOf("->", StringComparison.Ordinal);
            int equals = rest.IndexOf('=');
            if (arrow >= 0 && (equals < 0 || arrow < equals))
            {
                Wire(view, go, rest.Substring(0, arrow).Trim(), rest.Substring(arrow + 2).Trim());
                return;
            }
            if (equals < 0) throw new FormatException("expected 'Type.member = value' or 'event -> @target Type.Method'");
            string[] parts = rest.Substring(0, equals).Trim().Split('.');
            for (int k = 1; k < parts.Length; k++)
            {
                object target = Target(go, string.Join(".", parts.Take(k)));
                if (target is null) continue;
                SetPath(view, target, parts.Skip(k).ToArray(), 0, rest.Substring(equals + 1).Trim());
                return;
            }
            throw new FormatException("no component '" + parts[0] + "' on '" + path + "'");
        }

        // The object itself, its transform, or its first component of that class (or base class) name.
        static object Target(GameObject go, string typeName)
        {
            if (typeName == "GameObject") return go;
            if (typeName == "Transform" || typeName == "RectTransform" || typeName == "UnityEngine.RectTransform") return go.rectTransform;
            foreach (Component c in go.components)
                for (Type t = c.GetType(); t is not null; t = t.BaseType)
                    if (t.Name == typeName || t.FullName == typeName || t.FullName.Replace('+', '.') == typeName) return c;
            return null;
        }

        static MemberInfo FindMember(Type type, string name)
        {
            // Any instance field or property, private or public, on the type or a base class, can
            // be written here, whether or not it carries [SerializeField]; Unity's serializer
            // writes only public fields and fields marked [SerializeField], and never properties.
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; t is not null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, flags);
                if (f is not null) return f;
                PropertyInfo p = t.GetProperty(name, flags);
                if (p is not null) return p;
            }
            throw new FormatException("no member '" + name + "' on " + type.Name);
        }

        static Type MemberType(MemberInfo m) => m is FieldInfo f ? f.FieldType : ((PropertyInfo)m).PropertyType;

        static object GetValue(MemberInfo m, object target) => m is FieldInfo f ? f.GetValue(target) : ((PropertyInfo)m).GetValue(target);

        static void SetValue(MemberInfo m, object target, object value)
        {
            // Writable properties are set through their setters, so any code in a setter runs
            // while the view loads; Unity's deserialization writes fields only and never calls
            // property setters.
            if (m is FieldInfo f) f.SetValue(target, value);
            else if (((PropertyInfo)m).CanWrite) ((PropertyInfo)m).SetValue(target, value);
            else throw new FormatException("'" + m.Name + "' cannot be set");
        }

        static void SetPath(View view, object target, string[] members, int index, string valueText)
        {
            MemberInfo m = FindMember(target.GetType(), members[index]);
            Type type = MemberType(m);
            if (index == members.Length - 1)
            {
                SetValue(m, target, ParseValue(view, valueText, type));
                return;
            }
            object inner = GetValue(m, target);
            bool created = inner is null;
            if (created) inner = Activator.CreateInstance(type, true);
            SetPath(view, inner, members, index + 1, valueText);
            if (created || type.IsValueType) SetValue(m, target, inner);
        }

        static object ParseValue(View view, string text, Type type)
        {
            text = text.Trim();
            // "null" is stored as given even in a field of a [Serializable] class type; Unity's
            // serializer does not keep such a field null after loading, and gives it a new
            // instance instead.
            if (text == "null") return null;
            if (text.StartsWith("["))
            {
                if (!text.EndsWith("]")) throw new FormatException("list without ']': " + text);
                Type element = type.IsArray ? type.GetElementType()
                    : type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) ? type.GetGenericArguments()[0]
                    : throw new FormatException("a list given for " + type.Name);
                List<string> items = SplitTop(text.Substring(1, text.Length - 2));
                if (type.IsArray)
                {
                    Array array = Array.CreateInstance(element, items.Count);
                    for (int i = 0; i < items.Count; i++) array.SetValue(ParseValue(view, items[i], element), i);
                    return array;
                }
                var list = (IList)Activator.CreateInstance(type);
                foreach (string item in items) list.Add(ParseValue(view, item, element));
                return list;
            }
            if (text.StartsWith("@")) return Reference(view, Unquote(text.Substring(1).Trim()), type);
            if (text.StartsWith("res:")) return Resources.Load(text.Substring(4).Trim(), type);
            if (type == typeof(string))
            {
                if (!text.StartsWith("\"")) throw new FormatException("a string must be quoted: " + text);
                return Unquote(text);
            }
            if (type == typeof(bool)) return bool.Parse(text);
            if (type.IsEnum) return Enum.Parse(type, text);
            if (type == typeof(float) || type == typeof(double) || type == typeof(decimal))
                return Convert.ChangeType(double.Parse(text, CultureInfo.InvariantCulture), type, CultureInfo.InvariantCulture);
            if (type.IsPrimitive) return Convert.ChangeType(long.Parse(text, CultureInfo.InvariantCulture), type, CultureInfo.InvariantCulture);
            // Only the fields named in the parentheses are set, and every other field keeps what
            // the class's constructor or initializers give it.
            if (!type.IsValueType && type.IsSerializable && text.StartsWith("(") && text.EndsWith(")"))
            {
                object made = Activator.CreateInstance(type, true);
                foreach (string item in SplitTop(text.Substring(1, text.Length - 2)))
                {
                    int eq = item.IndexOf('=');
                    MemberInfo m = FindMember(type, item.Substring(0, eq).Trim());
                    SetValue(m, made, ParseValue(view, item.Substring(eq + 1), MemberType(m)));
                }
                return made;
            }
            if (type.IsValueType)
            {
                if (text.StartsWith("(") && text.EndsWith(")")) text = text.Substring(1, text.Length - 2);
                float[] numbers = text.Split(',').Select(n => float.Parse(n.Trim(), CultureInfo.InvariantCulture)).ToArray();
                foreach (ConstructorInfo c in type.GetConstructors())
                {
                    ParameterInfo[] ps = c.GetParameters();
                    if (ps.Length == numbers.Length && ps.All(p => p.ParameterType == typeof(float)))
                        return c.Invoke(numbers.Cast<object>().ToArray());
                }
                throw new FormatException(type.Name + " has no constructor of " + numbers.Length + " floats");
            }
            throw new FormatException("cannot read '" + text + "' as " + type.Name);
        }

        static object Reference(View view, string path, Type type)
        {
            GameObject go = view.Get(path, false) ?? throw new FormatException("no object '" + path + "'");
            if (type.IsAssignableFrom(typeof(GameObject))) return go;
            if (typeof(Transform).IsAssignableFrom(type)) return go.rectTransform;
            foreach (Component c in go.components)
                if (type.IsInstanceOfType(c)) return c;
            throw new FormatException("no " + type.Name + " on '" + path + "'");
        }

        static string Unquote(string text)
        {
            if (!(text.Length >= 2 && text.StartsWith("\"") && text.EndsWith("\""))) return text;
            var sb = new StringBuilder();
            for (int i = 1; i < text.Length - 1; i++)
            {
                char ch = text[i];
                if (ch == '\\' && i + 1 < text.Length - 1)
                {
                    char next = text[++i];
                    sb.Append(next == 'n' ? '\n' : next == 't' ? '\t' : next);
                }
                else
                {
                    sb.Append(ch);
                }
            }
            return sb.ToString();
        }

        // Splits on commas outside quotes, parentheses and brackets.
        static List<string> SplitTop(string text)
        {
            var items = new List<string>();
            int depth = 0, start = 0;
            bool quoted = false;
            for (int i = 0; i < text.Length; i++)
            {
                char ch = text[i];
                if (quoted)
                {
                    if (ch == '\\') i++;
                    else if (ch == '"') quoted = false;
                }
                else if (ch == '"') quoted = true;
                else if (ch == '(' || ch == '[') depth++;
                else if (ch == ')' || ch == ']') depth--;
                else if (ch == ',' && depth == 0)
                {
                    items.Add(text.Substring(start, i - start).Trim());
                    start = i + 1;
                }
            }
            string last = text.Substring(start).Trim();
            if (last.Length > 0 || items.Count > 0) items.Add(last);
            return items;
        }

        static void Wire(View view, GameObject go, string eventName, string call)
        {
            UnityEventBase ev = FindEvent(go, eventName) ?? throw new FormatException("no event '" + eventName + "'");
            if (!call.StartsWith("@")) throw new FormatException("expected '@TARGET Type.Method [ARG]'");
            string targetPath, rest;
            if (call.Length > 1 && call[1] == '"')
            {
                int close = call.IndexOf('"', 2);
                if (close < 0) throw new FormatException("unclosed quote in " + call);
                targetPath = call.Substring(2, close - 2);
                rest = call.Substring(close + 1).Trim();
            }
            else
            {
                int space = call.IndexOfAny(new[] { ' ', '\t' });
                if (space < 0) throw new FormatException("expected '@TARGET Type.Method [ARG]'");
                targetPath = call.Substring(1, space - 1);
                rest = call.Substring(space + 1).Trim();
            }
            int gap = rest.IndexOfAny(new[] { ' ', '\t' });
            string methodSpec = gap < 0 ? rest : rest.Substring(0, gap);
            string argText = gap < 0 ? "" : rest.Substring(gap + 1).Trim();
            int dot = methodSpec.LastIndexOf('.');
            if (dot < 0) throw new FormatException("expected Type.Method, got '" + methodSpec + "'");
            GameObject targetGo = view.Get(targetPath, false) ?? throw new FormatException("no object '" + targetPath + "'");
            string typeName = methodSpec.Substring(0, dot), methodName = methodSpec.Substring(dot + 1);
            var target = Target(targetGo, typeName) as Object ?? throw new FormatException("no component '" + typeName + "' on '" + targetPath + "'");
            MethodInfo method;
            if (argText.Length > 0)
            {
                method = Engine.FindMethod(target.GetType(), methodName, 1) ?? throw new FormatException("no method " + methodName + "(one argument) on " + typeName);
                ev.AddPersistentCall(target, method, new[] { ParseValue(view, argText, method.GetParameters()[0].ParameterType) });
                return;
            }
            method = Engine.FindMethod(target.GetType(), methodName, 0);
            if (method is not null)
            {
                ev.AddPersistentCall(target, method, Array.Empty<object>());
                return;
            }
            method = Engine.FindMethod(target.GetType(), methodName, 1) ?? throw new FormatException("no method " + methodName + " on " + typeName);
            Type eventBase = ev.GetType();
            while (eventBase is not null && !(eventBase.IsGenericType && eventBase.GetGenericTypeDefinition() == typeof(UnityEvent<>))) eventBase = eventBase.BaseType;
            if (eventBase is null || !method.GetParameters()[0].ParameterType.IsAssignableFrom(eventBase.GetGenericArguments()[0]))
                throw new FormatException(methodName + " needs an argument");
            ev.AddPersistentCall(target, method, null);
        }

        static UnityEventBase FindEvent(GameObject go, string eventName)
        {
            int dot = eventName.LastIndexOf('.');
            IEnumerable<object> owners = dot < 0 ? go.components : new[] { Target(go, eventName.Substring(0, dot)) };
            string member = dot < 0 ? eventName : eventName.Substring(dot + 1);
            foreach (object owner in owners)
            {
                if (owner is null) continue;
                MemberInfo m;
                try
                {
                    m = FindMember(owner.GetType(), member);
                }
                catch (FormatException)
                {
                    continue;
                }
                if (!typeof(UnityEventBase).IsAssignableFrom(MemberType(m))) continue;
                var ev = (UnityEventBase)GetValue(m, owner);
                if (ev is null)
                {
                    ev = (UnityEventBase)Activator.CreateInstance(MemberType(m), true);
                    SetValue(m, owner, ev);
                }
                return ev;
            }
            return null;
        }

        // ---- component types by name, from every loaded assembly (the game's included) ----

        static readonly Dictionary<string, Type> typeCache = new Dictionary<string, Type>();
        static bool assembliesLoaded;

        static Type ResolveComponentType(string name)
        {
            if (typeCache.TryGetValue(name, out Type cached)) return cached;
            List<Type> found = FindTypes(name);
            if (found.Count == 0 && !assembliesLoaded)
            {
                LoadAssemblies();
                found = FindTypes(name);
            }
            if (found.Count == 0) throw new FormatException("unknown component type '" + name + "'");
            if (found.Count > 1)
                throw new FormatException("ambiguous component type '" + name + "': " + string.Join(", ", found.Select(t => t.FullName)) + " (write the full name)");
            typeCache[name] = found[0];
            return found[0];
        }

        static List<Type> FindTypes(string name)
        {
            Assembly stubs = typeof(Component).Assembly;
            string stubsName = stubs.GetName().Name;
            var byFull = new List<Type>();
            var bySimple = new List<Type>();
            foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (asm != stubs && !asm.GetReferencedAssemblies().Any(r => r.Name == stubsName)) continue;
                Type[] types;
                try
                {
                    types = asm.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    types = e.Types.Where(t => t is not null).ToArray();
                }
                foreach (Type t in types)
                {
                    if (!typeof(Component).IsAssignableFrom(t) || t.IsAbstract) continue;
                    if (t.FullName == name || t.FullName.Replace('+', '.') == name) byFull.Add(t);
                    else if (t.Name == name) bySimple.Add(t);
                }
            }
            return byFull.Count > 0 ? byFull : bySimple;
        }

        // Assemblies referenced by the program (and by those) that are not loaded yet, and the game's own.
        static void LoadAssemblies()
        {
            assembliesLoaded = true;
            var seen = new HashSet<string>(AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetName().Name));
            var queue = new Queue<Assembly>(AppDomain.CurrentDomain.GetAssemblies());
            while (queue.Count > 0)
            {
                foreach (AssemblyName reference in queue.Dequeue().GetReferencedAssemblies())
                {
                    string n = reference.Name;
                    if (n.StartsWith("System") || n.StartsWith("Microsoft") || n == "netstandard" || n == "mscorlib" || !seen.Add(n)) continue;
                    try
                    {
                        queue.Enqueue(Assembly.Load(reference));
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            if (!seen.Contains("Game"))
            {
                try
                {
                    Assembly.Load(new AssemblyName("Game"));
                }
                catch (Exception)
                {
                }
            }
        }
    }
}

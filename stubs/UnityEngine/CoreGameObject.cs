// Stand-in for the Unity engine's GameObject (no Unity here): active flags, components, lookups, messages by name.
using System;
using System.Collections.Generic;
using UnityStub;

namespace UnityEngine
{
    /// <summary>
    /// Each object registers with the Engine when created and joins its roots unless it is built as
    /// a template. Activity walks the parent chain, and child lookups go depth first, an object's
    /// own components before its children's. Unity gives a new object a plain Transform, but every
    /// object here gets a RectTransform.
    /// </summary>
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal readonly RectTransform rectTransform;
        internal bool activeFlag = true;
        // A root outside the scene (a loaded prefab, or a clone being built): it gets no messages.
        internal bool isTemplate;

        public GameObject(string name) : this(name, false) { }

        internal GameObject(string name, bool template)
        {
            objectName = name;
            isTemplate = template;
            rectTransform = new RectTransform();
            Engine.Attach(this, rectTransform);
            if (!template) Engine.roots.Add(this);
        }

        public Transform transform => rectTransform;

        public GameObject gameObject => this;

        public bool activeSelf => activeFlag;

        public bool activeInHierarchy => ActiveInTree && !Root.isTemplate;

        // Active by the activeSelf chain alone (also true inside a prefab that is not in the scene).
        internal bool ActiveInTree
        {
            get
            {
                for (Transform t = rectTransform; t is not null; t = t.parentTransform)
                    if (!t.go.activeFlag) return false;
                return true;
            }
        }

        internal GameObject Root
        {
            get
            {
                Transform t = rectTransform;
                while (t.parentTransform is not null) t = t.parentTransform;
                return t.go;
            }
        }

        public string tag { get; set; } = "Untagged";

        /// <summary>
        /// Any int is kept here, whereas Unity accepts only layers 0 to 31.
        /// </summary>
        public int layer { get; set; }

        public void SetActive(bool value) => Engine.SetActive(this, value);

        public T AddComponent<T>() where T : Component => (T)Engine.AddComponent(this, typeof(T));

        public Component AddComponent(Type componentType) => Engine.AddComponent(this, componentType);

        public T GetComponent<T>()
        {
            foreach (Component c in components)
                if (c is T found) return found;
            return default;
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
                if (type.IsInstanceOfType(c)) return c;
            return null;
        }

        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (Component c in components)
                if (c is T found) list.Add(found);
            return list.ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            var list = new List<T>();
            Collect(this, false, true, list);
            return list.Count > 0 ? list[0] : default;
        }

        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var list = new List<T>();
            Collect(this, includeInactive, false, list);
            return list.ToArray();
        }

        static bool Collect<T>(GameObject go, bool includeInactive, bool firstOnly, List<T> list)
        {
            if (!includeInactive && !go.ActiveInTree) return false;
            foreach (Component c in go.components)
            {
                if (c is T found)
                {
                    list.Add(found);
                    if (firstOnly) return true;
                }
            }
            foreach (Transform child in go.rectTransform.children.ToArray())
                if (Collect(child.go, includeInactive, firstOnly, list)) return true;
            return false;
        }

        public void SendMessage(string methodName, object value) => Engine.SendMessage(this, methodName, value);

        public static GameObject Find(string name) => Engine.FindGameObject(name);

        public static GameObject FindGameObjectWithTag(string tag) => Engine.FindGameObjectWithTag(tag);
    }
}

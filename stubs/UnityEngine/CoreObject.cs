// Stand-in for the Unity engine's Object, Component, Behaviour, ScriptableObject and StateMachineBehaviour (no Unity here): Unity null, Destroy, Instantiate, component lookup.
using System;
using UnityStub;

namespace UnityEngine
{
    /// <summary>
    /// A destroyed object compares equal to null and converts to false while the reference stays,
    /// which follows Unity's null. Destruction, lookup and cloning go through the Engine.
    /// </summary>
    public class Object
    {
        static int lastInstanceId;

        internal int instanceId = NextInstanceId();
        internal string objectName;
        internal bool destroyed;
        internal bool pendingDestroy;

        internal static int NextInstanceId() => ++lastInstanceId;

        public string name
        {
            get => GetName();
            set => SetName(value);
        }

        internal virtual string GetName() => objectName;
        internal virtual void SetName(string value) => objectName = value;

        public int GetInstanceID() => instanceId;

        static bool IsNull(Object o) => o is null || o.destroyed;

        public static bool operator ==(Object x, Object y)
        {
            bool xNull = IsNull(x), yNull = IsNull(y);
            if (xNull || yNull) return xNull && yNull;
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y) => !(x == y);

        public static implicit operator bool(Object exists) => !IsNull(exists);

        public override bool Equals(object other) => other is Object o ? this == o : other is null && destroyed;

        public override int GetHashCode() => instanceId;

        public override string ToString() => (name ?? "") + " (" + GetType().FullName + ")";

        public static void Destroy(Object obj) => Engine.Destroy(obj, false);

        public static void DestroyImmediate(Object obj) => Engine.Destroy(obj, true);

        // Nothing is ever unloaded here, so every object already survives.
        public static void DontDestroyOnLoad(Object target) { }

        public static Object FindObjectOfType(Type type) => Engine.FindObjectOfType(type);

        public static T Instantiate<T>(T original) where T : Object => (T)Engine.Instantiate(original);
    }

    public class Component : Object
    {
        internal GameObject go;

        public GameObject gameObject => go;

        public Transform transform => go?.transform;

        internal override string GetName() => go?.name;
        internal override void SetName(string value)
        {
            if (go is not null) go.name = value;
        }

        public T GetComponent<T>() => go.GetComponent<T>();

        public Component GetComponent(Type type) => go.GetComponent(type);

        public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>();

        public T[] GetComponentsInChildren<T>() => go.GetComponentsInChildren<T>(false);

        public T[] GetComponentsInChildren<T>(bool includeInactive) => go.GetComponentsInChildren<T>(includeInactive);

        public T[] GetComponents<T>() => go.GetComponents<T>();
    }

    public class Behaviour : Component
    {
        internal bool enabledFlag = true;

        public bool enabled
        {
            get => enabledFlag;
            set => Engine.SetEnabled(this, value);
        }

        /// <summary>
        /// This is internal here, while Unity exposes isActiveAndEnabled publicly, so scripts
        /// cannot read it.
        /// </summary>
        internal bool isActiveAndEnabled => enabledFlag && go is not null && go.activeInHierarchy;
    }

    public class ScriptableObject : Object
    {
    }

    /// <summary>
    /// Only enter and exit are offered, while Unity also calls OnStateUpdate and other callbacks.
    /// </summary>
    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }

        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }
}

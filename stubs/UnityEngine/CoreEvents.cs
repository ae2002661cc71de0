// Stand-in for the Unity engine's UnityEngine.Events (no Unity here): events with runtime listeners and the persistent (inspector) calls that view files wire.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public abstract class UnityEventBase
    {
        // A call set in the inspector: target and method, with a fixed argument or (dynamic) the event's own.
        internal sealed class PersistentCall
        {
            internal Object target;
            internal MethodInfo method;
            internal object[] arguments;
        }

        internal readonly List<PersistentCall> persistentCalls = new List<PersistentCall>();

        // Removes the listeners added from code; inspector calls stay, as in Unity.
        public void RemoveAllListeners() => ClearRuntimeListeners();

        internal abstract void ClearRuntimeListeners();

        internal void AddPersistentCall(Object target, MethodInfo method, object[] arguments) =>
            persistentCalls.Add(new PersistentCall { target = target, method = method, arguments = arguments });

        internal void InvokePersistent(object[] eventArguments)
        {
            foreach (PersistentCall call in persistentCalls.ToArray())
            {
                if (call.target == null) continue;
                call.method.Invoke(call.target, call.arguments ?? eventArguments);
            }
        }

        // A copy for Instantiate: the inspector calls, retargeted into the clone; code listeners are not copied.
        internal UnityEventBase CloneFor(Dictionary<Object, Object> map)
        {
            var copy = (UnityEventBase)Activator.CreateInstance(GetType(), true);
            foreach (PersistentCall call in persistentCalls)
            {
                Object target = call.target is not null && map.TryGetValue(call.target, out Object mapped) ? mapped : call.target;
                copy.AddPersistentCall(target, call.method, call.arguments);
            }
            return copy;
        }
    }

    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) => listeners.Add(call);

        internal override void ClearRuntimeListeners() => listeners.Clear();

        public void Invoke()
        {
            InvokePersistent(null);
            foreach (UnityAction call in listeners.ToArray()) call();
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) => listeners.Add(call);

        internal override void ClearRuntimeListeners() => listeners.Clear();

        public void Invoke(T0 arg0)
        {
            InvokePersistent(new object[] { arg0 });
            foreach (UnityAction<T0> call in listeners.ToArray()) call(arg0);
        }
    }
}

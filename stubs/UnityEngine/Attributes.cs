// Stand-in for the Unity engine's inspector attributes (no Unity here): markers only; SerializeField is also honoured by JsonUtility.
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }
}

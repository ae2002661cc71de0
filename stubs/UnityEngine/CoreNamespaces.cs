// Stand-in for the Unity engine's UnityEngine.U2D and UnityEngine.Assertions namespaces (no Unity here): imported by the scripts, nothing in them is used.
namespace UnityEngine.U2D
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace UnityEngine.Assertions
{
    internal static class NamespacePlaceholder
    {
    }
}

// Stand-in for plug-in namespaces that the game only imports (DOTween, MEC, BreakInfinity, AssetBundles, ButtonInspector): one empty type keeps each namespace in existence.
namespace DG.Tweening
{
    internal static class Placeholder
    {
    }
}

namespace MEC
{
    internal static class Placeholder
    {
    }
}

namespace BreakInfinity
{
    internal static class Placeholder
    {
    }
}

namespace AssetBundles
{
    internal static class Placeholder
    {
    }
}

namespace BasicTools.ButtonInspector
{
    internal static class Placeholder
    {
    }
}

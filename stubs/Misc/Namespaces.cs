// Stand-in for the namespaces chmp.core, ChampapIOS.Assets.Scripts.GoogleAnalytics and UnityEngine.Rendering, which the game names in `using` lines but uses nothing from.
namespace chmp.core
{
    internal static class Placeholder
    {
    }
}

namespace ChampapIOS.Assets.Scripts.GoogleAnalytics
{
    internal static class Placeholder
    {
    }
}

namespace UnityEngine.Rendering
{
    internal static class Placeholder
    {
    }
}

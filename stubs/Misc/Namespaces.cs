// Stand-in for the namespaces chmp.core and ChampapIOS.Assets.Scripts.GoogleAnalytics, which the game names in `using` lines but uses nothing from.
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

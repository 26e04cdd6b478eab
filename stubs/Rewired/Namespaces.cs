// Stand-in for Rewired (RewiredConsts and other namespaces that src/ imports but reads nothing from).
// A using directive needs its namespace to exist, and a namespace exists only through a type in it,
// so each of these holds one empty internal type (invisible to src/, so it cannot clash with its names).

namespace RewiredConsts
{
    internal static class NamespaceMarker
    {
    }
}

namespace Rewired.Data
{
    internal static class NamespaceMarker
    {
    }
}

namespace Rewired.Interfaces
{
    internal static class NamespaceMarker
    {
    }
}

namespace Rewired.Internal
{
    internal static class NamespaceMarker
    {
    }
}

namespace Rewired.Platforms.Custom
{
    internal static class NamespaceMarker
    {
    }
}

namespace Rewired.Utils.Platforms.Windows
{
    internal static class NamespaceMarker
    {
    }
}

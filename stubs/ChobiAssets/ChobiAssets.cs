// Stand-in for the ChobiAssets tank kit (ChobiAssets.KTP): src/ only imports the namespace and uses none of its types.

namespace ChobiAssets.KTP
{
    // Keeps the namespace present for the callers' using directive; not visible outside the stand-ins.
    internal static class NamespacePlaceholder
    {
    }
}

// Stand-in for DaldeVan's game resources (DaldeVan.GlobalGameResources): src/ only imports the namespace and uses none of its types.

namespace DaldeVan.GlobalGameResources
{
    // Keeps the namespace present for the callers' using directive; not visible outside the stand-ins.
    internal static class NamespacePlaceholder
    {
    }
}

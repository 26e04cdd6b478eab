// Stand-in for Master Audio (DarkTonic.MasterAudio): src/ only imports the namespace and uses none of its types.

namespace DarkTonic.MasterAudio
{
    // Keeps the namespace present for the callers' using directive; not visible outside the stand-ins.
    internal static class NamespacePlaceholder
    {
    }
}

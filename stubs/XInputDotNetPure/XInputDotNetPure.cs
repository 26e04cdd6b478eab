// Stand-in for XInputDotNet (XInputDotNetPure): src/ only imports the namespace and uses none of its types.

namespace XInputDotNetPure
{
    // Keeps the namespace present for the callers' using directive; not visible outside the stand-ins.
    internal static class NamespacePlaceholder
    {
    }
}

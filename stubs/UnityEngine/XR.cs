// Stand-in for Unity's UnityEngine.XR: the scripts only import the namespace; no member is called.
namespace UnityEngine.XR
{
    public static class XRSettings
    {
    }
}

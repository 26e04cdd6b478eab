// Stand-in for Rewired (Rewired.Platforms): the platform enums that src/Rewired/InputManager.cs sets, only the values it uses.
namespace Rewired.Platforms
{
    public enum Platform
    {
        Unknown,
        Windows
    }

    public enum EditorPlatform
    {
        None
    }

    public enum WebplayerPlatform
    {
        None
    }
}

// Stand-in for Rewired (Rewired.Utils ExternalTools, IExternalTools): what src/Rewired/InputManager.cs returns; no members are called.
namespace Rewired.Utils.Interfaces
{
    public interface IExternalTools
    {
    }
}

namespace Rewired.Utils
{
    public class ExternalTools : Rewired.Utils.Interfaces.IExternalTools
    {
    }
}

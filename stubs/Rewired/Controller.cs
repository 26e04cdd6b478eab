// Stand-in for Rewired (Controller, ControllerType, InputActionSourceData): plain, only what src/ uses.
namespace Rewired
{
    public enum ControllerType
    {
        Keyboard,
        Mouse,
        Joystick,
        Custom
    }

    public class Controller
    {
        internal Controller(ControllerType type)
        {
            this.type = type;
        }

        public ControllerType type { get; private set; }
    }

    /// <summary>Where an action's input came from; src/ only declares a list of these.</summary>
    public struct InputActionSourceData
    {
    }
}

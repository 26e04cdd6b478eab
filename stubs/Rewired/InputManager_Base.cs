// Stand-in for Rewired (InputManager_Base): the base of src/Rewired/InputManager.cs, plain, only what it overrides and sets.
using Rewired.Platforms;
using Rewired.Utils.Interfaces;
using UnityEngine;

namespace Rewired
{
    /// <summary>
    /// The scene object that starts the input library. On Awake it asks the subclass for the
    /// platform and the external tools.
    /// </summary>
    public abstract class InputManager_Base : MonoBehaviour
    {
        protected EditorPlatform editorPlatform;
        protected Platform platform;
        protected WebplayerPlatform webplayerPlatform;
        protected bool isEditor;

        private IExternalTools externalTools;

        protected abstract void DetectPlatform();

        protected abstract void CheckRecompile();

        protected abstract IExternalTools GetExternalTools();

        private void Awake()
        {
            DetectPlatform();
            externalTools = GetExternalTools();
            if (isEditor)
            {
                CheckRecompile();
            }
        }
    }
}

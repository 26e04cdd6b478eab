// Stand-in for Unity's post-processing stack (UnityEngine.Rendering.PostProcessing): plain replacement with only the members that src/ calls.
using System.Collections.Generic;

namespace UnityEngine.Rendering.PostProcessing
{
    /// <summary>
    /// A profile asset: a list of effect settings objects. The same objects are handed out every
    /// time, so values set through one reference are read back through another.
    /// (An asset, a ScriptableObject in Unity; the engine stand-in has no ScriptableObject yet.)
    /// </summary>
    public class PostProcessProfile : ScriptableObject
    {
        public List<PostProcessEffectSettings> settings = new List<PostProcessEffectSettings>();

        public bool TryGetSettings<T>(out T outSetting) where T : PostProcessEffectSettings
        {
            foreach (PostProcessEffectSettings setting in settings)
            {
                if (setting is T found)
                {
                    outSetting = found;
                    return true;
                }
            }
            outSetting = null;
            return false;
        }

        // Host: puts an effect into the profile, as the profile asset would hold it; returns the
        // existing one if the profile already has that effect.
        public T AddSettings<T>() where T : PostProcessEffectSettings, new()
        {
            T setting;
            if (TryGetSettings(out setting))
            {
                return setting;
            }
            setting = new T();
            settings.Add(setting);
            return setting;
        }
    }
}

// Stand-in for Unity's post-processing stack (UnityEngine.Rendering.PostProcessing): plain replacement with only the members that src/ calls.

namespace UnityEngine.Rendering.PostProcessing
{
    /// <summary>
    /// One effect of a profile. Nothing is drawn; the effect only keeps its values.
    /// </summary>
    public abstract class PostProcessEffectSettings
    {
        public BoolParameter enabled = new BoolParameter { value = true };
    }

    public sealed class BoolParameter
    {
        public bool value;
    }

    public sealed class Bloom : PostProcessEffectSettings
    {
    }

    public sealed class MotionBlur : PostProcessEffectSettings
    {
    }

    public sealed class Grain : PostProcessEffectSettings
    {
    }

    public sealed class Vignette : PostProcessEffectSettings
    {
    }

    public sealed class ChromaticAberration : PostProcessEffectSettings
    {
    }

    public sealed class LensDistortion : PostProcessEffectSettings
    {
    }

    public sealed class AutoExposure : PostProcessEffectSettings
    {
    }
}

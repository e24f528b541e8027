// Stand-in for Unity's post-processing stack: a volume holding a profile, the profile holding effect
// settings, and the vignette effect with its intensity. Values are kept; nothing is rendered.
using System.Collections.Generic;

namespace UnityEngine.Rendering.PostProcessing
{
    public class PostProcessVolume : MonoBehaviour
    {
        public PostProcessProfile profile;
    }

    public class PostProcessProfile : ScriptableObject
    {
        public List<PostProcessEffectSettings> settings = new List<PostProcessEffectSettings>();

        public bool TryGetSettings<T>(out T outSettings) where T : PostProcessEffectSettings
        {
            foreach (PostProcessEffectSettings s in settings)
            {
                if (s is T t) { outSettings = t; return true; }
            }
            outSettings = null;
            return false;
        }
    }

    public class PostProcessEffectSettings : ScriptableObject { }

    [System.Serializable]
    public class ParameterOverride<T>
    {
        public T value;
    }

    [System.Serializable]
    public sealed class FloatParameter : ParameterOverride<float> { }

    public sealed class Vignette : PostProcessEffectSettings
    {
        public FloatParameter intensity = new FloatParameter();
    }
}

// Stand-in for the Post Processing stack: the profile and the models that settings_manager toggles
// (each keeps whether it is enabled; nothing is drawn), and GraphicsUtils.Destroy.
namespace UnityEngine.PostProcessing
{
    public abstract class PostProcessingModel
    {
        public bool enabled { get; set; }
    }

    public class AntialiasingModel : PostProcessingModel { }
    public class AmbientOcclusionModel : PostProcessingModel { }
    public class MotionBlurModel : PostProcessingModel { }
    public class BloomModel : PostProcessingModel { }
    public class ColorGradingModel : PostProcessingModel { }

    public class PostProcessingProfile : ScriptableObject
    {
        public AntialiasingModel antialiasing = new AntialiasingModel();
        public AmbientOcclusionModel ambientOcclusion = new AmbientOcclusionModel();
        public MotionBlurModel motionBlur = new MotionBlurModel();
        public BloomModel bloom = new BloomModel();
        public ColorGradingModel colorGrading = new ColorGradingModel();
    }

    public static class GraphicsUtils
    {
        public static void Destroy(Object obj) => Object.Destroy(obj);
    }
}

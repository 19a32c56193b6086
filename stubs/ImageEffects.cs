// Stand-in for the image effect scripts the game's cameras carry: the Colorful package (PhotoFilter,
// BrightnessContrastGamma, FastVignette, GaussianBlur) and the standard assets' TiltShift and
// ScreenSpaceAmbientOcclusion. Settings only; nothing is rendered.
using UnityEngine;

namespace Colorful
{
    public class PhotoFilter : MonoBehaviour
    {
    }

    public class BrightnessContrastGamma : MonoBehaviour
    {
    }

    public class FastVignette : MonoBehaviour
    {
        public float Darkness;
    }

    public class GaussianBlur : MonoBehaviour
    {
        public float Amount;
        public float Downscaling;
    }
}

namespace UnityStandardAssets.ImageEffects
{
    public class TiltShift : MonoBehaviour
    {
        public enum TiltShiftQuality { Preview, Normal, High }

        public TiltShiftQuality quality;
    }

    public class ScreenSpaceAmbientOcclusion : MonoBehaviour
    {
        public enum SSAOSamples { Low, Medium }

        public SSAOSamples m_SampleCount;
    }
}

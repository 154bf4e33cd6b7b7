// Stand-in for the renderer effects of UnityStandardAssets.ImageEffects: components that only hold
// the fields the game sets.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    public class BlurOptimized : MonoBehaviour
    {
        public float blurSize = 0;
        public int blurIterations = 1;
    }

    public class SunShafts : MonoBehaviour
    {
    }
}

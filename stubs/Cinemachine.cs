// Stand-in for Cinemachine's virtual camera: it only holds the lens that DialogueWindow zooms; it drives no
// real camera.
using UnityEngine;

namespace Cinemachine
{
    public class CinemachineVirtualCamera : MonoBehaviour
    {
        public LensSettings m_Lens;
    }

    public struct LensSettings
    {
        public float OrthographicSize;
    }
}

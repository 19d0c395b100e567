// Stand-in for Cinemachine's virtual camera: holds the targets set; moves no camera.
using UnityEngine;

namespace Cinemachine
{
    public abstract class CinemachineVirtualCameraBase : MonoBehaviour
    {
        public abstract Transform LookAt { get; set; }
        public abstract Transform Follow { get; set; }
    }

    public class CinemachineVirtualCamera : CinemachineVirtualCameraBase
    {
        public override Transform LookAt { get; set; }
        public override Transform Follow { get; set; }
    }
}

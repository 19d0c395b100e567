using UnityEngine;

namespace UnityStandardAssets.Utility
{
    public class SmoothFollow : MonoBehaviour
    {
        public bool switchDir;
        [SerializeField] private Transform _target;
        public bool isActive = true;
        [SerializeField] private float distance = 10.0f;
        [SerializeField] private float height = 5.0f;
        [SerializeField] private float rotationDamping;
        [SerializeField] private float heightDamping;

        void Start()
        {
        }

        public void SetTarget(Transform target)
        {
            _target = target;

        }
        /// <summary>
        /// Restores the yaw to 88 degrees and rearms the one-time 180-degree turn in LateUpdate.
        /// </summary>
        public void Reset()
        {
            Vector3 euler = transform.rotation.eulerAngles;
            euler.y = 88f;
            transform.rotation = Quaternion.Euler(euler);
            switchDir = true;
        }

        /// <summary>
        /// LateUpdate runs after every Update of the frame, so the camera follows where the target
        /// ended up this frame.
        /// </summary>
        void LateUpdate()
        {
            if (isActive)
            {
                // Early out if we don't have a target
                if (!_target)
                    return;
            
                Vector3 targetPos = _target.localPosition;
                Vector3 euler;
                Quaternion rot;
                // Tests the target's local x, while the follow below uses its world position. The
                // turn happens only once until Reset sets switchDir again.
                if (targetPos.x < -50 && switchDir)
                { // hit full length and in batsman half, directly switch camera
                    rot = transform.rotation;
                    euler = rot.eulerAngles;
                    euler.y = euler.y + 180;
                    transform.rotation = Quaternion.Euler(euler);
                    switchDir = false;
                }

                // Calculate the current rotation angles
                var wantedRotationAngle = _target.eulerAngles.y;
                var wantedHeight = _target.position.y + height;
                // Read after the possible flip, so the damping starts from the turned angle.
                var currentRotationAngle = transform.eulerAngles.y;

                var currentHeight = transform.position.y;

                // Damp the rotation around the y-axis
                currentRotationAngle = Mathf.LerpAngle
                    (currentRotationAngle, wantedRotationAngle, rotationDamping * Time.deltaTime);
               
                // Damp the height
                currentHeight = Mathf.Lerp(currentHeight, wantedHeight, heightDamping * Time.deltaTime);

                // Convert the angle into a rotation
                var currentRotation = Quaternion.Euler(0, currentRotationAngle, 0);
                
                
                // Set the position of the camera on the x-z plane to:
                // distance meters behind the target
                transform.position = _target.position;
                // Puts the camera distance units (default 10) behind the target along the damped
                // yaw; LookAt then overrides the rotation.
                transform.position -= currentRotation * Vector3.forward * distance;

                // Set the height of the camera
                transform.position = new Vector3(transform.position.x, currentHeight, transform.position.z);

                // Always look at the target
                transform.LookAt(_target);
            }
        }
    }
}

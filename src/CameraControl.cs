using UnityEngine;

public class CameraControl : MonoBehaviour
{
    public float cameraMoveSpeed = 0.15f;
    private bool isCameraMovementActive;
    private Vector3 initialPosition;
    private Quaternion initialRotation;

    /// <summary>
    /// The starting pose is captured once here and restored by Reset.
    /// </summary>
    private void Start()
    {
        initialPosition = transform.position;
        initialRotation = transform.rotation;
    }

    public void DeactivateCameraMovement()
    {
        isCameraMovementActive = false;
    }

    public void ActivateCameraMovement()
    {
        isCameraMovementActive = true;
    }

    public void Reset()
    {
        transform.position = initialPosition;
        transform.rotation = initialRotation;
    }

    /// <summary>
    /// Runs once per physics step: at the default 0.02 s step, 0.15 per step moves the camera 7.5
    /// units a second along x.
    /// </summary>
    void FixedUpdate()
    {
        if (isCameraMovementActive)
        {
            var position = gameObject.transform.position;
            // horizontal camera movement while ball is in the air. This is for batsman view
            // if the camera is moving too high, do something before it crosses the batsman's head
            if (gameObject.transform.position.y > 8.5f)
            {
                // Above 8.5 the camera also sinks 0.02 per step until it is back at or below that
                // height.
                gameObject.transform.position =
                    new Vector3(position.x + cameraMoveSpeed, position.y - 0.02f, position.z );
            }
            else
            {
                gameObject.transform.position =
                    new Vector3(position.x + cameraMoveSpeed, position.y, position.z);
            }
            
        }
    }
}

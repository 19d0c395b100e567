// Stand-in for the Unity engine's Camera: a perspective camera that maps screen points to the world; nothing is drawn.
using System;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
        public float fieldOfView { get; set; } = 60;

        // The first enabled camera on an active object tagged MainCamera.
        public static Camera main
        {
            get
            {
                foreach (Camera c in FindObjectsOfType<Camera>()) if (c.enabled && c.gameObject.tag == "MainCamera") return c;
                return null;
            }
        }

        // p.x, p.y in pixels, p.z the distance in front of the camera.
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            float w = rect.width * Screen.width, h = rect.height * Screen.height;
            float t = (float)Math.Tan(fieldOfView * Math.PI / 360) * p.z;
            Vector3 local = new Vector3(((p.x - rect.x * Screen.width) / w * 2 - 1) * t * w / h, ((p.y - rect.y * Screen.height) / h * 2 - 1) * t, p.z);
            return transform.position + transform.rotation * local;
        }
    }
}

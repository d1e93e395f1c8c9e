// Stand-in for UnityEngine's Camera and Screen (the engine is not on this machine): a pinhole
// perspective camera on a 1280 x 720 screen, from its transform and vertical field of view.
using System;

namespace UnityEngine
{
    public static class Screen
    {
        public static int width => 1280;
        public static int height => 720;
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public bool orthographic;

        // The first active, enabled camera tagged MainCamera.
        public static Camera main
        {
            get
            {
                foreach (Camera c in FindObjectsOfType<Camera>())
                {
                    if (c.enabled && c.CompareTag("MainCamera"))
                    {
                        return c;
                    }
                }
                return null;
            }
        }

        private float TanHalfFov => MathF.Tan(fieldOfView * 0.5f * MathF.PI / 180f);

        // Screen pixels (origin bottom left) to a ray from the camera's position through that point.
        public Ray ScreenPointToRay(Vector3 position)
        {
            float tan = TanHalfFov;
            float aspect = (float)Screen.width / Screen.height;
            float x = (position.x / Screen.width * 2f - 1f) * tan * aspect;
            float y = (position.y / Screen.height * 2f - 1f) * tan;
            return new Ray(transform.position, transform.rotation * new Vector3(x, y, 1f));
        }

        // The inverse: screen pixels, and z the depth in front of the camera.
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float tan = TanHalfFov;
            float aspect = (float)Screen.width / Screen.height;
            float x = (p.x / (p.z * tan * aspect) + 1f) * 0.5f * Screen.width;
            float y = (p.y / (p.z * tan) + 1f) * 0.5f * Screen.height;
            return new Vector3(x, y, p.z);
        }
    }
}

// Stand-in for Unity's UnityEngine.Camera: a perspective projection over the 1280x720 screen.
using System;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;
        public float orthographicSize = 5f;
        public bool orthographic;
        public int cullingMask = -1;
        public float depth;

        public float aspect { get { return (float)Screen.width / Screen.height; } }

        public static Camera main
        {
            get
            {
                foreach (Camera c in EngineHost.cameras)
                    if (!c.m_Destroyed && c.enabled && c.gameObject.IsLive && c.gameObject.activeInHierarchy && c.gameObject.tag == "MainCamera")
                        return c;
                return null;
            }
        }

        float TanHalf { get { return (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); } }

        /// <summary>
        /// This is always a perspective ray from the camera's position, even when orthographic is
        /// set. Unity starts the ray on the near plane and honours orthographic.
        /// </summary>
        public Ray ViewportPointToRay(Vector3 viewport)
        {
            float th = TanHalf;
            var local = new Vector3((viewport.x * 2f - 1f) * th * aspect, (viewport.y * 2f - 1f) * th, 1f);
            return new Ray(transform.position, transform.rotation * local);
        }

        public Ray ScreenPointToRay(Vector3 position) { return ViewportPointToRay(ScreenToViewportPoint(position)); }

        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            return new Vector3(position.x / Screen.width, position.y / Screen.height, position.z);
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            if (Math.Abs(local.z) < 1e-6f)
                return new Vector3(0.5f, 0.5f, 0f);
            float th = TanHalf;
            return new Vector3((local.x / (local.z * th * aspect) + 1f) * 0.5f, (local.y / (local.z * th) + 1f) * 0.5f, local.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = WorldToViewportPoint(position);
            return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
        }
    }
}

// Stand-in for the Unity engine's Camera (no Unity here): a pinhole (or orthographic) projection from the camera's transform onto the Screen.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        static readonly List<Camera> all = new List<Camera>();

        public float fieldOfView = 60f;
        public bool orthographic = false;
        public float orthographicSize = 5f;
        public float nearClipPlane = 0.3f;

        public Camera()
        {
            all.Add(this);
        }

        // The first enabled camera tagged "MainCamera".
        public static Camera main
        {
            get
            {
                all.RemoveAll(c => c == null);
                foreach (Camera c in all)
                {
                    if (c.isActiveAndEnabled && c.gameObject.tag == "MainCamera")
                        return c;
                }
                return null;
            }
        }

        // Half the view height at the given depth in front of the camera.
        float HalfHeight(float depth)
        {
            if (orthographic)
                return orthographicSize;
            return depth * (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
        }

        float Aspect { get { return Screen.height > 0 ? (float)Screen.width / Screen.height : 1f; } }

        // x and y in [0, 1] from the bottom left, z the depth in front of the camera.
        Vector3 ToViewport(Vector3 world)
        {
            Vector3 local = transform.InverseTransformDirection(world - transform.position);
            float h = HalfHeight(local.z);
            if (h == 0f)
                return new Vector3(0.5f, 0.5f, local.z);
            return new Vector3((local.x / (h * Aspect) + 1f) * 0.5f, (local.y / h + 1f) * 0.5f, local.z);
        }

        Vector3 FromViewport(Vector3 viewport)
        {
            float h = HalfHeight(viewport.z);
            Vector3 local = new Vector3((viewport.x * 2f - 1f) * h * Aspect, (viewport.y * 2f - 1f) * h, viewport.z);
            return transform.position + transform.TransformDirection(local);
        }

        Vector3 ScreenToViewport(Vector3 screen)
        {
            return new Vector3(Screen.width > 0 ? screen.x / Screen.width : 0f, Screen.height > 0 ? screen.y / Screen.height : 0f, screen.z);
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            return ToViewport(position);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return FromViewport(ScreenToViewport(position));
        }

        // From the near plane through the screen point.
        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 v = ScreenToViewport(position);
            Vector3 near = FromViewport(new Vector3(v.x, v.y, nearClipPlane));
            Vector3 far = FromViewport(new Vector3(v.x, v.y, nearClipPlane + 1f));
            return new Ray(near, far - near);
        }
    }
}

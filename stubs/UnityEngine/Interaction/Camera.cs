// Stand-in for UnityEngine.Camera: a perspective camera's screen/world mapping (headless).
using System;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;

        public float aspect => (float)Screen.width / Screen.height;

        // The first enabled camera on an active object tagged "MainCamera".
        public static Camera main {
            get {
                foreach (var cam in Engine.SceneComponents<Camera>()) {
                    if (cam.enabled && cam.gameObject.tag == "MainCamera") return cam;
                }
                return null;
            }
        }

        float TanHalfFov => (float)Math.Tan(fieldOfView * 0.5f * Math.PI / 180.0);

        // The camera-space direction (z = 1) through a screen point.
        Vector3 ViewDirection(Vector3 screen) {
            float t = TanHalfFov;
            return new Vector3((screen.x / Screen.width * 2f - 1f) * t * aspect,
                (screen.y / Screen.height * 2f - 1f) * t, 1f);
        }

        public Ray ScreenPointToRay(Vector3 position) {
            Vector3 dir = transform.rotation * ViewDirection(position);
            return new Ray(transform.position + dir * nearClipPlane, dir.normalized);
        }

        // position.z is the distance along the camera's forward axis.
        public Vector3 ScreenToWorldPoint(Vector3 position) {
            return transform.position + transform.rotation * (ViewDirection(position) * position.z);
        }

        // The result's z is the depth along the camera's forward axis.
        public Vector3 WorldToScreenPoint(Vector3 position) {
            Vector3 v = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float t = TanHalfFov;
            float x = v.x / (v.z * t * aspect), y = v.y / (v.z * t);
            return new Vector3((x + 1f) * 0.5f * Screen.width, (y + 1f) * 0.5f * Screen.height, v.z);
        }
    }
}

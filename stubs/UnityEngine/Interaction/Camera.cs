// Stand-in for UnityEngine.Camera: a perspective or orthographic camera's screen/world mapping (headless).
using System;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;
        public bool orthographic;
        public float orthographicSize = 5f;
        public float depth;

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

        // Half the view's height at depth 1 (perspective) or in world units (orthographic).
        float HalfHeight => orthographic ? orthographicSize : TanHalfFov;

        // The camera-space point at depth z through a screen point.
        Vector3 ViewPoint(Vector3 screen, float z) {
            float h = HalfHeight * (orthographic ? 1f : z);
            return new Vector3((screen.x / Screen.width * 2f - 1f) * h * aspect, (screen.y / Screen.height * 2f - 1f) * h, z);
        }

        public Ray ScreenPointToRay(Vector3 position) {
            Vector3 near = transform.position + transform.rotation * ViewPoint(position, nearClipPlane);
            Vector3 dir = orthographic ? transform.forward : (near - transform.position).normalized;
            return new Ray(near, dir);
        }

        // position.z is the distance along the camera's forward axis.
        public Vector3 ScreenToWorldPoint(Vector3 position) {
            return transform.position + transform.rotation * ViewPoint(position, position.z);
        }

        // The result's z is the depth along the camera's forward axis.
        public Vector3 WorldToScreenPoint(Vector3 position) {
            Vector3 v = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float h = HalfHeight * (orthographic ? 1f : v.z);
            return new Vector3((v.x / (h * aspect) + 1f) * 0.5f * Screen.width, (v.y / h + 1f) * 0.5f * Screen.height, v.z);
        }
    }
}

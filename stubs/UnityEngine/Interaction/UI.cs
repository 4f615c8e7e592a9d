// Stand-in for the UI base of UnityEngine: RectTransform, Canvas, CanvasGroup and Graphic (headless; a root Canvas is a screen-space overlay in pixels).
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public class RectTransform : Transform
    {
        public Vector2 sizeDelta = new Vector2(100, 100);
        public Vector2 pivot = new Vector2(0.5f, 0.5f);

        public Vector2 anchoredPosition {
            get => new Vector2(localPosition.x, localPosition.y);
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }

        // The rectangle in world units (screen pixels under an overlay canvas): sizeDelta scaled, around the pivot.
        internal Vector2 WorldSize => new Vector2(sizeDelta.x * lossyScale.x, sizeDelta.y * lossyScale.y);
        internal Vector2 WorldMin => (Vector2)position - new Vector2(pivot.x * WorldSize.x, pivot.y * WorldSize.y);
        internal Vector2 WorldCenter => WorldMin + WorldSize * 0.5f;

        internal bool Contains(Vector2 p) {
            Vector2 min = WorldMin, size = WorldSize;
            return p.x >= min.x && p.x <= min.x + size.x && p.y >= min.y && p.y <= min.y + size.y;
        }

        // An enabled Canvas on this object or above it.
        internal bool UnderCanvas {
            get {
                for (Transform t = this; t != null; t = t.parent) {
                    var canvas = t.GetComponent<Canvas>();
                    if (canvas != null && canvas.enabled) return true;
                }
                return false;
            }
        }
    }

    public class Canvas : Behaviour
    {
        public Camera worldCamera;
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool interactable = true;
        public bool blocksRaycasts = true;

        // False when an enabled CanvasGroup on t or above it has blocksRaycasts off.
        internal static bool Raycastable(Transform t) {
            for (; t != null; t = t.parent) {
                var group = t.GetComponent<CanvasGroup>();
                if (group != null && group.enabled && !group.blocksRaycasts) return false;
            }
            return true;
        }
    }
}

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        public bool raycastTarget = true;
        public virtual Color color { get; set; } = Color.white;
        public RectTransform rectTransform => transform as RectTransform;
    }
}

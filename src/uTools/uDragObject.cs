/*
 * Moves a UI RectTransform along with pointer drags.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace uTools
{
    [AddComponentMenu("uTools/Internal/Drag Object(uTools)")]
    public class uDragObject : MonoBehaviour, IDragHandler
    {
        public RectTransform target;

        /// <summary>
        /// Falls back to this object's own RectTransform when target is unset, and stores it in
        /// target.
        /// </summary>
        private RectTransform cacheTarget { get { 
            if (target == null) { target = GetComponent<RectTransform>(); }
            return target;
        } }

        void Start()
        {
           
        }

        void Update()
        {
        }

        public void OnDrag(PointerEventData eventData)
        {
            Vector3 oldPos = cacheTarget.localPosition;
            Vector3 newPos = oldPos + new Vector3(eventData.delta.x, eventData.delta.y, 0);
            // Each drag event tweens over 0.02 s from the current local position by the pointer
            // delta, instead of setting the position directly.
            uTweenPosition.Begin(cacheTarget.gameObject, oldPos, newPos, 0.02f, 0f);
        }
    }
}

// Stand-in for UnityEngine's physics trigger messages, OnMouse* messages and the standalone input module (headless), plus host-side pointer helpers.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public static partial class Engine
    {
        const float DragThreshold = 10f;

        // Trigger pairs that overlapped last frame.
        static List<(Collider a, Collider b)> triggerPairs = new List<(Collider, Collider)>();
        // The mouse's event data, the object that got OnMouseDown, and last frame's mouse position.
        static PointerEventData pointer = new PointerEventData();
        static GameObject mouseDownTarget;
        static Vector2 lastMouse;
        // Runs with Engine's static initialisation, so Reset clears this state too.
        static readonly bool interactionHooked = HookInteractionReset();

        static bool HookInteractionReset() {
            Resetting += () => {
                triggerPairs.Clear();
                pointer = new PointerEventData();
                mouseDownTarget = null;
                lastMouse = Vector2.zero;
            };
            return true;
        }

        static partial void ProcessPhysics() {
            var colliders = new List<Collider>();
            var boxes = new List<Bounds>();
            foreach (var c in SceneComponents<Collider>()) {
                if (!c.enabled) continue;
                colliders.Add(c);
                boxes.Add(c.bounds);
            }
            var now = new List<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++) {
                for (int j = i + 1; j < colliders.Count; j++) {
                    if ((colliders[i].isTrigger || colliders[j].isTrigger) && boxes[i].Intersects(boxes[j])
                        && colliders[i].gameObject != colliders[j].gameObject) {
                        now.Add((colliders[i], colliders[j]));
                    }
                }
            }
            var before = triggerPairs;
            triggerPairs = now;
            foreach (var (a, b) in before) {
                if (!now.Exists(p => SamePair(p, a, b))) SendTrigger("OnTriggerExit", a, b);
            }
            foreach (var (a, b) in now) {
                SendTrigger(before.Exists(p => SamePair(p, a, b)) ? "OnTriggerStay" : "OnTriggerEnter", a, b);
            }
        }

        static bool SamePair((Collider, Collider) p, Collider a, Collider b) =>
            ReferenceEquals(p.Item1, a) && ReferenceEquals(p.Item2, b) || ReferenceEquals(p.Item1, b) && ReferenceEquals(p.Item2, a);

        static void SendTrigger(string message, Collider a, Collider b) {
            if (a != null) SendToScripts(a.gameObject, message, b);
            if (b != null) SendToScripts(b.gameObject, message, a);
        }

        // Unity's SendMessage to the scripts of an active object; no receiver is fine.
        static void SendToScripts(GameObject go, string message, object arg) {
            if (go != null) go.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
        }

        static partial void ProcessPointer() {
            Vector2 pos = Input.mousePosition;
            bool down = Input.GetMouseButtonDown(0), held = Input.GetMouseButton(0), up = Input.GetMouseButtonUp(0);

            // Unity's OnMouse* messages: physics only.
            if (down) {
                mouseDownTarget = PhysicsTarget(pos);
                SendToScripts(mouseDownTarget, "OnMouseDown", null);
            } else if (held && mouseDownTarget != null) {
                SendToScripts(mouseDownTarget, "OnMouseDrag", null);
            }
            if (up && mouseDownTarget != null) {
                SendToScripts(mouseDownTarget, "OnMouseUp", null);
                mouseDownTarget = null;
            }

            // The standalone input module: press or release, then drag. Handlers only run while the button is involved.
            var e = pointer;
            e.delta = pos - lastMouse;
            lastMouse = pos;
            e.position = pos;
            if (!down && !held && !up || !SceneComponents<EventSystem>().Exists(s => s.enabled)) return;
            GameObject over = RaycastPointer(pos);
            e.pointerEnter = over;
            e.pointerCurrentRaycast = new RaycastResult { gameObject = over };
            if (down) {
                e.eligibleForClick = true;
                e.dragging = false;
                e.pressPosition = pos;
                e.pointerPressRaycast = e.pointerCurrentRaycast;
                GameObject pressed = HandlerFor<IPointerDownHandler>(over);
                if (pressed != null) Execute<IPointerDownHandler>(pressed, h => h.OnPointerDown(e));
                else pressed = HandlerFor<IPointerClickHandler>(over);
                e.pointerPress = pressed;
                e.rawPointerPress = over;
                e.pointerDrag = HandlerFor<IDragHandler>(over);
            }
            if (up) {
                Execute<IPointerUpHandler>(e.pointerPress, h => h.OnPointerUp(e));
                if (e.eligibleForClick && e.pointerPress != null && HandlerFor<IPointerClickHandler>(over) == e.pointerPress) {
                    Execute<IPointerClickHandler>(e.pointerPress, h => h.OnPointerClick(e));
                }
                e.eligibleForClick = false;
                e.pointerPress = null;
                e.rawPointerPress = null;
                if (e.pointerDrag != null && e.dragging) Execute<IEndDragHandler>(e.pointerDrag, h => h.OnEndDrag(e));
                e.pointerDrag = null;
                e.dragging = false;
            } else if (held && e.pointerDrag != null && e.delta.magnitude > 0) {
                if (!e.dragging && (pos - e.pressPosition).magnitude > DragThreshold) {
                    Execute<IBeginDragHandler>(e.pointerDrag, h => h.OnBeginDrag(e));
                    e.dragging = true;
                }
                if (e.dragging) {
                    if (e.pointerPress != e.pointerDrag) {
                        Execute<IPointerUpHandler>(e.pointerPress, h => h.OnPointerUp(e));
                        e.eligibleForClick = false;
                        e.pointerPress = null;
                        e.rawPointerPress = null;
                    }
                    Execute<IDragHandler>(e.pointerDrag, h => h.OnDrag(e));
                }
            }
        }

        // The object under the pointer: UI graphics first, else a physics hit through the cameras.
        static GameObject RaycastPointer(Vector2 pos) => UITarget(pos) ?? PhysicsTarget(pos);

        // The topmost (last in hierarchy order) raycast-target Graphic under a Canvas containing pos.
        static GameObject UITarget(Vector2 pos) {
            GameObject top = null;
            foreach (var g in SceneComponents<Graphic>()) {
                var rt = g.rectTransform;
                if (g.enabled && g.raycastTarget && rt != null && rt.Contains(pos) && rt.UnderCanvas && CanvasGroup.Raycastable(rt)) {
                    top = g.gameObject;
                }
            }
            return top;
        }

        // The nearest hit through the topmost (highest depth) enabled camera that hits anything.
        static GameObject PhysicsTarget(Vector2 pos) {
            foreach (var cam in CamerasByDepth()) {
                var hits = Physics.Hits(cam.ScreenPointToRay(pos), cam.farClipPlane - cam.nearClipPlane, Physics.DefaultRaycastLayers);
                if (hits.Count > 0) return hits[0].collider.gameObject;
            }
            return null;
        }

        static List<Camera> CamerasByDepth() {
            var cams = SceneComponents<Camera>().FindAll(c => c.enabled);
            cams.Sort((a, b) => b.depth.CompareTo(a.depth));
            return cams;
        }

        static bool Receives(Component c) => !(c is Behaviour b) || b.enabled;

        static bool Handles<T>(GameObject go) where T : class {
            if (go == null || !go.activeInHierarchy) return false;
            foreach (var c in go.GetComponents<Component>()) {
                if (c is T && Receives(c)) return true;
            }
            return false;
        }

        // The first object from go up its parent chain with a live handler of T.
        static GameObject HandlerFor<T>(GameObject go) where T : class {
            for (Transform t = go != null ? go.transform : null; t != null; t = t.parent) {
                if (Handles<T>(t.gameObject)) return t.gameObject;
            }
            return null;
        }

        static void Execute<T>(GameObject go, Action<T> call) where T : class {
            if (go == null || !go.activeInHierarchy) return;
            foreach (var c in go.GetComponents<Component>()) {
                if (!(c is T handler) || !Receives(c)) continue;
                try {
                    call(handler);
                } catch (Exception ex) {
                    Debug.LogException(ex);
                }
            }
        }

        // host: the screen point of an object: a UI rectangle's centre, else its first enabled collider's bounds centre, else its position, through the topmost camera that shows it on screen and whose pointer ray there reaches it (else Camera.main).
        public static Vector2 ScreenPointOf(GameObject go) {
            if (go.transform is RectTransform rt && rt.UnderCanvas) return rt.WorldCenter;
            Vector3 world = go.transform.position;
            foreach (var c in go.GetComponents<Collider>()) {
                if (c.enabled) { world = c.bounds.center; break; }
            }
            foreach (var cam in CamerasByDepth()) {
                Vector3 s = cam.WorldToScreenPoint(world);
                Vector2 p = s;
                // Only a point on the screen, in front of the camera, can be pointed at.
                if (s.z <= 0 || p.x < 0 || p.y < 0 || p.x > Screen.width || p.y > Screen.height) continue;
                var hit = PhysicsTarget(p);
                for (var t = hit != null ? hit.transform : null; t != null; t = t.parent) {
                    if (t == go.transform) return p;
                }
            }
            return Camera.main.WorldToScreenPoint(world);
        }

        // host: move to the object, press, release, a frame for each.
        public static void Tap(GameObject go) {
            Press(go);
            Release();
        }

        // host: move to the object and step, then press and step.
        public static void Press(GameObject go) {
            SetMouse(ScreenPointOf(go));
            Step();
            SetMouseButton(0, true);
            Step();
        }

        // host: release the button and step.
        public static void Release() {
            SetMouseButton(0, false);
            Step();
        }

        // host: press on from, move in a straight line to toScreen over frames steps, hold there for hold seconds, release.
        public static void Drag(GameObject from, Vector2 toScreen, int frames = 10, float hold = 0) {
            Vector2 start = ScreenPointOf(from);
            Press(from);
            for (int i = 1; i <= frames; i++) {
                SetMouse(Vector2.Lerp(start, toScreen, (float)i / frames));
                Step();
            }
            Run(hold);
            Release();
        }

        // host: drag from one object to another's screen point.
        public static void DragTo(GameObject from, GameObject to, int frames = 10, float hold = 0) => Drag(from, ScreenPointOf(to), frames, hold);
    }
}

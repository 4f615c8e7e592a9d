// Stand-in for DOTween: the shortcut, settings and control extension methods the scripts call.
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening {
    public static class ShortcutExtensions {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration) =>
            Tweener.Make(target, () => target.position, v => target.position = v, endValue, duration, Lerp.Vector, (a, b) => a + b);

        public static Tweener DOMoveX(this Transform target, float endValue, float duration) =>
            Axis(target, false, 0, endValue, duration);

        public static Tweener DOMoveY(this Transform target, float endValue, float duration) =>
            Axis(target, false, 1, endValue, duration);

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration) =>
            Tweener.Make(target, () => target.localPosition, v => target.localPosition = v, endValue, duration, Lerp.Vector, (a, b) => a + b);

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration) =>
            Axis(target, true, 0, endValue, duration);

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration) =>
            Axis(target, true, 1, endValue, duration);

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration) =>
            target.DORotateQuaternion(Quaternion.Euler(endValue.x, endValue.y, endValue.z), duration);

        public static Tweener DORotateQuaternion(this Transform target, Quaternion endValue, float duration) =>
            Tweener.Make(target, () => target.rotation, v => target.rotation = v, endValue, duration, Lerp.Slerp, (a, b) => a * b);

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration) =>
            Tweener.Make(target, () => target.localScale, v => target.localScale = v, endValue, duration, Lerp.Vector, (a, b) => a + b);

        public static Tweener DOScale(this Transform target, float endValue, float duration) =>
            target.DOScale(new Vector3(endValue, endValue, endValue), duration);

        public static Tweener DOFieldOfView(this Camera target, float endValue, float duration) =>
            Tweener.Make(target, () => target.fieldOfView, v => target.fieldOfView = v, endValue, duration, Lerp.Float, (a, b) => a + b);

        public static Tweener DOFade(this AudioSource target, float endValue, float duration) =>
            Tweener.Make(target, () => target.volume, v => target.volume = v, endValue, duration, Lerp.Float, (a, b) => a + b);

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration) =>
            Tweener.Make(target, () => target.alpha, v => target.alpha = v, endValue, duration, Lerp.Float, (a, b) => a + b);

        // Image.DOColor and Text.DOColor.
        public static Tweener DOColor(this Graphic target, Color endValue, float duration) =>
            Tweener.Make(target, () => target.color, v => target.color = v, endValue, duration, Lerp.Color, null);

        // Kills every tween made from this component; returns how many.
        public static int DOKill(this Component target, bool complete = false) {
            int n = 0;
            foreach (var t in TweenManager.tweens.ToArray()) {
                if (t.alive && t.owner == null && ReferenceEquals(t.target, target)) {
                    t.Kill(complete);
                    n++;
                }
            }
            return n;
        }

        // One axis (0 = x, 1 = y) of the world or local position.
        static Tweener Axis(Transform target, bool local, int axis, float endValue, float duration) =>
            Tweener.Make(target, () => {
                var p = local ? target.localPosition : target.position;
                return axis == 0 ? p.x : p.y;
            }, v => {
                var p = local ? target.localPosition : target.position;
                if (axis == 0) p.x = v; else p.y = v;
                if (local) target.localPosition = p; else target.position = p;
            }, endValue, duration, Lerp.Float, (a, b) => a + b);
    }

    public static class TweenSettingsExtensions {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween {
            if (t != null) {
                t.ease = ease;
                t.curve = null;
            }
            return t;
        }

        public static T SetEase<T>(this T t, AnimationCurve animCurve) where T : Tween {
            if (t != null) t.curve = animCurve;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween {
            // In this stub, a delay set on a tween that has already started holds it still for
            // that long, unlike DOTween, where SetDelay has no effect once the tween has started.
            if (t != null) t.delayLeft = delay;
            return t;
        }

        // loops -1 repeats forever; Yoyo plays every second loop backwards.
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween {
            if (t != null) {
                // This stub reads loops on every step, so a later call changes a running tween,
                // unlike DOTween, where SetLoops has no effect once the tween has started.
                t.loops = loops == 0 ? 1 : loops;
                t.loopType = loopType;
            }
            return t;
        }

        // The end value becomes start + end, the start being read when the tween starts.
        public static T SetRelative<T>(this T t) where T : Tween {
            if (t != null) t.relative = true;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween {
            if (t != null) t.onComplete = action;
            return t;
        }

        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween {
            if (t != null) t.onUpdate = action;
            return t;
        }
    }

    public static class TweenExtensions {
        public static void Kill(this Tween t, bool complete = false) => t?.Kill(complete);

        public static bool IsPlaying(this Tween t) => t != null && t.alive && !t.paused;

        public static T Pause<T>(this T t) where T : Tween {
            if (t != null) t.paused = true;
            return t;
        }

        public static T Play<T>(this T t) where T : Tween {
            if (t != null) t.paused = false;
            return t;
        }

        // Keeps a coroutine waiting until the tween completes or is killed.
        public static YieldInstruction WaitForCompletion(this Tween t) => new Completion(t);

        sealed class Completion : YieldInstruction {
            readonly Tween tween;

            internal Completion(Tween tween) => this.tween = tween;

            protected override bool KeepWaiting => tween != null && tween.alive;
        }
    }
}

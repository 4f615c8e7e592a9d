// Stand-in for DOTween: tweens, sequences and the manager that the engine ticks each frame.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening {
    public delegate void TweenCallback();

    public enum Ease { Linear, OutSine, OutQuad, InOutQuad, OutBack, OutBounce }

    public enum LoopType { Restart, Yoyo }

    public abstract class Tween {
        internal object target;
        internal float delayLeft;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal AnimationCurve curve;
        internal bool relative, paused, started, alive = true, ignoreTimeScale;
        internal TweenCallback onComplete, onUpdate;
        internal Sequence owner;

        internal Tween() { TweenManager.Add(this); }

        internal virtual void Begin() { }

        // Advances the started tween by dt; returns the time left over once it has finished, else -1.
        internal abstract float Run(float dt);

        // Advances by dt; returns the time left over once the tween has ended (completed or killed), else -1.
        internal float Step(float dt) {
            if (!alive) return 0;
            if (paused) return -1;
            if (target is UnityEngine.Object o && o == null) {
                Kill(false);
                return 0;
            }
            try {
                delayLeft -= dt;
                if (delayLeft > 0) return -1;
                dt = -delayLeft;
                delayLeft = 0;
                if (!started) {
                    started = true;
                    Begin();
                }
                float left = Run(dt);
                onUpdate?.Invoke();
                if (left < 0 || !alive) return alive ? -1 : 0;
                alive = false;
                onComplete?.Invoke();
                return left;
            } catch (Exception e) {
                Debug.LogException(e);
                Kill(false);
                return 0;
            }
        }

        internal virtual void Kill(bool complete) {
            if (!alive) return;
            if (complete && loops >= 0) {
                paused = false;
                Step(float.PositiveInfinity);
            }
            alive = false;
        }

        internal float Eased(float p) {
            if (curve != null) return curve.Evaluate(p);
            switch (ease) {
                case Ease.Linear: return p;
                case Ease.OutSine: return MathF.Sin(p * MathF.PI / 2);
                case Ease.InOutQuad: return p < 0.5f ? 2 * p * p : -1 + (4 - 2 * p) * p;
                case Ease.OutBack: p -= 1; return p * p * (2.70158f * p + 1.70158f) + 1;
                case Ease.OutBounce:
                    if (p < 1 / 2.75f) return 7.5625f * p * p;
                    if (p < 2 / 2.75f) { p -= 1.5f / 2.75f; return 7.5625f * p * p + 0.75f; }
                    if (p < 2.5f / 2.75f) { p -= 2.25f / 2.75f; return 7.5625f * p * p + 0.9375f; }
                    p -= 2.625f / 2.75f; return 7.5625f * p * p + 0.984375f;
                default: return p * (2 - p);
            }
        }
    }

    // A tween of one value: begin captures the start value, apply sets the value at an eased position.
    public class Tweener : Tween {
        readonly float duration;
        readonly Action begin;
        readonly Action<float> apply;
        float elapsed;

        internal Tweener(object target, float duration, Action begin, Action<float> apply) {
            this.target = target;
            this.duration = duration;
            this.begin = begin;
            this.apply = apply;
        }

        internal override void Begin() => begin?.Invoke();

        internal override float Run(float dt) {
            elapsed += dt;
            float total = loops * duration;
            bool done = loops >= 0 && elapsed >= total;
            int k = loops - 1;
            float frac = 1;
            if (!done && duration > 0) {
                k = (int)(elapsed / duration);
                frac = elapsed / duration - k;
            }
            bool back = loopType == LoopType.Yoyo && (k & 1) == 1;
            apply(Eased(back ? 1 - frac : frac));
            return done ? elapsed - total : -1;
        }

        // A tween between values of T read by get and written by set; add makes the end relative.
        internal static Tweener Make<T>(object target, DOGetter<T> get, DOSetter<T> set, T end, float duration,
            Func<T, T, float, T> lerp, Func<T, T, T> add) {
            T from = default, to = end;
            Tweener tw = null;
            tw = new Tweener(target, duration, () => {
                from = get();
                to = tw.relative && add != null ? add(from, end) : end;
            }, p => set(lerp(from, to, p)));
            return tw;
        }
    }

    // Runs its appended tweens one after another.
    public sealed class Sequence : Tween {
        readonly List<Tween> items = new List<Tween>();
        int index;

        internal Sequence() => ease = Ease.Linear;

        /// <summary>
        /// Only Append is offered in this stub, while DOTween's Sequence also has Join, Insert and
        /// AppendInterval.
        /// </summary>
        public Sequence Append(Tween t) {
            if (t != null) {
                t.owner = this;
                items.Add(t);
            }
            return this;
        }

        /// <summary>
        /// A Sequence in this stub plays its items once, in order, whatever its own loops and ease
        /// are, unlike DOTween, which loops and eases the whole sequence.
        /// </summary>
        internal override float Run(float dt) {
            for (; index < items.Count; index++) {
                dt = items[index].Step(dt);
                if (dt < 0) return -1;
            }
            return dt;
        }

        internal override void Kill(bool complete) {
            base.Kill(complete);
            foreach (var t in items) t.Kill(false);
        }
    }

    static class TweenManager {
        internal static readonly List<Tween> tweens = new List<Tween>();

        static TweenManager() {
            Engine.TweenUpdate += Update;
            Engine.Resetting += () => {
                foreach (var t in tweens.ToArray()) t.Kill(false);
                tweens.Clear();
            };
        }

        internal static void Add(Tween t) => tweens.Add(t);

        static void Update(float dt) {
            foreach (var t in tweens.ToArray()) {
                if (t.owner == null) t.Step(t.ignoreTimeScale ? Time.unscaledDeltaTime : dt);
            }
            tweens.RemoveAll(t => !t.alive || t.owner != null);
        }
    }
}

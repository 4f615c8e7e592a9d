// Stand-in for UnityEngine: coroutines and yield instructions.
using System.Collections;

namespace UnityEngine {
    public class YieldInstruction {
        protected internal virtual bool KeepWaiting => false;
    }

    public sealed class WaitForSeconds : YieldInstruction {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public abstract class CustomYieldInstruction : IEnumerator {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }

    public class AsyncOperation : YieldInstruction {
        public bool isDone { get; internal set; }
        /// <summary>
        /// Progress here is only 0 until isDone and then 1, unlike Unity, which reports values in
        /// between while the operation runs.
        /// </summary>
        public float progress => isDone ? 1f : 0f;
    }

    public sealed class Coroutine : YieldInstruction {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        internal readonly string method;
        internal Coroutine parent, child;
        internal object wait;
        internal float resumeAt;
        internal int frame;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string method, Coroutine parent) {
            this.owner = owner;
            this.routine = routine;
            this.method = method;
            this.parent = parent;
        }

        internal void Kill() {
            done = true;
            child?.Kill();
        }

        internal bool Ready() {
            switch (wait) {
                case null: return true;
                case WaitForSeconds _: return Time.time + 1e-4f >= resumeAt;
                case Coroutine c: return c.done;
                case AsyncOperation op: return op.isDone;
                case YieldInstruction y: return !y.KeepWaiting;
                default: return true;
            }
        }

        // Runs the routine up to its next yield; a nested IEnumerator starts as a child at once.
        internal void Resume() {
            while (!done) {
                bool more;
                try {
                    more = routine.MoveNext();
                } catch (System.Exception e) {
                    Debug.LogException(e);
                    more = false;
                }
                if (done) return;
                if (!more) {
                    done = true;
                    Engine.CoroutineEnded(this);
                    return;
                }
                object y = routine.Current;
                frame = Time.frameCount;
                child = null;
                if (y is IEnumerator ie) {
                    var c = new Coroutine(owner, ie, null, this);
                    Engine.coroutines.Add(c);
                    child = c;
                    c.Resume();
                    if (c.done) continue;
                    wait = c;
                    return;
                }
                wait = y;
                if (y is WaitForSeconds w) resumeAt = Time.time + w.seconds;
                return;
            }
        }
    }
}

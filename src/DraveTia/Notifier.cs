/*
 * Keeps an ordered list of callbacks per event name. Watch appends to it, Unwatch removes from it,
 * and Send calls each callback with or without an Args holding the name, sender and data. A
 * handler added with once is dropped on its first delivery, and handlers of destroyed Unity
 * objects are pruned during Send.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DraveTia.Event {

    /// <summary>
    /// Named events delivered synchronously, in the order the handlers were added.
    /// </summary>
    public class Notifier {

        public class Args {
            public string name;
            public object sender;
            public object data;
        }

        class Handler {
            public Delegate callback;
            public bool once;
        }

        readonly Dictionary<string, List<Handler>> handlers = new Dictionary<string, List<Handler>>();

        public void Watch(string evt, Action handler, bool once = false) {
            Add(evt, handler, once);
        }

        public void Watch(string evt, Action<Args> handler, bool once = false) {
            Add(evt, handler, once);
        }

        /// <summary>
        /// Delegates are matched by target and method, so a new delegate for the same method works.
        /// </summary>
        public void Unwatch(string evt, Action handler) {
            if (handlers.TryGetValue(evt, out var list)) {
                // Removes every registration that matches, including duplicates from repeated
                // Watch calls.
                list.RemoveAll(h => h.callback.Equals(handler));
            }
        }

        public void Send(string evt, object sender, object data = null) {
            if (!handlers.TryGetValue(evt, out var list)) {
                return;
            }
            var args = new Args { name = evt, sender = sender, data = data };
            // Loops over a copy, so handlers may watch or unwatch during delivery; a handler added
            // now first runs on the next Send.
            foreach (var h in list.ToArray()) {
                // Unity's overloaded == reports a destroyed object as null, so its handler is
                // dropped instead of called.
                if (h.callback.Target is UnityEngine.Object target && target == null) {
                    list.Remove(h);
                    continue;
                }
                // Removed before the call, so a Send fired from inside this handler won't run it
                // again.
                if (h.once) {
                    list.Remove(h);
                }
                try {
                    if (h.callback is Action action) {
                        action();
                    } else {
                        ((Action<Args>)h.callback)(args);
                    }
                } catch (Exception e) {
                    Debug.LogException(e);
                }
            }
        }

        void Add(string evt, Delegate callback, bool once) {
            if (!handlers.TryGetValue(evt, out var list)) {
                handlers[evt] = list = new List<Handler>();
            }
            // Nothing checks for duplicates: a handler watched twice runs twice per Send.
            list.Add(new Handler { callback = callback, once = once });
        }
    }
}

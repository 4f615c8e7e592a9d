// Stand-in for UnityEngine: engine messages found by reflection (any accessibility, most derived first), cached per type.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
    internal sealed class Messages {
        const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<Type, Messages> byType = new Dictionary<Type, Messages>();
        static readonly Dictionary<(Type, string), MethodInfo> named = new Dictionary<(Type, string), MethodInfo>();

        internal MethodInfo awake, onEnable, onDisable, start, update, lateUpdate, onDestroy;
        internal int order;

        internal static Messages For(Type t) {
            if (byType.TryGetValue(t, out var m)) return m;
            m = new Messages {
                awake = Find(t, "Awake", 0), onEnable = Find(t, "OnEnable", 0), onDisable = Find(t, "OnDisable", 0),
                start = Find(t, "Start", 0), update = Find(t, "Update", 0), lateUpdate = Find(t, "LateUpdate", 0),
                onDestroy = Find(t, "OnDestroy", 0),
                order = t.GetCustomAttribute<DefaultExecutionOrder>(true)?.order ?? 0,
            };
            byType[t] = m;
            return m;
        }

        // A method with at most maxParams parameters, searched from t up to (not into) MonoBehaviour.
        static MethodInfo Find(Type t, string name, int maxParams) {
            for (var k = t; k != null && k != typeof(MonoBehaviour); k = k.BaseType) {
                foreach (var mi in k.GetMethods(All)) {
                    if (mi.Name == name && !mi.IsGenericMethodDefinition && mi.GetParameters().Length <= maxParams) return mi;
                }
            }
            return null;
        }

        internal static MethodInfo FindNamed(Type t, string name) {
            if (!named.TryGetValue((t, name), out var mi)) named[(t, name)] = mi = Find(t, name, 1);
            return mi;
        }

        internal static object Call(MonoBehaviour target, MethodInfo mi, object[] args = null) {
            if (mi == null) return null;
            try {
                if (args == null && mi.GetParameters().Length == 1) args = new object[] { null };
                return mi.Invoke(target, args);
            } catch (TargetInvocationException e) {
                Debug.LogException(e.InnerException ?? e);
            } catch (Exception e) {
                Debug.LogException(e);
            }
            return null;
        }
    }
}

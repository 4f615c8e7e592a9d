// Stand-in for UnityEngine: Animator parameters and current state, state info, controllers, state machine behaviours (headless).
using System.Collections.Generic;

namespace UnityEngine
{
    public class RuntimeAnimatorController : Object { }

    public class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    public struct AnimatorStateInfo
    {
        internal int shortHash, fullHash;
        internal float time, len;

        public float length => len;
        public float normalizedTime => time / len;

        public bool IsName(string name)
        {
            int h = Animator.StringToHash(name);
            return h == shortHash || h == fullHash;
        }
    }

    public class Animator : Behaviour
    {
        static readonly Dictionary<int, string> names = new Dictionary<int, string>();

        public RuntimeAnimatorController runtimeAnimatorController;
        Dictionary<int, bool> bools = new Dictionary<int, bool>();
        Dictionary<int, float> floats = new Dictionary<int, float>();
        Dictionary<int, int> ints = new Dictionary<int, int>();
        HashSet<int> triggers = new HashSet<int>();
        Dictionary<int, float> lengths = new Dictionary<int, float>();
        List<int> behaviourStates = new List<int>();
        List<StateMachineBehaviour> behaviours = new List<StateMachineBehaviour>();
        int state;
        float speedValue = 1, stateBase, stateSince;

        public static int StringToHash(string name)
        {
            uint h = 2166136261;
            foreach (char c in name) h = (h ^ c) * 16777619;
            names[(int)h] = name;
            return (int)h;
        }

        public float speed {
            get => speedValue;
            set { stateBase = StateTime; stateSince = Time.time; speedValue = value; }
        }

        float StateTime => stateBase + (Time.time - stateSince) * speedValue;

        public void SetTrigger(string name) => SetTrigger(StringToHash(name));
        /// <summary>
        /// A trigger stays set until ResetTrigger or the next state change, since there are no
        /// transitions here to consume it as Unity's would.
        /// </summary>
        public void SetTrigger(int id) => triggers.Add(id);
        public void ResetTrigger(string name) => ResetTrigger(StringToHash(name));
        public void ResetTrigger(int id) => triggers.Remove(id);
        public void SetBool(string name, bool value) => SetBool(StringToHash(name), value);
        public void SetBool(int id, bool value) => bools[id] = value;
        public bool GetBool(string name)
        {
            int id = StringToHash(name);
            return triggers.Contains(id) || bools.TryGetValue(id, out var b) && b;
        }
        public void SetFloat(string name, float value) => SetFloat(StringToHash(name), value);
        public void SetFloat(int id, float value) => floats[id] = value;
        public float GetFloat(string name) => floats.TryGetValue(StringToHash(name), out var f) ? f : 0;
        public void SetInteger(string name, int value) => SetInteger(StringToHash(name), value);
        public void SetInteger(int id, int value) => ints[id] = value;
        public int GetInteger(string name) => ints.TryGetValue(StringToHash(name), out var i) ? i : 0;

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) => Play(StringToHash(stateName), layer, normalizedTime);
        /// <summary>
        /// The switch happens at once and fires the exit and enter behaviours inside this call, and
        /// replaying the current state restarts it; Unity applies Play at the next animator update
        /// and leaves an already playing state running when no time is given. The layer argument is
        /// ignored.
        /// </summary>
        public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity) => SetState(stateNameHash, normalizedTime > 0 ? normalizedTime * Length(stateNameHash) : 0);
        public void PlayInFixedTime(string stateName, int layer = -1, float fixedTime = float.NegativeInfinity) => PlayInFixedTime(StringToHash(stateName), layer, fixedTime);
        public void PlayInFixedTime(int stateNameHash, int layer = -1, float fixedTime = float.NegativeInfinity) => SetState(stateNameHash, fixedTime > 0 ? fixedTime : 0);
        /// <summary>
        /// The transition duration is ignored: the state changes at once with no blend, unlike
        /// Unity's crossfade.
        /// </summary>
        public void CrossFade(string stateName, float transitionDuration, int layer = -1, float normalizedTimeOffset = float.NegativeInfinity) => Play(stateName, layer, normalizedTimeOffset);
        public void CrossFade(int stateNameHash, float transitionDuration, int layer = -1, float normalizedTimeOffset = float.NegativeInfinity) => Play(stateNameHash, layer, normalizedTimeOffset);
        public void CrossFadeInFixedTime(string stateName, float transitionDuration, int layer = -1, float fixedTimeOffset = 0) => PlayInFixedTime(stateName, layer, fixedTimeOffset);
        public void CrossFadeInFixedTime(int stateNameHash, float transitionDuration, int layer = -1, float fixedTimeOffset = 0) => PlayInFixedTime(stateNameHash, layer, fixedTimeOffset);

        /// <summary>
        /// layerIndex is ignored; every call describes the one state this animator holds.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            string name = HostState;
            return new AnimatorStateInfo {
                shortHash = state, fullHash = name == null ? 0 : StringToHash("Base Layer." + name),
                time = StateTime, len = Length(state)
            };
        }

        float Length(int hash) => lengths.TryGetValue(hash, out var l) ? l : 1;

        // Exit behaviours of the old state, switch, clear triggers, enter behaviours of the new state.
        void SetState(int hash, float time)
        {
            if (state != 0) Notify(false);
            state = hash;
            stateBase = time;
            stateSince = Time.time;
            triggers.Clear();
            Notify(true);
        }

        void Notify(bool enter)
        {
            var info = GetCurrentAnimatorStateInfo(0);
            for (int i = 0; i < behaviours.Count; i++) {
                if (behaviourStates[i] != state) continue;
                if (enter) behaviours[i].OnStateEnter(this, info, 0);
                else behaviours[i].OnStateExit(this, info, 0);
            }
        }

        // host: the animator reaches a state (as its transitions would); the state lasts `length` seconds.
        public void HostSetState(string state, float length = 1)
        {
            int hash = StringToHash(state);
            lengths[hash] = length;
            SetState(hash, 0);
        }

        // host: a StateMachineBehaviour on the named state.
        public void HostAddStateBehaviour(string state, StateMachineBehaviour b)
        {
            behaviourStates.Add(StringToHash(state));
            behaviours.Add(b);
        }

        // host: an animation event, i.e. the message to this GameObject without requiring a receiver.
        public void HostAnimationEvent(string function, object arg = null) => gameObject.SendMessage(function, arg, SendMessageOptions.DontRequireReceiver);

        // host: the current state's name (null before any state).
        public string HostState => state != 0 && names.TryGetValue(state, out var n) ? n : null;
    }
}

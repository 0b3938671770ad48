// Stand-in for the engine's animation (plain: parameters and one host-set state per layer, no clips). Not engine code.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        internal int full, shortHash, tag;
        internal float time, len;
        public int shortNameHash { get { return shortHash; } }
        public float length { get { return len; } }
        public float normalizedTime { get { return len > 0 ? time / len : 0f; } }
        public bool IsTag(string tag) { return Animator.StringToHash(tag) == this.tag; }
    }

    public class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    public class Animator : Behaviour
    {
        [Serializable] class Param { public int hash; public float f; public int i; public bool b, trigger; }
        [Serializable] class State { public int layer, full, shortHash, tag; public float length = 1f; public List<StateMachineBehaviour> behaviours = new List<StateMachineBehaviour>(); }

        public float speed = 1f;
        public bool applyRootMotion;
        List<Param> parameters = new List<Param>();
        List<State> states = new List<State>();
        List<AnimatorStateInfo> current = new List<AnimatorStateInfo>(); // by layer; shortHash 0 = none
        Vector3 delta;

        // Any stable hash of the name (FNV-1a over UTF-8).
        public static int StringToHash(string name)
        {
            uint h = 2166136261;
            foreach (byte c in System.Text.Encoding.UTF8.GetBytes(name ?? "")) { h ^= c; h *= 16777619; }
            return (int)h;
        }

        /// <summary>
        /// A name or hash that was never set makes a new parameter holding zero or false, so every
        /// Set and Get succeeds silently; Unity instead warns that the parameter does not exist.
        /// </summary>
        Param P(int hash)
        {
            foreach (Param p in parameters) if (p.hash == hash) return p;
            Param n = new Param { hash = hash };
            parameters.Add(n);
            return n;
        }

        public void SetFloat(string name, float value) { P(StringToHash(name)).f = value; }
        public void SetFloat(int id, float value) { P(id).f = value; }
        public void SetFloat(string name, float value, float dampTime, float deltaTime) { SetFloat(StringToHash(name), value, dampTime, deltaTime); }
        public void SetFloat(int id, float value, float dampTime, float deltaTime)
        {
            Param p = P(id);
            p.f = dampTime <= 0 ? value : p.f + (value - p.f) * Mathf.Clamp01(deltaTime / dampTime);
        }
        public float GetFloat(string name) { return P(StringToHash(name)).f; }
        public float GetFloat(int id) { return P(id).f; }
        public void SetInteger(string name, int value) { P(StringToHash(name)).i = value; }
        public void SetInteger(int id, int value) { P(id).i = value; }
        public int GetInteger(string name) { return P(StringToHash(name)).i; }
        public int GetInteger(int id) { return P(id).i; }
        public void SetBool(string name, bool value) { P(StringToHash(name)).b = value; }
        public void SetBool(int id, bool value) { P(id).b = value; }
        public bool GetBool(string name) { return P(StringToHash(name)).b; }
        public bool GetBool(int id) { return P(id).b; }
        public void SetTrigger(string name) { P(StringToHash(name)).trigger = true; }
        public void SetTrigger(int id) { P(id).trigger = true; }
        public void ResetTrigger(string name) { P(StringToHash(name)).trigger = false; }
        public void ResetTrigger(int id) { P(id).trigger = false; }

        // Host: whether a trigger is set (it stays set until ResetTrigger or ConsumeTrigger).
        public bool GetTrigger(string name) { return P(StringToHash(name)).trigger; }
        // Host: reads a trigger and clears it.
        public bool ConsumeTrigger(string name) { Param p = P(StringToHash(name)); bool t = p.trigger; p.trigger = false; return t; }

        State Find(int layer, int hash)
        {
            foreach (State s in states) if (s.layer == layer && (s.shortHash == hash || s.full == hash)) return s;
            return null;
        }

        State Define(string stateName, int layer)
        {
            if (layer < 0) layer = 0;
            int dot = stateName.LastIndexOf('.');
            State s = Find(layer, StringToHash(stateName));
            if (s != null) return s;
            s = new State
            {
                layer = layer,
                shortHash = StringToHash(dot < 0 ? stateName : stateName.Substring(dot + 1)),
                full = StringToHash(dot < 0 ? (layer == 0 ? "Base Layer" : "Layer " + layer) + "." + stateName : stateName),
                tag = StringToHash("")
            };
            states.Add(s);
            return s;
        }

        // Host: sets a state's tag and length in seconds (default: no tag, 1 s).
        public void DefineState(string stateName, int layer, string tag, float length)
        {
            State s = Define(stateName, layer);
            s.tag = StringToHash(tag);
            s.length = length;
        }

        // Host: attaches a state behaviour to a state, as the controller asset would.
        public void AddBehaviour(string stateName, int layer, StateMachineBehaviour behaviour)
        {
            Define(stateName, layer).behaviours.Add(behaviour);
        }

        public T[] GetBehaviours<T>() where T : StateMachineBehaviour
        {
            var list = new List<T>();
            foreach (State s in states)
                foreach (StateMachineBehaviour b in s.behaviours)
                    if (b is T && !list.Contains((T)b)) list.Add((T)b);
            return list.ToArray();
        }

        /// <summary>
        /// A state name never defined is created on the spot and entered, and a layer of -1 means
        /// layer 0; Unity warns that the state could not be found and leaves the current state, and
        /// with -1 it plays the first layer that has the state.
        /// </summary>
        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            Enter(Define(stateName, layer), normalizedTime);
        }

        public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            if (layer < 0) layer = 0;
            State s = Find(layer, stateNameHash);
            if (s == null) states.Add(s = new State { layer = layer, shortHash = stateNameHash, full = stateNameHash, tag = StringToHash("") });
            Enter(s, normalizedTime);
        }

        void Enter(State s, float normalizedTime)
        {
            int layer = s.layer;
            while (current.Count <= layer) current.Add(default(AnimatorStateInfo));
            AnimatorStateInfo old = current[layer];
            float t = float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime * s.length;
            if (old.shortHash == s.shortHash && old.full == s.full)
            {
                if (!float.IsNegativeInfinity(normalizedTime)) { old.time = t; current[layer] = old; }
                return;
            }
            State was = Find(layer, old.full);
            if (old.shortHash != 0 && was != null)
                foreach (StateMachineBehaviour b in was.behaviours.ToArray()) b.OnStateExit(this, old, layer);
            AnimatorStateInfo info = new AnimatorStateInfo { full = s.full, shortHash = s.shortHash, tag = s.tag, len = s.length, time = t };
            current[layer] = info;
            foreach (StateMachineBehaviour b in s.behaviours.ToArray()) b.OnStateEnter(this, info, layer);
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return layerIndex >= 0 && layerIndex < current.Count ? current[layerIndex] : default(AnimatorStateInfo);
        }

        /// <summary>
        /// Always false, because this stub switches states at once; Unity reports true while a
        /// transition blends between two states.
        /// </summary>
        public bool IsInTransition(int layerIndex) { return false; }

        public Vector3 deltaPosition { get { return delta; } }
        public Quaternion rootRotation { get { return transform.rotation; } }

        internal override void OnEngineUpdate(float dt)
        {
            if (!enabled) return;
            dt *= speed;
            for (int layer = 0; layer < current.Count; layer++)
            {
                AnimatorStateInfo info = current[layer];
                if (info.shortHash == 0) continue;
                info.time += dt;
                current[layer] = info;
                State s = Find(layer, info.full);
                if (s != null) foreach (StateMachineBehaviour b in s.behaviours.ToArray()) b.OnStateUpdate(this, info, layer);
            }
            // Root motion: forward at the "Speed" parameter; a script's OnAnimatorMove takes it over.
            delta = transform.forward * GetFloat("Speed") * dt;
            bool receiver = false;
            foreach (MonoBehaviour mb in GetComponents<MonoBehaviour>()) if (mb.started) receiver |= EngineLoop.Message(mb, "OnAnimatorMove", null); // not before a script's Start
            if (!receiver && applyRootMotion) transform.position += delta;
        }
    }

    // Legacy animation component: plays for its length (host-settable, 1 s by default).
    public class Animation : Behaviour
    {
        public float length = 1f;
        float left;
        public bool isPlaying { get { return left > 0; } }
        public bool Play() { left = length; return true; }
        /// <summary>
        /// The name is ignored and the call always returns true; Unity plays the named clip and
        /// returns false when the component has no clip by that name.
        /// </summary>
        public bool Play(string animation) { return Play(); }
        internal override void OnEngineUpdate(float dt) { if (left > 0) left -= dt; }
    }
}

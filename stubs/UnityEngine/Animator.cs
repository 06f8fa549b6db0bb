// Stand-in for Unity's Animator: float, bool and trigger parameters, layer weights, and a small
// controller (states per layer, transitions on a trigger, a bool or time in the state) that the host
// gives it, as the editor's controller asset would. Nothing is animated.
using System.Collections.Generic;
using System.Linq;
using StandIn;

namespace UnityEngine
{
    public class RuntimeAnimatorController : Object
    {
        public class Transition
        {
            public int layer;
            public string from, to, trigger, boolName;
            public bool boolValue = true;
            public float exitTime = -1f;
        }

        /// <summary>The state each layer starts in, by layer index.</summary>
        public readonly Dictionary<int, string> defaultStates = new Dictionary<int, string>();
        public readonly List<Transition> transitions = new List<Transition>();
    }

    public struct AnimatorStateInfo
    {
        internal string state;
        public bool IsName(string name) => state == name;
    }

    public class Animator : Behaviour
    {
        [SerializeField] RuntimeAnimatorController m_Controller;
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        readonly HashSet<string> triggers = new HashSet<string>();
        readonly Dictionary<int, float> weights = new Dictionary<int, float>();
        readonly Dictionary<int, (string state, float since)> states = new Dictionary<int, (string, float)>();

        public RuntimeAnimatorController runtimeAnimatorController { get => m_Controller; set => m_Controller = value; }

        /// <summary>Moves the parameter toward the value, the more so the shorter the damping time.</summary>
        public void SetFloat(string name, float value, float dampTime, float deltaTime)
        {
            float current = GetFloat(name);
            float k = dampTime <= 0 ? 1f : Mathf.Clamp(deltaTime / dampTime, 0f, 1f);
            floats[name] = current + (value - current) * k;
        }

        public float GetFloat(string name) => floats.TryGetValue(name, out float v) ? v : 0f;
        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.TryGetValue(name, out bool v) && v;
        public void SetTrigger(string name) => triggers.Add(name);
        /// <summary>Whether the trigger is set and not yet used by a transition.</summary>
        public bool IsTriggerSet(string name) => triggers.Contains(name);
        public void SetLayerWeight(int layerIndex, float weight) => weights[layerIndex] = weight;
        public float GetLayerWeight(int layerIndex) => weights.TryGetValue(layerIndex, out float w) ? w : layerIndex == 0 ? 1f : 0f;

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) =>
            new AnimatorStateInfo { state = State(layerIndex).state };

        (string state, float since) State(int layer)
        {
            if (states.TryGetValue(layer, out var s)) return s;
            string start = m_Controller != null && m_Controller.defaultStates.TryGetValue(layer, out var d) ? d : "";
            return states[layer] = (start, Time.time);
        }

        // Once a frame, after Update: each layer takes the first transition whose condition holds.
        void Evaluate()
        {
            if (m_Controller == null) return;
            foreach (int layer in m_Controller.defaultStates.Keys.ToArray())
            {
                var (state, since) = State(layer);
                var t = m_Controller.transitions.FirstOrDefault(x => x.layer == layer && (x.from == null || x.from == state)
                    && (x.trigger == null || triggers.Contains(x.trigger))
                    && (x.boolName == null || GetBool(x.boolName) == x.boolValue)
                    && (x.exitTime < 0 || Time.time - since >= x.exitTime));
                if (t == null) continue;
                if (t.trigger != null) triggers.Remove(t.trigger);
                states[layer] = (t.to, Time.time);
            }
        }

        internal static void UpdateAll()
        {
            foreach (var a in Engine.Objects.Where(o => o.activeInHierarchy).SelectMany(o => o.GetComponents<Animator>()).ToArray())
                if (a.enabled) a.Evaluate();
        }
    }
}

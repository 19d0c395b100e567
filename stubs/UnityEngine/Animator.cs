// Stand-in for the Unity engine's Animator: keeps parameters, the triggers set and a state the host sets; animates nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    public class RuntimeAnimatorController : Object { }
    public enum AvatarIKGoal { LeftFoot, RightFoot, LeftHand, RightHand }
    public enum AvatarTarget { Root, Body, LeftFoot, RightFoot, LeftHand, RightHand }

    public struct MatchTargetWeightMask
    {
        public Vector3 positionXYZWeight;
        public float rotationWeight;
        public MatchTargetWeightMask(Vector3 positionXYZWeight, float rotationWeight)
        {
            this.positionXYZWeight = positionXYZWeight;
            this.rotationWeight = rotationWeight;
        }
    }

    public struct AnimatorStateInfo
    {
        internal string name;
        internal float time;
        public float normalizedTime { get { return time; } }
        public bool IsName(string n) { return n == name || n == "Base Layer." + name; }
    }

    public class Animator : Behaviour
    {
        RuntimeAnimatorController controller;
        Dictionary<string, float> floats = new Dictionary<string, float>();
        Dictionary<string, int> ints = new Dictionary<string, int>();
        Dictionary<string, bool> bools = new Dictionary<string, bool>();
        AnimatorStateInfo state;
        // Stand-in: every trigger set, in order (a record, not cleared by Rebind).
        public List<string> triggers = new List<string>();
        public string lastTrigger { get { return triggers.Count > 0 ? triggers[triggers.Count - 1] : null; } }

        public RuntimeAnimatorController runtimeAnimatorController
        {
            get { return controller; }
            set { if (value != controller) { controller = value; Rebind(); } }
        }

        // Stand-in: the state GetCurrentAnimatorStateInfo reports (layer 0; nothing plays it).
        public void SetState(string name, float normalizedTime)
        {
            state.name = name;
            state.time = normalizedTime;
        }

        /// <summary>
        /// The layer is ignored: every layer reports the one state SetState gave, where the engine
        /// tracks a state per layer.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) { return state; }

        public void SetFloat(string n, float v) { floats[n] = v; }
        public void SetInteger(string n, int v) { ints[n] = v; }
        public void SetBool(string n, bool v) { bools[n] = v; }
        public void SetTrigger(string n) { triggers.Add(n); }
        /// <summary>
        /// Any name is accepted, and an unset one reads as zero or false without the warning the
        /// engine logs for a parameter its controller lacks.
        /// </summary>
        public float GetFloat(string n) { float v; floats.TryGetValue(n, out v); return v; }
        public int GetInteger(string n) { int v; ints.TryGetValue(n, out v); return v; }
        public bool GetBool(string n) { bool v; bools.TryGetValue(n, out v); return v; }

        // Rebinding starts again from the default state with default parameters, as the engine does.
        public void Rebind()
        {
            floats.Clear();
            ints.Clear();
            bools.Clear();
            state = new AnimatorStateInfo();
        }

        /// <summary>
        /// These bodies are empty: no target matching or IK is applied.
        /// </summary>
        public void MatchTarget(Vector3 matchPosition, Quaternion matchRotation, AvatarTarget targetBodyPart, MatchTargetWeightMask weightMask, float startNormalizedTime, float targetNormalizedTime) { }
        public void SetIKPosition(AvatarIKGoal g, Vector3 p) { }
        public void SetIKPositionWeight(AvatarIKGoal g, float w) { }
        public void SetIKRotation(AvatarIKGoal g, Quaternion r) { }
        public void SetLookAtPosition(Vector3 p) { }
        public void SetLookAtWeight(float w) { }
    }
}

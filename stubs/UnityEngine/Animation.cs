// Stand-in for the Unity engine: Animator with no playback. It records the state that the game
// crosses to, its triggers and parameters; no animation event fires by itself.
using System.Collections.Generic;

namespace UnityEngine
{
    public class RuntimeAnimatorController : Object
    {
    }

    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;
        public float speed = 1f;
        public string stateName = string.Empty;
        public readonly List<string> triggers = new List<string>();
        public readonly Dictionary<string, float> floats = new Dictionary<string, float>();

        public void CrossFade(string name, float transitionDuration) { stateName = name; }
        public void CrossFade(string name, float transitionDuration, int layer) { stateName = name; }
        public void CrossFade(string name, float transitionDuration, int layer, float normalizedTime) { stateName = name; }
        public void Play(string name) { stateName = name; }
        public void SetTrigger(string name) { triggers.Add(name); }
        public void SetFloat(string name, float value) { floats[name] = value; }
        public void Rebind() { stateName = string.Empty; }

        /// <summary>
        /// The state's normalizedTime is always 0 here, because nothing plays; in Unity it grows as
        /// the state runs.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(stateName); }
        public AnimatorTransitionInfo GetAnimatorTransitionInfo(int layerIndex) { return new AnimatorTransitionInfo(); }
    }

    public struct AnimatorStateInfo
    {
        string mName;

        internal AnimatorStateInfo(string name) { mName = name; normalizedTime = 0f; }

        public float normalizedTime;

        public bool IsName(string name) { return mName == name; }
    }

    public struct AnimatorTransitionInfo
    {
        /// <summary>
        /// Always false; Unity's gives true while the named transition is running.
        /// </summary>
        public bool IsName(string name) { return false; }
    }

    public sealed class AnimationEvent
    {
        public float floatParameter;
        public int intParameter;
        public string stringParameter = string.Empty;
    }
}

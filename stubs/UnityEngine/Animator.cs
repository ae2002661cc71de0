// Stand-in for the Unity engine's Animator (no Unity here, nothing animates): it records the state last played and its bool parameters.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        string state;

        public void Play(string stateName)
        {
            state = stateName;
        }

        public void SetBool(string name, bool value)
        {
            bools[name] = value;
        }
    }
}

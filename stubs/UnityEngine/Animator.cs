// Stand-in for the Unity engine, not Unity: the Animator as the project's code calls it.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Component
    {
        /// <summary>
        /// Host side, not Unity API: the parameters of the animator's controller.
        /// </summary>
        public readonly List<AnimatorControllerParameter> hostParameters = new List<AnimatorControllerParameter>();

        /// <summary>
        /// Host side, not Unity API: the StateMachineBehaviours of each state of the controller, by state hash.
        /// </summary>
        public readonly Dictionary<int, List<StateMachineBehaviour>> hostStates = new Dictionary<int, List<StateMachineBehaviour>>();

        public AnimatorControllerParameter[] parameters
        {
            get { return hostParameters.ToArray(); }
        }

        /// <summary>
        /// A 32-bit FNV-1a hash of the name.
        /// </summary>
        public static int StringToHash(string name)
        {
            uint hash = 2166136261;
            foreach (char c in name)
                hash = (hash ^ c) * 16777619;
            return (int)hash;
        }

        /// <summary>
        /// Enters the state at normalizedTime, calling OnStateEnter of its StateMachineBehaviours.
        /// </summary>
        public void Play(int stateNameHash, int layer, float normalizedTime)
        {
            List<StateMachineBehaviour> behaviours;
            if (!hostStates.TryGetValue(stateNameHash, out behaviours))
                return;
            var info = new AnimatorStateInfo { fullPathHash = stateNameHash, normalizedTime = normalizedTime };
            // This stub calls OnStateEnter at once, and only for registered states. Unity applies
            // Play at the animator's next update.
            foreach (var behaviour in behaviours.ToArray())
                behaviour.OnStateEnter(this, info, layer);
        }
    }

    public struct AnimatorStateInfo
    {
        public int fullPathHash { get; internal set; }
        public float normalizedTime { get; internal set; }
    }

    public class AnimatorControllerParameter
    {
        public string name;

        public int nameHash
        {
            get { return Animator.StringToHash(name); }
        }
    }

    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }
    }
}

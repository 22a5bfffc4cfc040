/*
 * Gives a ScriptableObject type one shared instance, loaded from Resources by the type's name or
 * created at runtime when no such asset exists, plus a host GameObject that survives scene loads.
 * The host's SingletonBehaviour forwards Awake, Start, Update, FixedUpdate, OnEnable and OnDisable
 * to the asset through IBehaviour, so the asset can run per-frame logic. PrefabLoader builds its
 * instance before the first scene loads and, when its host wakes, instantiates each listed prefab
 * as a child of the host.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TORRIREX.Utils
{
    [CreateAssetMenu(fileName = "Prefab Loader", menuName = "Singletons/Prefab Loader", order = 0)]
    public class PrefabLoader : SingletonScriptableObject<PrefabLoader>
    {
        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
        public static void BeforeSceneLoad()
        {
            BuildInstance();
        }

        public List<GameObject> prefabs;
        public List<GameObject> prefabsDebug;

        public override void BehaviourInstanceAwake()
        {
            base.BehaviourInstanceAwake();

            if (prefabs != null)
            {
                for (int i = 0; i < prefabs.Count; i++)
                    Instantiate(prefabs[i], BehaviourInstance.transform);
            }
        }


    }

    /// <summary>
    /// Static fields are separate for each closed type T, so every subclass gets its own instance
    /// and host.
    /// </summary>
    public class SingletonScriptableObject<T> : BehaviourScriptableObject where T : BehaviourScriptableObject
    {
        private static T _instance = null;
        private static bool _instantiated = false;
        private static MonoBehaviour _behaviourInstance;

        public static T Instance
        {
            get
            {
                if (_instantiated)
                    return _instance;

                string typeName = typeof(T).Name;

                T tempInstance = Resources.Load<T>(typeName);

                if (tempInstance == null)
                {
                    _instance = ScriptableObject.CreateInstance<T>();
                    Debug.LogWarning("Could not find a Scriptable Object with the name: " + typeName +
                                     " on the Resources folder. It was created at runtime, therefore it will not be visible on the assets folder and it will not persist.");
                }
                else
                {
                    _instance = tempInstance;
                }
                // Set before the host is activated, so code reached from the forwarded Awake that
                // reads Instance gets the stored value instead of building a second host.
                _instantiated = true;

                GameObject behaviourInstance = new GameObject(typeName);


                //This is required to guarantee that it will work.
                behaviourInstance.SetActive(false);

                var singletonMb = behaviourInstance.AddComponent<SingletonBehaviour>();

                // Parent and _behaviourInstance are assigned while the object is inactive;
                // activating it afterwards runs Awake, which needs Parent set and, in
                // PrefabLoader, reads BehaviourInstance.transform.
                singletonMb.Parent = _instance;
                _behaviourInstance = singletonMb;
                DontDestroyOnLoad(_behaviourInstance.gameObject);

                singletonMb.gameObject.SetActive(true);

                return _instance;
            }
        }

        protected static MonoBehaviour BehaviourInstance
        {
            get
            {
                return _behaviourInstance;
            }
        }

        /// <summary>
        /// Reading Instance is enough to load the asset and build the host; the value itself is
        /// discarded.
        /// </summary>
        public static void BuildInstance()
        {
            var _ = Instance;
        }

        /// <summary>
        /// Clearing the static state lets the next Instance read load or create the asset again.
        /// </summary>
        void OnDestroy()
        {
            _instantiated = false;
            _instance = null;
        }

    }
    public class SingletonBehaviour : MonoBehaviour
    {
        public IBehaviour Parent;

        public void Awake()
        {
            Parent.BehaviourInstanceAwake();
        }

        public void Start()
        {
            Parent.BehaviourInstanceStart();

        }

        public void Update()
        {
            Parent.BehaviourInstanceUpdate();
        }

        public void FixedUpdate()
        {
            Parent.BehaviourInstanceFixedUpdate();
        }

        public void OnEnable()
        {
            Parent.BehaviourInstanceOnEnable();
        }

        public void OnDisable()
        {
            Parent.BehaviourInstanceOnDisable();
        }
    }

    public class BehaviourScriptableObject : ScriptableObject, IBehaviour
    {
        public void Awake()
        {
            ScriptableObjectAwake();
        }

        public virtual void ScriptableObjectAwake() { }
        public virtual void BehaviourInstanceAwake() { }
        public virtual void BehaviourInstanceOnEnable() { }
        public virtual void BehaviourInstanceOnDisable() { }
        public virtual void BehaviourInstanceStart() { }
        public virtual void BehaviourInstanceUpdate() { }
        public virtual void BehaviourInstanceFixedUpdate() { }
    }

    /// <summary>
    /// Starts the entered state from a random normalized time between 0 and 1. The flag alternates,
    /// so one entry calls Play and the next only resets the flag and leaves playback as it is.
    /// </summary>
    public class RandomStartSMB : StateMachineBehaviour
    {

        bool randomized = false;
        override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            if (randomized)
            {
                randomized = false;
                return;
            }

            randomized = true;
            animator.Play(stateInfo.fullPathHash, layerIndex, UnityEngine.Random.value);
        }
    }
    public interface IBehaviour
    {
        void BehaviourInstanceAwake();
        void BehaviourInstanceStart();
        void BehaviourInstanceUpdate();
        void BehaviourInstanceFixedUpdate();
        void BehaviourInstanceOnEnable();
        void BehaviourInstanceOnDisable();
    }
}

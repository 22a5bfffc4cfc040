/*
 * Two persistent MonoBehaviours broadcast static events: PosEvent raises PosStart and PosUpdate,
 * PreEvent raises PreStart and PreUpdate. DefaultExecutionOrder runs PosEvent's Start and Update
 * after scripts with a lower order and PreEvent's before scripts with a higher one, so subscribers
 * can act at the end or start of each frame's Update pass. Each class builds its own host
 * GameObject before the first scene loads.
 */
using System;
using UnityEngine;

namespace TORRIREX.Utils
{
    [DefaultExecutionOrder(10000)]
    public class PosEvent : MonoBehaviour
    {
        static PosEvent _instance = null;
        public static event Action PosStart;
        public static event Action PosUpdate;

        private void Start()
        {
            PosStart?.Invoke();
        }

        void Update()
        {
            PosUpdate?.Invoke();
        }

        /// <summary>
        /// Builds at most one host; the static _instance field makes later calls return without
        /// adding a duplicate.
        /// </summary>
        public static void BuildInstance()
        {
            if (_instance != null)
                return; //Avoid doing anything if the object already exists

            GameObject behaviourInstance = new GameObject("PosEventManager");

            //This is required to guarantee that it will work.
            behaviourInstance.SetActive(false);
            // Added while the object is inactive, so Awake and OnEnable wait until
            // SetActive(true), after the object has been marked to survive scene loads.
            _instance = behaviourInstance.AddComponent<PosEvent>();
            DontDestroyOnLoad(behaviourInstance);
            behaviourInstance.SetActive(true);
        }

        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
        public static void BeforeSceneLoad()
        {
            BuildInstance();
        }
    }


    [DefaultExecutionOrder(-10000)]
    public class PreEvent : MonoBehaviour
    {
        static PreEvent _instance = null;
        public static event Action PreStart;
        public static event Action PreUpdate;

        private void Start()
        {
            PreStart?.Invoke();
        }

        void Update()
        {
            PreUpdate?.Invoke();
        }

        public static void BuildInstance()
        {
            if (_instance != null)
                return; //Avoid doing anything if the object already exists

            GameObject behaviourInstance = new GameObject("PreEventManager");

            //This is required to guarantee that it will work.
            behaviourInstance.SetActive(false);
            _instance = behaviourInstance.AddComponent<PreEvent>();
            DontDestroyOnLoad(behaviourInstance);
            behaviourInstance.SetActive(true);
        }

        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
        public static void BeforeSceneLoad()
        {
            BuildInstance();
        }
    }

}

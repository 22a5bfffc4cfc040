// Stand-in for the Unity engine, not Unity: the host's side, which is no Unity API.
// It does what the engine does around the scripts: starts the player, loads scenes, runs frames,
// sends messages, keeps the assets for Resources.Load and sets serialized fields as the serializer would.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

namespace UnityStandIn
{
    public static class Player
    {
        static int lastSceneHandle;
        internal static Scene activeScene;
        internal static readonly Scene keptScene = new Scene(-1, "DontDestroyOnLoad");
        internal static readonly List<GameObject> gameObjects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>
        /// The player's clock, in seconds.
        /// </summary>
        public static float time { get; private set; }

        /// <summary>
        /// Opens the first scene and calls every static [RuntimeInitializeOnLoadMethod(BeforeSceneLoad)] method of the assemblies.
        /// </summary>
        public static void Start(string firstScenePath, params Assembly[] assemblies)
        {
            activeScene = new Scene(++lastSceneHandle, firstScenePath);
            var methods = assemblies.SelectMany(a => a.GetTypes()).SelectMany(t => t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly));
            foreach (var method in methods)
            {
                var load = method.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>();
                if (load != null && load.loadType == RuntimeInitializeLoadType.BeforeSceneLoad)
                    method.Invoke(null, BindingFlags.DoNotWrapExceptions, null, null, null);
            }
        }

        /// <summary>
        /// Destroys the objects of the scenes that are open, but those kept by DontDestroyOnLoad, and opens the scene at path.
        /// </summary>
        public static void LoadScene(string path)
        {
            foreach (var go in gameObjects.Where(g => g.transform.parent == null && g.scene != keptScene).ToArray())
                Object.DestroyImmediate(go);
            activeScene = new Scene(++lastSceneHandle, path);
        }

        /// <summary>
        /// Runs one frame: advances the clock, resumes the coroutines that are due, then Start, FixedUpdate and Update
        /// in the order of [DefaultExecutionOrder].
        /// </summary>
        public static void Frame(float deltaTime)
        {
            time += deltaTime;
            foreach (var coroutine in coroutines.ToArray())
            {
                if (!coroutine.owner || !coroutine.owner.gameObject.activeInHierarchy || (time >= coroutine.resumeAt && !Step(coroutine)))
                    coroutines.Remove(coroutine);
            }

            var order = behaviours.OrderBy(b => b.GetType().GetCustomAttribute<DefaultExecutionOrder>()?.order ?? 0).ToArray();
            foreach (var behaviour in order)
            {
                if (behaviour.enabledNow && !behaviour.started)
                {
                    behaviour.started = true;
                    SendMessage(behaviour, "Start");
                }
            }
            foreach (var message in new[] { "FixedUpdate", "Update" })
            {
                foreach (var behaviour in order)
                {
                    if (behaviour.enabledNow && behaviour.started)
                        SendMessage(behaviour, message);
                }
            }
        }

        /// <summary>
        /// Makes asset the one that Resources.Load finds at path.
        /// </summary>
        public static void AddResource(string path, Object asset)
        {
            resources[path] = asset;
        }

        /// <summary>
        /// Calls the method of target named message, public or private, as the engine or the editor does (OnValidate).
        /// </summary>
        public static void SendMessage(Object target, string message)
        {
            var type = target.GetType();
            MethodInfo method;
            if (!messages.TryGetValue((type, message), out method))
            {
                for (var t = type; method == null && t != null; t = t.BaseType)
                    method = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                messages[(type, message)] = method;
            }
            method?.Invoke(target, BindingFlags.DoNotWrapExceptions, null, null, null);
        }

        /// <summary>
        /// Sends Awake (once) and OnEnable to the components of go and its children that have become active in the hierarchy,
        /// and OnDisable to those that no longer are.
        /// </summary>
        internal static void Refresh(GameObject go)
        {
            foreach (var component in go.components.ToArray())
            {
                bool active = go.activeInHierarchy;
                if (component.destroyed || component.enabledNow == active)
                    continue;
                if (active && !component.awoken)
                {
                    component.awoken = true;
                    SendMessage(component, "Awake");
                    if (component.destroyed || !go.activeInHierarchy)
                        continue;
                }
                component.enabledNow = active;
                SendMessage(component, active ? "OnEnable" : "OnDisable");
            }
            foreach (var child in go.transform.children.ToArray())
                Refresh(child.gameObject);
        }

        /// <summary>
        /// Runs a coroutine to its next yield; false when it has ended.
        /// </summary>
        internal static bool Step(Coroutine coroutine)
        {
            if (!coroutine.routine.MoveNext())
                return false;
            var wait = coroutine.routine.Current as WaitForSeconds;
            coroutine.resumeAt = time + (wait == null ? 0f : wait.seconds);
            return true;
        }

        /// <summary>
        /// As the serializer leaves them: a null serialized field of an array, a List or a [Serializable] class holds an empty one.
        /// </summary>
        internal static void Deserialize(Object target)
        {
            for (var t = target.GetType(); t != typeof(Object); t = t.BaseType)
            {
                foreach (var field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    var type = field.FieldType;
                    bool serialized = field.IsPublic || field.IsDefined(typeof(SerializeField));
                    bool empty = type.IsArray || (type.IsClass && !type.IsAbstract && type != typeof(string)
                        && !typeof(Object).IsAssignableFrom(type) && type.IsDefined(typeof(SerializableAttribute), false));
                    if (serialized && empty && !field.IsInitOnly && field.GetValue(target) == null)
                        field.SetValue(target, type.IsArray ? Array.CreateInstance(type.GetElementType(), 0) : Activator.CreateInstance(type));
                }
            }
        }
    }
}

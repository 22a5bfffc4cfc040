using System;
using System.IO;
using System.Linq;
using TORRIREX.Utils;
using UnityEngine;
using UnityStandIn;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TORRIREX.Utils.Tests
{
    /// <summary>
    /// The host's part for the tests: the player starts once, with a PrefabLoader asset holding two prefabs.
    /// </summary>
    static class World
    {
        public const string ScenePath = "Assets/Scenes/Test.unity";

        static World()
        {
            var loader = ScriptableObject.CreateInstance<PrefabLoader>();
            loader.prefabs.Add(new GameObject("Music"));
            loader.prefabs.Add(new GameObject("Input"));
            // The resource is added before Player.Start, so the loader is found before the first
            // scene.
            Player.AddResource("PrefabLoader", loader);
            // A static constructor runs once, so the player starts only once for all tests.
            Player.Start("Assets/Scenes/First.unity", typeof(PrefabPool).Assembly);
        }

        /// <summary>
        /// Loads a fresh scene, so a test starts with only the objects kept over scene loads.
        /// </summary>
        public static void NewScene()
        {
            Player.LoadScene(ScenePath);
        }

        /// <summary>
        /// The live GameObjects of that name.
        /// </summary>
        public static GameObject[] Find(string name)
        {
            return Player.gameObjects.Where(g => g.name == name).ToArray();
        }

        /// <summary>
        /// What the action writes to standard output (Debug.Log, LogWarning and DrawLine).
        /// </summary>
        public static string Output(Action action)
        {
            var writer = new StringWriter();
            var standard = Console.Out;
            // Console.Out is process-wide, which is why test parallelization is disabled.
            Console.SetOut(writer);
            try
            {
                action();
            }
            finally
            {
                // The console is restored even when the action throws.
                Console.SetOut(standard);
            }
            return writer.ToString();
        }
    }
}

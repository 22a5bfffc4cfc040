// Stand-in for the Unity engine, not Unity: scenes as the project's code calls them.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        readonly int handle;

        internal Scene(int handle, string path)
        {
            this.handle = handle;
            this.path = path;
        }

        public string path { get; }

        public static bool operator ==(Scene lhs, Scene rhs)
        {
            return lhs.handle == rhs.handle;
        }

        public static bool operator !=(Scene lhs, Scene rhs)
        {
            return lhs.handle != rhs.handle;
        }

        public override bool Equals(object other)
        {
            return other is Scene scene && this == scene;
        }

        public override int GetHashCode()
        {
            return handle;
        }
    }

    public static class SceneManager
    {
        public static void MoveGameObjectToScene(GameObject go, Scene scene)
        {
            // There is no check that go is a root, which Unity makes; a child still reports its
            // parent's scene.
            go.ownScene = scene;
        }
    }
}

// Stand-in for the Unity engine, not Unity: Object and ScriptableObject as the project's code calls them.
using System;
using UnityStandIn;

namespace UnityEngine
{
    public class Object
    {
        static int lastInstanceID;
        int instanceID = ++lastInstanceID;
        string objectName = "";
        internal bool destroyed;

        public string name
        {
            get { return this is Component c ? c.gameObject.name : objectName; }
            // For a component, the value set here is never read back, because the getter returns
            // the GameObject's name; in Unity, setting a component's name renames its GameObject.
            set { objectName = value; }
        }

        public int GetInstanceID()
        {
            return instanceID;
        }

        static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.destroyed;
        }

        public static implicit operator bool(Object o)
        {
            return !IsNull(o);
        }

        public static bool operator ==(Object a, Object b)
        {
            return ReferenceEquals(a, b) || (IsNull(a) && IsNull(b));
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return other is Object o ? this == o : other == null && destroyed;
        }

        public override int GetHashCode()
        {
            return instanceID;
        }

        /// <summary>
        /// A copy of every field, with an instance ID of its own.
        /// </summary>
        internal Object CloneFields()
        {
            var copy = (Object)MemberwiseClone();
            copy.instanceID = ++lastInstanceID;
            return copy;
        }

        /// <summary>
        /// Clones a GameObject with its children and components.
        /// </summary>
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays = false) where T : Object
        {
            // Only a GameObject can be cloned here, and a component throws InvalidCastException,
            // where Unity clones its GameObject and returns the matching component;
            // worldPositionStays is ignored.
            var go = (GameObject)(Object)original;
            var copy = go.CloneUnder(parent);
            copy.name = go.name + "(Clone)";
            Player.Refresh(copy);
            return (T)(Object)copy;
        }

        public static void DestroyImmediate(Object obj)
        {
            if (IsNull(obj))
                return;

            if (obj is GameObject go)
            {
                foreach (var component in go.components.ToArray())
                    DestroyImmediate(component);
                foreach (var child in go.transform.children.ToArray())
                    DestroyImmediate(child.gameObject);
                go.transform.SetParent(null, false);
                Player.gameObjects.Remove(go);
            }
            else if (obj is Component component)
            {
                if (component.enabledNow)
                {
                    component.enabledNow = false;
                    Player.SendMessage(component, "OnDisable");
                }
                if (component.awoken)
                    Player.SendMessage(component, "OnDestroy");
                component.gameObject.components.Remove(component);
                Player.behaviours.Remove(component as MonoBehaviour);
            }
            else
            {
                Player.SendMessage(obj, "OnDestroy");
            }

            obj.destroyed = true;
        }

        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? ((Component)target).gameObject;
            go.ownScene = Player.keptScene;
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            var instance = Activator.CreateInstance<T>();
            Player.Deserialize(instance);
            // This sends Awake only, while Unity also sends OnEnable to a new ScriptableObject.
            Player.SendMessage(instance, "Awake");
            return instance;
        }
    }

    public static class Resources
    {
        public static T Load<T>(string path) where T : Object
        {
            Object asset;
            return Player.resources.TryGetValue(path, out asset) ? asset as T : null;
        }
    }
}

// Stand-in for the Unity engine, not Unity: GameObjects, their components and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityStandIn;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal Scene ownScene = Player.activeScene;

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform();
            transform.Attach(this);
            Player.gameObjects.Add(this);
        }

        public Transform transform { get; }

        public int layer { get; set; }

        public bool activeSelf { get; private set; } = true;

        public bool activeInHierarchy
        {
            get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public Scene scene
        {
            get { return transform.parent == null ? ownScene : transform.parent.gameObject.scene; }
        }

        public void SetActive(bool value)
        {
            activeSelf = value;
            Player.Refresh(this);
        }

        public T AddComponent<T>() where T : Component
        {
            var component = Activator.CreateInstance<T>();
            Player.Deserialize(component);
            component.Attach(this);
            Player.Refresh(this);
            return component;
        }

        public T GetComponent<T>()
        {
            foreach (var component in components)
            {
                if (component is T found)
                    return found;
            }
            return default(T);
        }

        /// <summary>
        /// Copies this object, its components (field values) and its children under parent; sends no message.
        /// </summary>
        internal GameObject CloneUnder(Transform parent)
        {
            var copy = new GameObject(name) { layer = layer, activeSelf = activeSelf };
            copy.transform.SetParent(parent, false);
            foreach (var component in components)
            {
                if (!(component is Transform))
                    ((Component)component.CloneFields()).Attach(copy);
            }
            foreach (var child in transform.children)
                child.gameObject.CloneUnder(copy.transform);
            return copy;
        }
    }

    public class Component : Object
    {
        internal bool awoken, enabledNow, started;

        public GameObject gameObject { get; private set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        internal void Attach(GameObject owner)
        {
            gameObject = owner;
            awoken = enabledNow = started = false;
            owner.components.Add(this);
            if (this is MonoBehaviour behaviour)
                Player.behaviours.Add(behaviour);
        }
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();

        public Transform parent { get; private set; }

        public int childCount
        {
            get { return children.Count; }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        /// <summary>
        /// worldPositionStays is ignored, as this Transform has no position, rotation or scale; in
        /// Unity it decides whether the world pose is kept.
        /// </summary>
        public void SetParent(Transform parent, bool worldPositionStays)
        {
            var scene = gameObject.scene;
            this.parent?.children.Remove(this);
            this.parent = parent;
            parent?.children.Add(this);
            gameObject.ownScene = scene;
            Player.Refresh(gameObject);
        }
    }

    public class MonoBehaviour : Component
    {
        /// <summary>
        /// This runs the routine to its first yield even when the GameObject is inactive, unlike
        /// Unity, which logs an error and does not start it.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var coroutine = new Coroutine { owner = this, routine = routine };
            if (Player.Step(coroutine))
                Player.coroutines.Add(coroutine);
            return coroutine;
        }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal float resumeAt;
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    /// <summary>
    /// This stub has no members, while Unity's Collider2D carries shape, physics and contact
    /// members.
    /// </summary>
    public class Collider2D : Component
    {
    }
}

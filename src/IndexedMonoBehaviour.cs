using System.Collections.Generic;
using UnityEngine;

namespace TORRIREX.Utils
{
    /// <summary>
    /// Extend this class to index that MonoBehaviour by the gameobject that holds it.
    /// Use this index to get the MonoBehaviour instances contained in a gamobject or any of
    /// its ancestors. This is a faster alternative to the Unity's default GetComponent methods.
    /// </summary>
    /// <typeparam name="T">The type of MonoBehaviour that we want to index.</typeparam>
    public abstract class IndexedMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
    {
        /// <summary>
        /// Keyed by the instance ID of the holding GameObject. Each closed type T gets its own
        /// dictionary. A key is dropped once its list is empty, and lookups also require Count &gt;
        /// 0.
        /// </summary>
        private static Dictionary<int, List<T>> MonoBehaviourCache =
            new Dictionary<int, List<T>>();

        /// <summary>
        /// Return itself. Just a simple type cast to avoid implementing GetType() in child classes
        /// </summary>
        /// <returns></returns>
        public abstract T GetSelf();

        /// <summary>
        /// Tries to get the monobehaviour attached to the object that owns the collider
        /// </summary>
        /// <param name="collider">The Collider2D receiving messages</param>
        /// <param name="monoBehaviour">The first T monoBehaviour that the Collider has access to, null if there is not </param>
        /// <param name="searchAncestors">Flag to find T components in the ancestors of thecollider owner</param>
        /// <param name="searchChilds">Flag to find T components in the childs of thecollider owner</param>
        public static bool TryGetMonoBehaviour(Collider2D collider, out T monoBehaviour, bool searchAncestors = false, bool searchChilds = false)
        {
            return TryGetMonoBehaviour(collider.gameObject, out monoBehaviour, searchAncestors, searchChilds);
        }

        /// <summary>
        /// Tries to get the monobehaviour attached to the collider's gameobject
        /// </summary>
        /// <param name="gameObject">The Collider2D receiving messages</param>
        /// <param name="monoBehaviour">The first T monoBehaviour that the Collider has access to, null if there is not </param>
        /// <param name="searchAncestors">Flag to find T components in the ancestors of thecollider owner</param>
        /// <param name="searchChilds">Flag to find T components attached in the collider owner</param>
        public static bool TryGetMonoBehaviour(GameObject gameObject, out T monoBehaviour, bool searchAncestors = false, bool searchChilds = false)
        {
            List<T> monoBehaviours = null;
            bool found = false;

            monoBehaviour = default(T);
            Transform child = gameObject.transform;

            // Walks upward from the object itself. Without searchAncestors, only the object itself
            // is checked.
            while (!found && child != null)
            {
                found = MonoBehaviourCache.TryGetValue(child.gameObject.GetInstanceID(), out monoBehaviours) && monoBehaviours.Count > 0;

                if (found || !searchAncestors)
                    break;

                child = child.transform.parent;
            }


            // Only direct children are checked, not deeper descendants, and only after the object
            // and its ancestors found nothing.
            if (!found && searchChilds)
            {
                int childs = gameObject.transform.childCount;
                for (int i = 0; i < childs && !found; i++)
                {
                    Transform child2 = gameObject.transform.GetChild(i);
                    found = MonoBehaviourCache.TryGetValue(child2.gameObject.GetInstanceID(), out monoBehaviours) && monoBehaviours.Count > 0;
                }
            }



            if (found)
            {
                // Returns the first registered instance on that object, which is the one whose
                // Awake ran earliest.
                monoBehaviour = monoBehaviours[0];
            }

            return found;
        }

        /// <summary>
        /// Checks only the object itself. The list handed out is the index's own list, so changing
        /// it changes the index.
        /// </summary>
        public static bool TryGetAllMonoBehaviours(GameObject gameObject, out List<T> behaviourList)
        {
            return MonoBehaviourCache.TryGetValue(gameObject.GetInstanceID(), out behaviourList);
        }

        /// <summary>
        /// Registers itself in the cache owned by the gameobject that contains it.
        /// </summary>
        private void IncludeGameObjectInCache()
        {
            int id = gameObject.GetInstanceID();
            if (MonoBehaviourCache.TryGetValue(id, out List<T> monoBehaviours))
            {
                monoBehaviours.Add(GetSelf());
            }
            else
            {
                MonoBehaviourCache.Add(id, new List<T>() { GetSelf() });
            }
        }

        /// <summary>
        /// Removes itself from the cache owned by the gameobject that contains it.
        /// </summary>
        private void RemoveGameObjectFromCache()
        {
            int id = gameObject.GetInstanceID();
            if (MonoBehaviourCache.TryGetValue(id, out List<T> monoBehaviours))
            {
                monoBehaviours.Remove(GetSelf());
                if (monoBehaviours.Count == 0)
                {
                    MonoBehaviourCache.Remove(id);
                }
            }
        }

        /// <summary>
        /// Registration happens in Awake, so a component on an object that has never been active is
        /// not in the index yet. Overrides must call base.
        /// </summary>
        protected virtual void Awake()
        {
            IncludeGameObjectInCache();
        }

        /// <summary>
        /// Overrides must call base, or the destroyed component stays in the index under its
        /// GameObject's ID.
        /// </summary>
        protected virtual void OnDestroy()
        {
            RemoveGameObjectFromCache();
        }
    }
    /// <summary>
    /// Clase aux que recibe mensajes de los GameObjects PooledPrefab y los retira de pantalla
    /// </summary>
    public class PoolCollector : MonoBehaviour
    {
        /// <summary>
        /// Each of these goes through PrefabPool.CollectPrefab, which finds the pooled object on
        /// the given object or its nearest indexed ancestor.
        /// </summary>
        public void Collect(GameObject go) => PrefabPool.CollectPrefab(go);
        public void CollectCollider(Collider2D collider) => PrefabPool.CollectPrefab(collider.gameObject);
        public void CollectSelf() => PrefabPool.CollectPrefab(gameObject);
    }

}

using System;
using System.Linq;
using Object = UnityEngine.Object;
using System.Collections.Generic;
using UnityEngine;

namespace TORRIREX.Utils
{
    [Serializable]
    [CreateAssetMenu(fileName = "New Prefab Pool", menuName = "Prefab Pool Reference")]
    public class PrefabPoolReference : ScriptableObject
    {
        /// <summary>
        /// The object that will be cloned.
        /// </summary>
        [Tooltip("The object that will be cloned.")]
        public GameObject Prefab;

        [Tooltip("Whether the pool has a fixed size or it grows when needed.")]
        public PoolType Type;

        [Tooltip("Max size of the pool when type is static")]
        public int MaxSize = 0;

        [Tooltip("Preloaded objects on start")]
        public int StartSize;

        [Tooltip("The amount of seconds the pool will wait before claiming the game object.")]
        public float DefaultClaimDelay = 0;

        [Tooltip("Set as child mode of the pool GameObject")]
        public ChildMode SetAsChildMode = ChildMode.EditorOnly;

        /// <summary>
        /// Lista de pools activos sobre esta referencia
        /// </summary>
        private List<PrefabPool> poolProviders = new List<PrefabPool>();

        /// <summary>
        /// Validates the given parameter to their minimum and maximum.
        /// </summary>
        private void OnValidate()
        {
            // Editor-time clamping: StartSize is kept at 0 or more. Static pools get MaxSize of at
            // least 2 and StartSize no larger than MaxSize. Example: Static with MaxSize 0 and
            // StartSize 5 becomes 2 and 2. Dynamic pools keep MaxSize as entered.
            if (StartSize < 0)
                StartSize = 0;

            if (Type == PoolType.Static)
            {
                if (MaxSize < 2)
                {
                    MaxSize = 2;
                }

                if (StartSize > MaxSize)
                {
                    StartSize = MaxSize;
                }
            }
        }

        /// <summary>
        /// Recupera el primer pool vivo asociado a la referencia
        /// </summary>
        /// <returns></returns>
        public PrefabPool getPrefabPool()
        {
            // Returns the most recently registered pool, not the first. A pool leaves this list
            // when it is disabled.
            PrefabPool pool = (poolProviders.Count > 0) ? poolProviders[poolProviders.Count - 1] : null;
            if (pool == null)
            {
                Debug.LogWarning("There is no active Pool for " + this.name + " objects.");
            }

            return pool;
        }

        /// <summary>
        /// Incluye un pool a la lista de asociados
        /// </summary>
        /// <param name="pool"></param>
        public void Add(PrefabPool pool)
        {
            // poolProviders is private and unserialized, so it reflects only the pools enabled in
            // this session.
            if (pool == null)
                return;
            // The Contains check keeps a pool from being listed twice when it is enabled again.
            if (!poolProviders.Contains(pool))
            {
                poolProviders.Add(pool);
            }
        }

        /// <summary>
        /// Elimina un pool de la lista
        /// </summary>
        /// <param name="pool"></param>
        public void Remove(PrefabPool pool)
        {
            if (pool == null)
                return;

            if (poolProviders.Contains(pool))
            {
                poolProviders.Remove(pool);
            }
        }

        /// <summary>
        /// Describes how the pool should handle instance counts
        /// </summary>
        public enum PoolType
        {
            /// <summary>
            /// Unity serializes enums by these numbers, so renumbering changes the meaning of saved
            /// assets.
            /// </summary>
            Dynamic = 0,
            Static = 100
        }

        /// <summary>
        /// Describes if the child prefab set its parent to its GO Parent
        /// </summary>
        public enum ChildMode
        {
            Always = 0,
            EditorOnly = 100,
            Never = 200
        }
    }
}

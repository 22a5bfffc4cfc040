using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using System.Collections.Generic;

namespace TORRIREX.Utils
{
    /// <summary>
    /// Simple pool para GameObjects - simplificada para trabajar como Collider filter
    /// </summary>
    public class PrefabPool : MonoBehaviour
    {
        /// <summary>
        /// Reference to the pool parameters
        /// </summary>
        [Tooltip("Reference to the pool parameters")]
        public PrefabPoolReference PoolReference;
        /// <summary>
        /// Weak Reference. String for a PrefabPool in the resources folder
        /// </summary>
        public string WeakPrefabPoolRerference;

        public List<SceneReference> Scenes;
        public List<SceneReference> ExcludeInScenes;

        /// <summary>
        /// A clone of the original game object.
        /// We do not use the same object in order to prevent accidental destruction or excessive name changing.
        /// </summary>
        GameObject clonedPrefab = null;

        /// <summary>
        /// Pool of instantiated objects.
        /// </summary>
        Stack<PooledPrefab> pool = null;

        /// <summary>
        /// How many items are being used right now.
        /// </summary>
        int active = 0;

        /// <summary>
        /// how many items were created.
        /// </summary>
        int count = 0;

        /// <summary>
        /// Chequea si se configuro SetAsChild
        /// </summary>
        public bool SetAsChild { get { return (PoolReference.SetAsChildMode == PrefabPoolReference.ChildMode.Always); } }

        /// <summary>
        /// Dictionary of outside pool prefabs
        /// </summary>
        private Dictionary<int, PooledPrefab> outsidePool = new Dictionary<int, PooledPrefab>();

        /// <summary>
        /// If Scenes is non-empty, the pool survives only in a listed scene. A match in
        /// ExcludeInScenes removes it. Paths are compared as plain strings, and only this component
        /// is destroyed, not its GameObject.
        /// </summary>
        public void Awake()
        {
            if (Scenes.Count > 0)
            {
                var canPool = false;
                for (var i = 0; i < Scenes.Count; i++)
                {
                    if (Scenes[i].ScenePath == gameObject.scene.path)
                        canPool = true;
                }

                if (!canPool)
                {
                    DestroyImmediate(this);
                    return;
                }
            }

            if (ExcludeInScenes.Count > 0)
            {
                for (var i = 0; i < ExcludeInScenes.Count; i++)
                {
                    if (ExcludeInScenes[i].ScenePath == gameObject.scene.path)
                    {
                        DestroyImmediate(this);
                        return;
                    }
                }
            }

            
            // The weak reference is used only when no PoolReference is assigned. It is a path
            // loaded through Resources.
            if (PoolReference == null)
            {
                PoolReference = Resources.Load<PrefabPoolReference>(WeakPrefabPoolRerference);
            }

        }
        /// <summary>
        /// InitPool builds the pool only on the first enable. Every enable registers this pool with
        /// its reference again.
        /// </summary>
        private void OnEnable()
        {
            InitPool();
            PoolReference.Add(this);
        }

        public void OnDisable()
        {
            if (PoolReference != null)
            {
                PoolReference.Remove(this);
            }
        }

        void Start()
        {

        }

        protected virtual void InitPool()
        {
            if (poolInitialized) return;

            poolInitialized = true;

            //prepara el primer prefab
            PoolReference.Prefab.SetActive(false);
            // Cloning while the source is inactive yields an inactive template whose components do
            // not run Awake. The shared source asset is reactivated right after.
            clonedPrefab = InstantiatePrefab(false, PoolReference.Prefab).gameObject;
            clonedPrefab.transform.SetParent(transform,false);
            PoolReference.Prefab.SetActive(true);

            //prepara el pool
            pool = new Stack<PooledPrefab>(PoolReference.MaxSize);

            //carga el nro. de instancia configuradas para el inicio
            outsidePool = new Dictionary<int, PooledPrefab>(PoolReference.MaxSize);

            //prepara los prefabs para usar
            for (int i = 0; i < PoolReference.StartSize; ++i)
            {
                // Clones of the inactive template start inactive and are marked InPool. Because
                // Awake has not run yet, they are not in the PooledPrefab index until first
                // activated.
                var freePrefab = InstantiatePrefab(true, clonedPrefab);

                pool.Push(freePrefab);
            }

            //guarda el nro,o de antes usados
            count = PoolReference.StartSize;

        }

        PooledPrefab InstantiatePrefab(bool toEnqueue, GameObject prefab)
        {
            // SetAsChild is true only for ChildMode.Always. EditorOnly and Never both leave
            // instances unparented here.
            var instance = Instantiate(prefab, SetAsChild ? transform : null, false);

            // Ensures every instance carries a PooledPrefab that points back to this pool.
            var po = instance.GetComponent<PooledPrefab>();
            if (po == null)
            {
                po = instance.AddComponent<PooledPrefab>();
            }
            po.Pool = this;
            po.InPool = toEnqueue;

            return po;
        }

        /// <summary>
        /// On a static pool with no free instance, this returns null.
        /// </summary>
        public GameObject GetPrefab(bool activate = true)
        {
            if (PoolReference.Type == PrefabPoolReference.PoolType.Static)
            {
                Debug.LogWarning("You should not use GetPrefab method on static pools. Instead use TryGetPrefab");
            }

            GameObject prefab;

            TryGetPrefab(out prefab,activate);

            return prefab;
        }

        public T GetPrefab<T>(bool activate = true)
        {
            var go = GetPrefab(activate);

            if (go) return go.GetComponent<T>();

            return default(T);
        }

        public bool TryGetPrefab<T>(out T result, bool activate = true)
        {
            result = default(T);

            GameObject go;

            var status = TryGetPrefab(out go, activate);

            if (go) result = go.GetComponent<T>();

            return status;
        }

        public bool TryGetPrefab(out GameObject result, bool activate = true)
        {
            result = null;

            PooledPrefab prefab = null;

            // A stack, so the most recently claimed instance is reused first.
            if (pool.Count > 0)
            {
                prefab = pool.Pop();
                result = prefab.gameObject;
                prefab.InPool = false;
            }
            else
            {
                // Only dynamic pools grow. A static pool with an empty stack returns false and
                // leaves result null.
                if (PoolReference.Type == PrefabPoolReference.PoolType.Dynamic)
                {
                    prefab = InstantiatePrefab(false, clonedPrefab);
                    result = prefab.gameObject;

                    count += 1;
                }
            }

            if (result != null)
            {
                active += 1;
                
                if (activate)
                    result.SetActive(true);

                // Keyed by GameObject instance ID, so ClaimAll can reach every handed-out object.
                // ClaimNow removes it under the same key.
                outsidePool[result.GetInstanceID()] = prefab;

                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns a prefab to the pool.
        /// </summary>
        public void Claim(PooledPrefab po)
        {
            Claim(po, PoolReference.DefaultClaimDelay);
        }

        public void Claim(PooledPrefab po, float t)
        {
            // Unity's null test also treats a destroyed object as null.
            if (!po)
            {
                Debug.Log("Claiming a null prefab or one that was not generated by a pool.");

                return;
            }

            // A non-positive delay returns the object at once. It also cancels any pending delayed
            // claim, which would otherwise return the object again after it has been handed out
            // anew.
            if (t <= 0f)
            {
                CancelScheduledClaim(po);
                ClaimNow(po);
                return;
            }

            if (po.InPool) // Esta optimizacion no funca si a un mismo pool se accede de dos scenas 
            {
                Debug.Log("Claiming an prefab that is already in the Pool.", po.gameObject);
                return;
            }
            // The coroutine runs on this pool, so deactivating or destroying the pool's GameObject
            // drops pending claims.
            StartCoroutine(ClaimIn(po, t));
        }

        void ClaimNow(PooledPrefab po)
        {
            if (po == null)
            {
                Debug.Log("Claiming a null prefab to the pool. This usually means an error in your code");
                return;
            }

            if (po.InPool)
            {
                Debug.Log("Claiming an prefab that is already in the Pool.", po.gameObject);
                return;
            }

            po.InPool = true;
            po.gameObject.SetActive(false);
            po.transform.SetParent(SetAsChild ? transform : null, false);

            // Without SetAsChild the object has no parent, so it is moved into the pool's scene to
            // stay in the same scene as the pool.
            if(po.gameObject.scene != gameObject.scene)
            {
                SceneManager.MoveGameObjectToScene(po.gameObject, gameObject.scene);
            }

            pool.Push(po);
            outsidePool.Remove(po.gameObject.GetInstanceID());

            active--;
        }

        public void ClaimAll()
        {
            // Iterates a copy, because each immediate claim removes its entry from outsidePool.
            // With a positive DefaultClaimDelay, the objects return only after that delay.
            foreach (var po in new List<PooledPrefab>(outsidePool.Values))
            {
                po.Claim();
            }
        }

        public void ClearAll()
        {
            // Destroys only the instances sitting in the stack. Handed-out objects are not
            // destroyed and stay tracked in outsidePool.
            foreach(var po in pool)
            {
                DestroyImmediate(po.gameObject);
            }

            pool.Clear();

            active = 0;
        }

        IEnumerator ClaimIn(PooledPrefab po, float t)
        {
            // Each schedule bumps the ID, so only the latest one fires. Example: delays of 2 then
            // 5 seconds set the ID to 1 then 2. At 2s the first wait sees 2 ≠ 1 and does nothing,
            // and the object returns at 5s.
            po.ClaimScheduleID += 1;

            int ClaimID = po.ClaimScheduleID;

            yield return new WaitForSeconds(t);

            if (po.ClaimScheduleID == ClaimID)
            {
                ClaimNow(po);
            }
        }

        /// <summary>
        /// Cancels any external scheduled claims.
        /// </summary>
        /// <param name="go">GO with the script that you want to cancel.</param>
        public void CancelScheduledClaim(GameObject go)
        {
            CancelScheduledClaim(GetPoolObject(go));
        }

        /// <summary>
        /// Cancels any external scheduled claims.
        /// </summary>
        /// <param name="p">Script that you want to cancel.</param>
        public void CancelScheduledClaim(PooledPrefab p)
        {
            if (p != null)
                p.ClaimScheduleID += 1;
        }

        /// <summary>
        /// Collect Object from its Go
        /// </summary>
        /// <param name="go"></param>
        public void Claim(GameObject go)
        {
            Claim(GetPoolObject(go));
        }

        /// <summary>
        /// Collect Object from its Go
        /// </summary>
        /// <param name="go"></param>
        public void Claim(GameObject go, float t)
        {
            Claim(GetPoolObject(go), t);
        }

        /// <summary>
        /// Whether the pool has already been initialized
        /// </summary>
        private bool poolInitialized;

        /// <summary>
        /// Finds the pooled object on other or its ancestors, then defers to its Claim guards.
        /// Warns when nothing pooled is found.
        /// </summary>
        public static void CollectPrefab(GameObject other, float time)
        {
            var p = GetPoolObject(other);

            if (p != null)
            {
                p.Claim(time);
                return;
            }

            Debug.LogWarning("There is no pool to collect: " + other.name, other);
        }

        /// <summary>
        /// Collects a Collider into its Prefab Pool owner. This collider must be generated by a pool otherwise
        /// the pool will not be able to recover it. This method should be used for
        /// disposable objects like particle systems and projectiles.
        /// </summary>
        /// <param name="other">The collider that we want to collect.</param>
        public static void CollectPrefab(PooledPrefab other, float time)
        {
            other?.Claim(time);
        }

        public static void CollectPrefab(GameObject other)
        {
            CollectPrefab(GetPoolObject(other));
        }
        /// <summary>
        /// Collects a Collider into its Prefab Pool owner. This collider must be generated by a pool otherwise
        /// the pool will not be able to recover it. This method should be used for
        /// disposable objects like particle systems and projectiles.
        /// </summary>
        /// <param name="other">The collider that we want to collect.</param>
        public static void CollectPrefab(PooledPrefab other)
        {
            if (other != null)
            {
                other.Claim();
            }
        }



        /// <summary>
        /// Returns the pool that owns this GameObject.
        /// </summary>
        /// <param name="other">The collider we want to check if it was created from a Pool.</param>
        /// <returns>The owner of the supplied object if it is a pooled object. Null otherwise.</returns>
        public static PrefabPool GetPool(GameObject other)
        {
            var po = GetPoolObject(other);

            return po?.Pool;
        }

        /// <summary>
        /// Returns the PooledObject attached to this Gameobject or any of its ancestors.
        /// </summary>
        /// <param name="other">The collider that we want to check.</param>
        /// <returns>The PooledObject or Null if it does not have any.</returns>
        public static PooledPrefab GetPoolObject(GameObject other)
        {
            PooledPrefab monoBehaviour;
            // The ancestor search lets a child collider resolve to the nearest pooled object above
            // it. An instance that has never been active is not found.
            PooledPrefab.TryGetMonoBehaviour(other, out monoBehaviour, true, false);
            return monoBehaviour;
        }
    }
}

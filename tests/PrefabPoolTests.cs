using System.Collections.Generic;
using TORRIREX.Utils;
using UnityEngine;
using UnityStandIn;
using Xunit;

namespace TORRIREX.Utils.Tests
{
    public class PrefabPoolTests
    {
        /// <summary>
        /// xUnit makes a new class instance for each test, so every test gets its own reference and
        /// may change Type, StartSize or the mode freely.
        /// </summary>
        readonly PrefabPoolReference reference = ScriptableObject.CreateInstance<PrefabPoolReference>();

        public PrefabPoolTests()
        {
            World.NewScene();
            reference.name = "Bullets";
            reference.Prefab = new GameObject("Bullet");
            reference.SetAsChildMode = PrefabPoolReference.ChildMode.Always;
        }

        /// <summary>
        /// A pool as a scene holds it: its fields are set before its Awake.
        /// </summary>
        PrefabPool MakePool(string weakReference = null, string scene = null, string excluded = null)
        {
            var go = new GameObject("Pool");
            go.SetActive(false);
            var pool = go.AddComponent<PrefabPool>();
            // With a weak reference, PoolReference is left unset, so the pool has to resolve the
            // reference from that path.
            if (weakReference == null)
                pool.PoolReference = reference;
            pool.WeakPrefabPoolRerference = weakReference;
            if (scene != null)
                pool.Scenes.Add(new SceneReference { ScenePath = scene });
            if (excluded != null)
                pool.ExcludeInScenes.Add(new SceneReference { ScenePath = excluded });
            go.SetActive(true);
            return pool;
        }

        [Fact]
        public void PoolPreloadsAndRegistersWithItsReference()
        {
            reference.StartSize = 2;
            var first = MakePool();
            var newest = MakePool();

            // StartSize is 2, and the expected count is written as 1 + 2; every child starts
            // inactive.
            Assert.Equal(1 + 2, first.transform.childCount);
            for (int i = 0; i < first.transform.childCount; i++)
                Assert.False(first.transform.GetChild(i).gameObject.activeSelf);
            // getPrefabPool returns the pool enabled last; disabling that pool falls back to the
            // earlier one, and with none active it warns and returns null.
            Assert.Same(newest, reference.getPrefabPool());

            newest.gameObject.SetActive(false);
            Assert.Same(first, reference.getPrefabPool());
            first.gameObject.SetActive(false);
            Assert.Contains("There is no active Pool for Bullets objects.", World.Output(() => Assert.Null(reference.getPrefabPool())));
        }

        [Fact]
        public void WeakReferenceLoadsTheReferenceFromResources()
        {
            // The asset is registered at the same path that the weak reference names.
            Player.AddResource("Pools/Bullets", reference);

            var pool = MakePool(weakReference: "Pools/Bullets");

            Assert.Same(reference, pool.PoolReference);
            Assert.Same(pool, reference.getPrefabPool());
        }

        /// <summary>
        /// An include list keeps the pool only in its listed scene, and an exclude list removes it
        /// only there; (bool)pool is false once the pool has been destroyed.
        /// </summary>
        [Theory]
        [InlineData(World.ScenePath, null, true)]
        [InlineData("Assets/Scenes/Other.unity", null, false)]
        [InlineData(null, World.ScenePath, false)]
        [InlineData(null, "Assets/Scenes/Other.unity", true)]
        public void SceneFilterKeepsOrRemovesThePool(string scene, string excluded, bool works)
        {
            var pool = MakePool(scene: scene, excluded: excluded);

            Assert.Equal(works, (bool)pool);
            // World.Output captures the warning that getPrefabPool prints when no pool is
            // registered.
            World.Output(() => Assert.Equal(works, ReferenceEquals(pool, reference.getPrefabPool())));
        }

        [Fact]
        public void TakeFromDynamicAndStaticPools()
        {
            var pool = MakePool();

            var made = pool.GetPrefab();
            Assert.True(made.activeSelf);
            Assert.Same(pool, made.GetComponent<PooledPrefab>().Pool);
            Assert.Same(pool, pool.GetPrefab<PooledPrefab>().Pool);
            PooledPrefab inactive;
            // Passing false as the second argument leaves the taken instance inactive.
            Assert.True(pool.TryGetPrefab(out inactive, false));
            Assert.False(inactive.gameObject.activeSelf);

            reference.Type = PrefabPoolReference.PoolType.Static;
            reference.StartSize = 1;
            // A static pool of size 1 gives one instance, then fails instead of growing, and
            // GetPrefab on it warns and returns null.
            var fixedPool = MakePool();
            GameObject only, none;
            Assert.True(fixedPool.TryGetPrefab(out only));
            Assert.False(fixedPool.TryGetPrefab(out none));
            var output = World.Output(() => Assert.Null(fixedPool.GetPrefab()));
            Assert.Contains("You should not use GetPrefab method on static pools. Instead use TryGetPrefab", output);
        }

        [Fact]
        public void ClaimReturnsAtOnceOrAfterTheDelay()
        {
            // Claim without a delay uses this 0.25, so byDefault is back after the first 0.25 s
            // frame, while later needs both frames to reach its 0.5.
            reference.DefaultClaimDelay = 0.25f;
            var pool = MakePool();
            var now = pool.GetPrefab<PooledPrefab>();
            var byDefault = pool.GetPrefab<PooledPrefab>();
            var later = pool.GetPrefab<PooledPrefab>();
            var cancelled = pool.GetPrefab<PooledPrefab>();

            pool.Claim(now, 0f);
            Assert.True(now.InPool);
            Assert.False(now.gameObject.activeSelf);

            pool.Claim(byDefault.gameObject);
            later.Claim(0.5f);
            pool.Claim(cancelled.gameObject, 0.25f);
            // Cancelling the scheduled claim keeps cancelled out and active through both frames.
            pool.CancelScheduledClaim(cancelled.gameObject);
            Assert.True(byDefault.gameObject.activeSelf);
            Player.Frame(0.25f);
            Assert.True(byDefault.InPool);
            Assert.True(later.gameObject.activeSelf);
            Player.Frame(0.25f);
            Assert.True(later.InPool);
            Assert.False(later.gameObject.activeSelf);
            Assert.True(cancelled.gameObject.activeSelf);

            // later, the last instance to return, is the next one handed out.
            Assert.Same(later, pool.GetPrefab<PooledPrefab>());
        }

        [Fact]
        public void ClaimedInstanceComesBackUnderThePoolAndIntoItsScene()
        {
            var pool = MakePool();
            var reparented = pool.GetPrefab();
            reparented.transform.SetParent(new GameObject("Other").transform, false);
            // Claim moves the instance back under the pool even after it has been parented
            // elsewhere.
            pool.Claim(reparented);
            Assert.Same(pool.transform, reparented.transform.parent);

            reference.SetAsChildMode = PrefabPoolReference.ChildMode.Never;
            var loose = MakePool();
            var moved = loose.GetPrefab();
            Object.DontDestroyOnLoad(moved);
            // With ChildMode.Never, the claim moves the instance back into the pool's scene,
            // undoing DontDestroyOnLoad, and leaves it without a parent.
            loose.Claim(moved);
            Assert.True(moved.scene == loose.gameObject.scene);
            Assert.Null(moved.transform.parent);
        }

        [Fact]
        public void ClaimingNullOrAPooledInstanceOnlyLogs()
        {
            var pool = MakePool();
            var po = pool.GetPrefab<PooledPrefab>();
            // po is already back in the pool, so both repeat claims, immediate and delayed, hit
            // the already-in-pool warning; po then comes out once, and the next take is a
            // different instance.
            pool.Claim(po);

            Assert.Contains("Claiming a null prefab or one that was not generated by a pool.", World.Output(() => pool.Claim((PooledPrefab)null)));
            Assert.Contains("Claiming an prefab that is already in the Pool.", World.Output(() => pool.Claim(po, 0f)));
            Assert.Contains("Claiming an prefab that is already in the Pool.", World.Output(() => pool.Claim(po, 1f)));
            Assert.Same(po, pool.GetPrefab<PooledPrefab>());
            Assert.NotSame(po, pool.GetPrefab<PooledPrefab>());
        }

        [Fact]
        public void ClaimAllReturnsTheOutOnesAndClearAllDestroysTheFreeOnes()
        {
            var pool = MakePool();
            var taken = new List<GameObject> { pool.GetPrefab(), pool.GetPrefab() };

            pool.ClaimAll();
            Assert.All(taken, go => Assert.True(go.GetComponent<PooledPrefab>().InPool));
            Assert.All(taken, go => Assert.False(go.activeSelf));

            pool.ClearAll();
            // == null is Unity's check for a destroyed object, so ClearAll must have destroyed
            // both instances it received back from ClaimAll.
            Assert.All(taken, go => Assert.True(go == null));
        }

        [Fact]
        public void StaticHelpersFindAndCollectPooledObjects()
        {
            // The collector and the child are added to the prefab before the pool is made, so
            // every instance carries both.
            reference.Prefab.AddComponent<PoolCollector>();
            var leaf = new GameObject("Leaf");
            leaf.transform.SetParent(reference.Prefab.transform, false);
            var pool = MakePool();
            var items = new GameObject[7];
            for (int i = 0; i < items.Length; i++)
                items[i] = pool.GetPrefab();
            var itemLeaf = items[0].transform.GetChild(0).gameObject;

            // Both lookups start from a descendant of the pooled instance, so they must walk
            // upward to find it.
            Assert.Same(items[0].GetComponent<PooledPrefab>(), PrefabPool.GetPoolObject(itemLeaf));
            Assert.Same(pool, PrefabPool.GetPool(itemLeaf));
            // Seven ways to collect: immediate by GameObject or PooledPrefab, delayed by 0.25 s,
            // and three PoolCollector methods; the one frame lets the delayed claims land.
            PrefabPool.CollectPrefab(itemLeaf);
            PrefabPool.CollectPrefab(items[1].GetComponent<PooledPrefab>());
            PrefabPool.CollectPrefab(items[2], 0.25f);
            PrefabPool.CollectPrefab(items[3].GetComponent<PooledPrefab>(), 0.25f);
            items[4].GetComponent<PoolCollector>().Collect(items[4]);
            items[5].GetComponent<PoolCollector>().CollectCollider(items[5].AddComponent<Collider2D>());
            items[6].GetComponent<PoolCollector>().CollectSelf();
            Player.Frame(0.25f);

            Assert.All(items, go => Assert.True(go.GetComponent<PooledPrefab>().InPool));
            // An object that no pool created only produces the no-pool warning.
            Assert.Contains("There is no pool to collect: Stray", World.Output(() => PrefabPool.CollectPrefab(new GameObject("Stray"), 1f)));
        }

        [Fact]
        public void IndexedMonoBehaviourFindsInstancesByGameObject()
        {
            var root = new GameObject("Root");
            var mid = new GameObject("Mid");
            var leaf = new GameObject("Leaf");
            mid.transform.SetParent(root.transform, false);
            leaf.transform.SetParent(mid.transform, false);
            // PooledPrefab is used as the indexed type, placed on the middle object.
            var indexed = mid.AddComponent<PooledPrefab>();
            var collider = leaf.AddComponent<Collider2D>();
            PooledPrefab found;

            Assert.True(PooledPrefab.TryGetMonoBehaviour(mid, out found));
            Assert.Same(indexed, found);
            // The collider on leaf finds mid's instance only with searchAncestors, and root finds
            // it only with searchChilds.
            Assert.False(PooledPrefab.TryGetMonoBehaviour(collider, out found));
            Assert.True(PooledPrefab.TryGetMonoBehaviour(collider, out found, searchAncestors: true));
            Assert.Same(indexed, found);
            Assert.False(PooledPrefab.TryGetMonoBehaviour(root, out found));
            Assert.True(PooledPrefab.TryGetMonoBehaviour(root, out found, searchChilds: true));
            List<PooledPrefab> all;
            Assert.True(PooledPrefab.TryGetAllMonoBehaviours(mid, out all));
            Assert.Equal(new[] { indexed }, all);

            // After DestroyImmediate, the index no longer returns the instance.
            Object.DestroyImmediate(indexed);
            Assert.False(PooledPrefab.TryGetMonoBehaviour(mid, out found));
        }

        [Fact]
        public void OnValidateBoundsTheSizes()
        {
            reference.StartSize = -1;
            // OnValidate raises a negative StartSize to 0.
            Player.SendMessage(reference, "OnValidate");
            Assert.Equal(0, reference.StartSize);

            reference.Type = PrefabPoolReference.PoolType.Static;
            reference.StartSize = 5;
            // For a static pool, OnValidate sets MaxSize to 2 and lowers StartSize from 5 to that
            // bound.
            Player.SendMessage(reference, "OnValidate");
            Assert.Equal(2, reference.MaxSize);
            Assert.Equal(2, reference.StartSize);
        }
    }
}

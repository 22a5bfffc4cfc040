using System.Collections.Generic;
using System.Linq;
using TORRIREX.Utils;
using UnityEngine;
using UnityStandIn;
using Xunit;

namespace TORRIREX.Utils.Tests
{
    /// <summary>
    /// Each hook appends a name to calls, so one list shows both which messages reached the asset
    /// and their order.
    /// </summary>
    public class Recorded : SingletonScriptableObject<Recorded>
    {
        public readonly List<string> calls = new List<string>();

        public override void ScriptableObjectAwake() => calls.Add("ScriptableObjectAwake");
        public override void BehaviourInstanceAwake() => calls.Add("Awake");
        public override void BehaviourInstanceOnEnable() => calls.Add("OnEnable");
        public override void BehaviourInstanceStart() => calls.Add("Start");
        public override void BehaviourInstanceUpdate() => calls.Add("Update");
        public override void BehaviourInstanceFixedUpdate() => calls.Add("FixedUpdate");
        public override void BehaviourInstanceOnDisable() => calls.Add("OnDisable");
    }

    /// <summary>
    /// It is never registered with Player.AddResource, so reading Instance takes the path where no
    /// asset is found.
    /// </summary>
    public class Unlisted : SingletonScriptableObject<Unlisted>
    {
    }

    /// <summary>
    /// log has to be assigned before the first Frame, because Start and Update add to it without a
    /// null check.
    /// </summary>
    public class Script : MonoBehaviour
    {
        public List<string> log;

        void Start() => log.Add("Start");
        void Update() => log.Add("Update");
    }

    /// <summary>
    /// Records every entry it receives; the Assert inside checks that the layer given to Play
    /// reaches each behaviour unchanged.
    /// </summary>
    public class EnteredState : StateMachineBehaviour
    {
        public readonly List<AnimatorStateInfo> entries = new List<AnimatorStateInfo>();

        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            Assert.Equal(1, layerIndex);
            entries.Add(stateInfo);
        }
    }

    /// <summary>
    /// IsSatisfied returns the public value field, and Initialize and Dispose only log, so a test
    /// can see when a group calls them.
    /// </summary>
    public class Flag : Condition
    {
        public bool value;
        public readonly List<string> calls = new List<string>();

        public override bool IsSatisfied() => value;
        public override void Initialize() => calls.Add("Initialize");
        public override void Dispose() => calls.Add("Dispose");
    }

    public class BehaviourTests
    {
        public BehaviourTests()
        {
            World.NewScene();
        }

        [Fact]
        public void SingletonFromResourcesForwardsItsBehaviourMessages()
        {
            var asset = ScriptableObject.CreateInstance<Recorded>();
            // Registering the asset under the type's name makes Instance return this object
            // instead of creating one.
            Player.AddResource("Recorded", asset);

            // Instance is read twice, and the expected list holds ScriptableObjectAwake only once,
            // so the second read does not replay the asset's setup.
            Assert.Same(asset, Recorded.Instance);
            Assert.Same(asset, Recorded.Instance);
            Player.Frame(0.125f);
            // The host is looked up before NewScene, and Assert.True(host) afterwards checks that
            // it outlives the new scene; SetActive(false) then produces the final OnDisable.
            var host = World.Find("Recorded").Single();
            World.NewScene();
            Assert.True(host);
            host.SetActive(false);

            // ScriptableObjectAwake comes from the asset, Awake and OnEnable come from the host's
            // activation, Start, FixedUpdate and Update come from the single frame, and OnDisable
            // comes from SetActive(false).
            Assert.Equal(new[] { "ScriptableObjectAwake", "Awake", "OnEnable", "Start", "FixedUpdate", "Update", "OnDisable" }, asset.calls);
            Assert.NotNull(host.GetComponent<SingletonBehaviour>());
        }

        [Fact]
        public void SingletonMissingFromResourcesIsCreatedAtRuntime()
        {
            Unlisted instance = null;
            // Instance is read inside World.Output so that the text printed while it runs can be
            // checked; a usable object is still returned.
            var output = World.Output(() => instance = Unlisted.Instance);

            Assert.Contains("Could not find a Scriptable Object with the name: Unlisted", output);
            Assert.NotNull(instance);
            Assert.Same(instance, Unlisted.Instance);
            Assert.True(World.Find("Unlisted").Single().activeSelf);
        }

        [Fact]
        public void PrefabLoaderInstantiatesItsPrefabsBeforeTheFirstScene()
        {
            // The test creates nothing itself, yet expects exactly two clones under the loader,
            // with Music before Input.
            var loader = World.Find("PrefabLoader").Single();

            Assert.Equal(2, loader.transform.childCount);
            Assert.Equal("Music(Clone)", loader.transform.GetChild(0).gameObject.name);
            Assert.Equal("Input(Clone)", loader.transform.GetChild(1).gameObject.name);
        }

        [Fact]
        public void PreAndPosEventsFrameTheOtherScripts()
        {
            PreEvent.BuildInstance();
            PosEvent.BuildInstance();
            Assert.Single(World.Find("PreEventManager"));
            Assert.Single(World.Find("PosEventManager"));

            // Fresh managers, so that their Start comes in the next frame.
            Object.DestroyImmediate(World.Find("PreEventManager")[0]);
            Object.DestroyImmediate(World.Find("PosEventManager")[0]);
            PreEvent.BuildInstance();
            PosEvent.BuildInstance();
            var log = new List<string>();
            var go = new GameObject("Script");
            // Assigning log while the object is inactive means it is in place before activation
            // sends Awake and OnEnable.
            go.SetActive(false);
            go.AddComponent<Script>().log = log;
            go.SetActive(true);
            // The events are static, so the handlers are kept in variables, and the finally block
            // removes them so they cannot write into this log during later tests.
            System.Action preStart = () => log.Add("PreStart"), preUpdate = () => log.Add("PreUpdate");
            System.Action posStart = () => log.Add("PosStart"), posUpdate = () => log.Add("PosUpdate");
            PreEvent.PreStart += preStart;
            PreEvent.PreUpdate += preUpdate;
            PosEvent.PosStart += posStart;
            PosEvent.PosUpdate += posUpdate;
            try
            {
                Player.Frame(0.125f);
                Player.Frame(0.125f);
            }
            finally
            {
                PreEvent.PreStart -= preStart;
                PreEvent.PreUpdate -= preUpdate;
                PosEvent.PosStart -= posStart;
                PosEvent.PosUpdate -= posUpdate;
            }

            // Only the first frame runs the Start group (PreStart, Start, PosStart), while both
            // frames run PreUpdate, Update and PosUpdate in that order.
            Assert.Equal(new[] { "PreStart", "Start", "PosStart", "PreUpdate", "Update", "PosUpdate", "PreUpdate", "Update", "PosUpdate" }, log);
        }

        [Fact]
        public void RandomStartSMBReplaysEachEntryAtARandomTime()
        {
            int state = Animator.StringToHash("Idle");
            var animator = new GameObject("Animated").AddComponent<Animator>();
            var entered = ScriptableObject.CreateInstance<EnteredState>();
            // EnteredState comes before RandomStartSMB in the state's list, so each Play records
            // an entry at the given time and then the replay that RandomStartSMB triggers.
            animator.hostStates[state] = new List<StateMachineBehaviour> { entered, ScriptableObject.CreateInstance<RandomStartSMB>() };

            animator.Play(state, 1, 0f);
            animator.Play(state, 1, 0f);

            Assert.Equal(4, entered.entries.Count);
            Assert.All(entered.entries, e => Assert.Equal(state, e.fullPathHash));
            // Index 2 is the second Play's own entry at 0, and index 3 is its replay, expected
            // within 0 to 1 and different from the first replay at index 1.
            Assert.Equal(0f, entered.entries[2].normalizedTime);
            Assert.InRange(entered.entries[3].normalizedTime, 0f, 1f);
            Assert.NotEqual(entered.entries[1].normalizedTime, entered.entries[3].normalizedTime);
        }

        [Fact]
        public void ConditionGroupsAskAllOrOneAndForwardChanges()
        {
            var holder = new GameObject("hey you");
            var goCondition = holder.AddComponent<GOCondition>();
            goCondition.data = holder;
            var startCondition = holder.AddComponent<StartCondition>();
            startCondition.data = "not me";
            var flag = holder.AddComponent<Flag>();
            var component = holder.AddComponent<ConditionComponent>();

            // With no conditions listed, All reports true and One reports false; flag sits on the
            // holder but is never added to this list.
            Assert.True(component.IsSatisfied());
            component.conditions.satisfactionLevel = ConditionGroup.SatisfactionLevel.One;
            Assert.False(component.IsSatisfied());
            component.conditions.conditions.AddRange(new Condition[] { goCondition, startCondition });
            // With two conditions, One being true while All is false means exactly one of them
            // holds; changing startCondition.data to "hey there" then makes All true.
            Assert.True(component.IsSatisfied());
            component.conditions.satisfactionLevel = ConditionGroup.SatisfactionLevel.All;
            Assert.False(component.IsSatisfied());
            startCondition.data = "hey there";
            Assert.True(component.IsSatisfied());

            var group = new ConditionGroup { conditions = { flag } };
            int changes = 0;
            group.onConditionSatisfactionChanged += () => changes++;
            // Only the change raised between Init and Dispose is counted, and flag.calls shows the
            // group passing Init and Dispose on to its condition.
            group.Init();
            flag.OnConditionSatisfactionChanged();
            group.Dispose();
            flag.OnConditionSatisfactionChanged();
            Assert.Equal(1, changes);
            Assert.Equal(new[] { "Initialize", "Dispose" }, flag.calls);
        }
    }
}

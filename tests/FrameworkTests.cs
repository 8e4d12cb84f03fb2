/*
 * Exercises the framework on its own: notification tables keyed by event name and argument types,
 * the blackboard's expressions and late-update clearing, behaviour trees built from XML, manager
 * hooks and the state machine. Nested types count or log the callbacks they receive, and Tree
 * turns an XML string into a live tree component.
 */
using System.Collections.Generic;
using System.Reflection;
using Alrafen;
using StandIn;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class FrameworkTests : WorldTest
    {
        [Fact]
        public void NotificationsReachTheirListenersUntilRemovedOneTablePerArgumentType()
        {
            // One counter per table: an invoke reaches only listeners of the same argument types,
            // so the string listener never fires.
            int none = 0, one = 0, two = 0, three = 0, other = 0;
            Callback handler = () => none++;
            Notifications.AddListener("N.Event", handler);
            Notifications<int>.AddListener("N.Event", a => one += a);
            Notifications<int, string>.AddListener("N.Event", (a, b) => two += a);
            Notifications<int, string, bool>.AddListener("N.Event", (a, b, c) => three += a);
            Notifications<string>.AddListener("N.Event", a => other++);

            Notifications.Invoke("N.Event");
            Notifications<int>.Invoke("N.Event", 2);
            Notifications<int, string>.Invoke("N.Event", 3, "x");
            Notifications<int, string, bool>.Invoke("N.Event", 4, "x", true);
            Assert.Equal(new[] { 1, 2, 3, 4, 0 }, new[] { none, one, two, three, other });

            // Each removal is followed by the matching invoke; unchanged counts show removal takes
            // effect at once.
            Notifications.RemoveListener("N.Event", handler);
            Notifications.Invoke("N.Event");
            Notifications<int, string>.RemoveAllListeners("N.Event");
            Notifications<int, string>.Invoke("N.Event", 3, "x");
            Notifications<int, string, bool>.RemoveAllListeners("N.Event");
            Notifications<int, string, bool>.Invoke("N.Event", 4, "x", true);
            Notifications<int>.RemoveAllListeners("N.Event");
            Notifications<int>.Invoke("N.Event", 2);
            Assert.Equal(new[] { 1, 2, 3, 4 }, new[] { none, one, two, three });
        }

        [Fact]
        public void BlackboardWritesComparesAndClearsItsVariables()
        {
            Blackboard board = new Blackboard();
            List<string> set = new List<string>(), removed = new List<string>();
            Notifications<string, object>.AddListener("blackboard_setvariable", (key, value) => set.Add(key));
            Notifications<string>.AddListener("blackboard_removevariable", key => removed.Add(key));

            // Both = and := assign, and names match regardless of case.
            Assert.True(board.Evaluate("Speed = 5"));
            Assert.True(board.Evaluate("level := 3"));
            Assert.Equal("5", board.GetVariable<string>("speed"));
            Assert.Equal(3, board.GetVariable<int>("LEVEL", true));
            Assert.True(board.Evaluate("speed == 5"));
            Assert.True(board.Evaluate("speed != 6"));
            Assert.True(board.Evaluate("speed > 4") && board.Evaluate("speed < 6"));
            Assert.True(board.Evaluate("speed >= 5") && board.Evaluate("speed <= 5"));
            Assert.False(board.Evaluate("speed < 5"));
            // level == 3 is expected to be false although level reads as 3 with the flag set, and
            // trailing text after the operand also fails.
            Assert.False(board.Evaluate("level == 3"));
            Assert.False(board.Evaluate("speed == 5 now"));

            // After this pass speed, set with =, is gone while level, set with :=, remains.
            board.BlackboardLateUpdate();
            Assert.Null(board.GetVariable<string>("speed"));
            Assert.Equal("3", board.GetVariable<string>("level", true));
            Assert.True(board.RemoveVariable("Level", true));
            Assert.False(board.RemoveVariable("level", true));
            // One set notification per assignment, in order; only the explicit removal sends a
            // remove notification, not the clearing of speed.
            Assert.Equal(new[] { "speed", "level" }, set);
            Assert.Equal(new[] { "level" }, removed);
            // The tables are static, so this listener is dropped to keep it out of later tests.
            Notifications<string, object>.RemoveAllListeners("blackboard_setvariable");
        }

        /// <summary>A task of the test's own, registered with the game's AI manager, that counts what it hears.</summary>
        class ProbeTask : BehaviourTask
        {
            /// <summary>
            /// Static because the tree builds its own instances through the registered factory, so
            /// the test reads the counts here.
            /// </summary>
            public static int Enabled, Disabled, Runs;
            public override void OnEnable() { Enabled++; }
            public override void OnDisable() { Disabled++; }
            public override RunResult Run(Blackboard blackboard) { Runs++; return base.Run(blackboard); }
        }

        /// <summary>
        /// The object stays inactive until the XML and the private _sleepOnStart, set by
        /// reflection, are in place, so the component's start-up callbacks see both.
        /// </summary>
        static BehaviourTree Tree(string xml, bool sleepOnStart = false)
        {
            GameObject npc = new GameObject("Npc");
            npc.SetActive(false);
            BehaviourTree tree = npc.AddComponent<BehaviourTree>();
            tree.textAsset = new TextAsset(xml);
            typeof(BehaviourTree).GetField("_sleepOnStart", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(tree, sleepOnStart);
            npc.SetActive(true);
            return tree;
        }

        [Fact]
        public void ReadmeTreeRunsItsBranchesAgainstTheGameBlackboard()
        {
            StartMainGame();
            int attacks = 0;
            Notifications.AddListener("Attack", () => attacks++);
            // One step is expected to fire Attack through the sequence guarded by mood == angry,
            // log idle, and log the unregistered task as not found.
            Tree("<?xml version=\"1.0\"?><!-- readme tree --><behaviortree><selector name=\"root\"><sequence expression=\"mood == angry\"><event value=\"Attack\" /></sequence>" +
                 "<unknownTask><fail /></unknownTask><message value=\"idle\" /></selector></behaviortree>");
            Game.Blackboard.SetVariable("mood", "angry");
            World.Step(Frame);
            Assert.Equal(1, attacks);
            Assert.Contains("Msg: idle", Log);
            Assert.Contains(Log, line => line.Contains("BehaviourAction 'unknownTask' not found"));

            // A second frame does not fire Attack again although mood is still angry.
            World.Step(Frame);
            Assert.Equal(1, attacks);
            Notifications.RemoveAllListeners("Attack");
        }

        [Fact]
        public void EventSelectorAndSequenceRunARequestedChildOutOfTurn()
        {
            StartMainGame();
            // Named children can be requested out of turn by an On-prefixed notification of their
            // name: OnBT1Blocked for the failing child, OnBT1Second for the second message.
            Tree("<behaviortree><sequence name=\"root\"><eventSelector><fail name=\"BT1Blocked\" /><message name=\"BT1Open\" value=\"open\" /></eventSelector>" +
                 "<eventSequence><message name=\"BT1First\" value=\"first\" /><message name=\"BT1Second\" value=\"second\" /></eventSequence></sequence></behaviortree>");
            World.Step(Frame);
            Assert.Contains("Msg: open", Log);
            Assert.Contains("Msg: first", Log);

            Log.Clear();
            Notifications.Invoke("OnBT1Blocked");
            World.Step(Frame);
            Assert.DoesNotContain("Msg: open", Log);
            Assert.DoesNotContain("Msg: first", Log);

            Log.Clear();
            Notifications.Invoke("OnBT1Second");
            World.Step(Frame);
            Assert.Equal(new[] { "Msg: open", "Msg: second" }, Log.FindAll(line => line.StartsWith("Msg:")));

            // Destroying another tree that uses the same name must not unhook the first tree,
            // which still hears OnBT1Blocked and logs no open.
            Object.Destroy(Tree("<behaviortree><eventSelector name=\"root\"><fail name=\"BT1Blocked\" /></eventSelector></behaviortree>").gameObject);
            World.Step(Frame);
            Log.Clear();
            Notifications.Invoke("OnBT1Blocked");
            World.Step(Frame);
            Assert.DoesNotContain("Msg: open", Log);
        }

        class Drawn : Manager
        {
            public int Draws;
            protected override void ManagerOnGUI() { Draws++; }
        }

        [Fact]
        public void ManagerHooksRunOnlyOnceItIsInitialized()
        {
            Drawn manager = new GameObject("Drawn").AddComponent<Drawn>();
            World.Step(Frame);
            // The GUI hook is not forwarded before Initialize; after it one step counts exactly
            // one draw.
            Assert.Equal(0, manager.Draws);
            manager.Initialize();
            World.Step(Frame);
            Assert.Equal(1, manager.Draws);
        }

        [Fact]
        public void TreeFillsDebugInfoSleepsOnStartAndItsTasksHearEnableAndDisable()
        {
            StartMainGame();
            Game.GetManager<BehaviourTreeManager>().RegisterBehaviourTask("probe", () => new ProbeTask());
            // Zeroed after registration because the counters are static and outlive a single test.
            ProbeTask.Enabled = ProbeTask.Disabled = ProbeTask.Runs = 0;
            // With sleepOnStart the tree starts disabled and the probe does not run in the first
            // frame.
            BehaviourTree tree = Tree("<behaviortree><selector name=\"root\"><probe /></selector></behaviortree>", true);
            World.Step(Frame);
            Assert.False(tree.enabled);
            Assert.Equal(0, ProbeTask.Runs);

            // Reset in finally so a failing assert cannot leave debug mode on for later tests.
            Game.DebugMode = true;
            try
            {
                tree.enabled = true;
                World.Step(Frame);
                Assert.Equal(1, ProbeTask.Enabled);
                Assert.Equal(1, ProbeTask.Runs);
                Assert.Contains("Behaviour: root", tree.DebugInfo.ToString());
                // Disabling reaches the task's OnDisable at once, with no frame step.
                tree.enabled = false;
                Assert.Equal(1, ProbeTask.Disabled);
            }
            finally { Game.DebugMode = false; }
        }

        class Machine : FSMStateManager { }

        class State : FSMState
        {
            readonly List<string> log;
            /// <summary>
            /// Each hook appends its ID and name to the shared log, so the tests read the call
            /// order from it.
            /// </summary>
            public State(int id, List<string> log) { _stateID = id; this.log = log; }
            public override void ActOnInit() { log.Add(ID + " init"); }
            public override void Reason() { log.Add(ID + " reason"); }
            public override void Act() { log.Add(ID + " act"); }
            public override void ActOnEnd() { log.Add(ID + " end"); }
        }

        [Fact]
        public void StateMachineInitsActsReasonsAndTransitionsThroughItsMap()
        {
            List<string> log = new List<string>();
            Machine machine = new GameObject("Fsm").AddComponent<Machine>();
            State first = new State(1, log), second = new State(2, log);
            machine.AddState(first);
            machine.AddState(second);
            // Input 10 takes state 1 to 2; state 2 maps both 20 and 0 back to 1.
            first.AddTransition(10, 2);
            second.AddTransition(20, 1);
            second.AddTransition(0, 1);
            Assert.Empty(log);

            // The first frame only inits state 1; later frames log act before reason.
            World.Step(Frame);
            Assert.Equal(new[] { "1 init" }, log);
            World.Step(Frame);
            Assert.Equal(new[] { "1 init", "1 act", "1 reason" }, log);
            log.Clear();
            // A mapped transition returns true and logs the old state's end before the new state's
            // init.
            Assert.True(machine.PerformTransition(10));
            Assert.Equal(new[] { "1 end", "2 init" }, log);
            Assert.Equal(2, machine.CurrentStateID);

            // From state 2, input 10 has no entry and returns false; input 0 returns false as
            // well.
            Assert.False(machine.PerformTransition(10));
            Assert.False(machine.PerformTransition(0));
            // The OnPerformTransition notification also drives transitions: 20 returns the machine
            // to first.
            Notifications<int>.Invoke("OnPerformTransition", 20);
            Assert.Same(first, machine.CurrentState);
        }
    }
}

/*
 * Tests DialogueContinuityDirector running a DialogueContinuityGraph of "node visited" steps as
 * Yarn chats finish. The helpers share static state and must be called in order: Graph makes a
 * fresh graph and start node and clears last, each Step chains a new step after the previous one
 * (or after the start node's firstNode port) with an action that shows a hidden object, and
 * Director adds a director for the current graph and steps once. Chat starts a chat through
 * DialogueManager and steps so it finishes and the director can react.
 */
using LanraRen.BloodlessGame.Persistence;
using LanraRen.BloodlessGame.Quests;
using LanraRen.Common.Dialogue;
using UnityEngine;
using Xunit;

namespace LanraRen.Tests.Common
{
    public class ContinuityTests : EngineTest
    {
        static DialogueContinuityGraph graph;
        static DialogueContinuityStartNode start;
        static ContinuityStepNodeBase last;

        static void Graph(DialogueContinuityStartNode.Mode mode)
        {
            graph = ScriptableObject.CreateInstance<DialogueContinuityGraph>();
            start = graph.AddNode<DialogueContinuityStartNode>();
            start.mode = mode;
            last = null;
        }

        // A "node visited" step whose continue action shows the target.
        static void Step(string node, GameObject shows)
        {
            var step = graph.AddNode<DialogueContinuityStepNode>();
            step.yarnDialogueId = node;
            (last == null ? start.GetOutputPort("firstNode") : last.GetOutputPort("nextNode")).Connect(step.GetInputPort("previousNode"));
            var action = graph.AddNode<ToggleGameObjectAction>();
            action.target = shows;
            step.GetOutputPort("continueActions").Connect(action.GetInputPort("step"));
            last = step;
        }

        static GameObject Hidden(string name)
        {
            var go = new GameObject(name);
            go.SetActive(false);
            return go;
        }

        // The scene's director, with the game's quest context beside it (a game mode is chosen, as the menu does).
        static void Director(DialogueContinuityDirector.Mode mode = DialogueContinuityDirector.Mode.StartAndRefresh)
        {
            PersistenceManager.Instance.SetGameMode(BloodlessGameMode.Regular);
            var go = Hidden("Continuity");
            go.AddComponent<BloodlessQuestContext>();
            var director = go.AddComponent<DialogueContinuityDirector>();
            director.graph = graph;
            director.mode = mode;
            // Activating only after the graph and mode are set lets the director wake with them.
            go.SetActive(true);
            Engine.Step();
        }

        static void Chat(string node)
        {
            DialogueManager.Instance.StartChat(node);
            Engine.Step();
        }

        [Fact]
        public void C8_VisitedStepTogglesItsObjectAfterTheChat()
        {
            var door = Hidden("Door");
            var lamp = Hidden("Lamp");
            Graph(DialogueContinuityStartNode.Mode.OneByOne);
            Step("yuki_intro", door);
            Step("yuki_outro", lamp);
            Director();
            Assert.False(door.activeSelf);

            Chat("yuki_intro");
            Assert.True(door.activeSelf);

            // The next step's chat runs its own continue actions, not the earlier step's again.
            door.SetActive(false);
            Chat("yuki_outro");
            Assert.True(lamp.activeSelf);
            Assert.False(door.activeSelf);
        }

        [Fact]
        public void OneByOneWaitsForEarlierSteps_LastOneCountsSkipsThem_StartOnlyIgnoresLaterChats()
        {
            GameObject a = Hidden("A"), b = Hidden("B"), c = Hidden("C");
            Graph(DialogueContinuityStartNode.Mode.OneByOne);
            Step("first", a);
            Step("second", b);
            Director();
            Chat("second");
            // In OneByOne mode a later step's chat does not count while an earlier step is not
            // done, so nothing shows yet.
            Assert.False(a.activeSelf || b.activeSelf);
            Chat("first");
            // Once "first" is visited, the already visited "second" is expected to run its action
            // too.
            Assert.True(a.activeSelf && b.activeSelf);

            // A is hidden again so that its reappearance can come only from the new graph.
            a.SetActive(false);
            Graph(DialogueContinuityStartNode.Mode.LastOneCounts);
            Step("third", a);
            Step("second", b);
            Director();
            // "second" was visited earlier in this test, so under LastOneCounts the last step
            // counts and the step before it, never chatted, runs its action when the director
            // starts.
            Assert.True(a.activeSelf);

            Graph(DialogueContinuityStartNode.Mode.OneByOne);
            Step("fourth", c);
            Director(DialogueContinuityDirector.Mode.StartOnly);
            Chat("fourth");
            // StartOnly evaluates the graph only when the director starts, so a chat after that
            // shows nothing.
            Assert.False(c.activeSelf);
        }
    }
}

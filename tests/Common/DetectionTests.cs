/*
 * Tests ObjectInspector, a player object with a trigger circle at the origin, choosing the nearest
 * GenericInteractionInspectable by 2D collider contact and inspecting it. Inspectable builds each
 * target inactive, overwrites its serialized fields from a JSON string, sets its callback trigger
 * and only then activates it, so it wakes with scene-like settings. Run(0.03f) gives physics time
 * to report contacts before Target is checked. The tests cover firing an id trigger through
 * IdTriggerContext on inspect, completion with disabling, overlapping colliders, counted global
 * ignores and completion gated on the blackboard's completed key.
 */
using LanraRen.BakuEngine.Utils;
using LanraRen.Blackboards;
using LanraRen.BloodlessGame;
using LanraRen.Common.IdTriggers;
using LanraRen.Common.ObjectInspection;
using UnityEngine;
using UnityEngine.Events;
using Xunit;

namespace LanraRen.Tests.Common
{
    public class DetectionTests : EngineTest
    {
        static ObjectInspector Inspector()
        {
            var player = new GameObject("Player");
            player.AddComponent<CircleCollider2D>().isTrigger = true;
            return player.AddComponent<ObjectInspector>();
        }

        // A scene object: its fields are set before it wakes, as a scene file holds them.
        static GenericInteractionInspectable Inspectable(string name, float x, ContextCallbackTrigger trigger, string fields = "{}")
        {
            var go = new GameObject(name);
            go.SetActive(false);
            go.transform.position = new Vector3(x, 0, 0);
            go.AddComponent<BoxCollider2D>();
            var inspectable = go.AddComponent<GenericInteractionInspectable>();
            // The default "{}" overwrites nothing, leaving the component's defaults.
            JsonUtility.FromJsonOverwrite(fields, inspectable);
            inspectable.trigger = trigger;
            go.SetActive(true);
            return inspectable;
        }

        static EventIdTrigger IdTrigger(Transform parent, string id, UnityAction fired)
        {
            var go = new GameObject("Trigger " + id);
            go.SetActive(false);
            go.transform.SetParent(parent);
            var trigger = go.AddComponent<EventIdTrigger>();
            trigger.id = id;
            trigger.EventTrigger.AddListener(fired);
            go.SetActive(true);
            return trigger;
        }

        [Fact]
        public void C12_InspectorTargetsInspectable_InspectFiresIdTriggerAndCompletes()
        {
            var inspector = Inspector();
            var onInspect = new InstantUnityEventCallbackTrigger { onTrigger = new UnityEvent() };
            // The JSON asks for completion on every inspect and for the object to be disabled once
            // completed.
            var shrine = Inspectable("Shrine", 0.5f, onInspect, "{\"alwaysCompleteOnInspect\":true,\"disableOnCompleted\":true}");
            var ids = shrine.gameObject.AddComponent<IdTriggerContext>();
            var opened = 0;
            IdTrigger(shrine.transform, "open", () => opened++);
            // Inspecting invokes this UnityEvent, which fires the "open" id through the shrine's
            // IdTriggerContext to the child EventIdTrigger.
            onInspect.onTrigger.AddListener(() => ids.FireTrigger("open"));
            var completed = 0;
            shrine.Completed += () => completed++;

            Run(0.03f);
            Assert.Same(shrine, inspector.Target);
            Assert.True(shrine.IsBeingTargeted && inspector.CanInspect);

            var finished = false;
            inspector.Inspect(() => finished = true);

            // Inspect is expected to finish synchronously: callback run, trigger fired once,
            // completed once and the shrine deactivated.
            Assert.Equal((true, 1, 1, false), (finished, opened, completed, shrine.gameObject.activeSelf));
            Run(0.05f);
            // Once the shrine is inactive its contact ends and the inspector drops it.
            Assert.True(inspector.Target == null && !shrine.IsBeingTargeted);
        }

        [Fact]
        public void ClosestInspectableIsTargeted_AndStackedIgnoresHideIt()
        {
            var inspector = Inspector();
            var near = Inspectable("Near", 0.2f, new ManualCallbackTrigger(() => { }));
            var far = Inspectable("Far", 0.7f, new ManualCallbackTrigger(() => { }));
            Run(0.03f);
            // Near at x 0.2 is closer to the inspector at the origin than Far at 0.7.
            Assert.Same(near, inspector.Target);
            // A second collider of the same object leaving keeps it in touch through the first.
            var second = near.gameObject.AddComponent<BoxCollider2D>();
            Run(0.03f);
            second.enabled = false;
            Engine.Step();
            Assert.Same(near, inspector.Target);

            inspector.AddGlobalIgnore(near);
            // Ignores are counted: two adds need two removes before Near can be targeted again, as
            // the asserts below check.
            inspector.AddGlobalIgnore(near);
            Engine.Step();
            Assert.Same(far, inspector.Target);
            inspector.RemoveGlobalIgnore(near);
            Engine.Step();
            Assert.Same(far, inspector.Target);
            inspector.RemoveGlobalIgnore(near);
            Engine.Step();
            Assert.Same(near, inspector.Target);
        }

        [Fact]
        public void CompletionNeedsCompletedOnTheBlackboardAndHappensOnce()
        {
            var inspector = Inspector();
            var markDone = false;
            // The trigger is set later because its callback needs the BlackboardComponent, which
            // can only be added once the object exists.
            var chest = Inspectable("Chest", 0f, null);
            var board = chest.gameObject.AddComponent<BlackboardComponent>();
            chest.trigger = new ManualCallbackTrigger(() => { if (markDone) board["completed"] = true; });
            var completed = 0;
            chest.Completed += () => completed++;
            Run(0.03f);

            inspector.Inspect(() => { });
            // Without completed on the board, inspecting does not complete.
            Assert.Equal(0, completed);
            markDone = true;
            inspector.Inspect(() => { });
            inspector.Inspect(() => { });
            // Inspecting again after completion does not raise Completed a second time.
            Assert.Equal(1, completed);
        }
    }
}

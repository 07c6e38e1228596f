/*
 * Tests the blackboard system: a FlagVariable driving OnConditionSetActive, its value surviving a
 * persistence save and load, ephemeral values rolling back on progress loss, and BlackboardManager
 * resolving a key across scopes. Flag builds the variable asset by overwriting its serialized _id
 * and scope fields from JSON, with the scope enum written as its integer.
 */
using LanraRen.Blackboards;
using UnityEngine;
using Xunit;
using static LanraRen.Tests.Game.GameRig;

namespace LanraRen.Tests.Common
{
    public class BlackboardTests : EngineTest
    {
        static FlagVariable Flag(string id, BlackboardScope scope)
        {
            var flag = ScriptableObject.CreateInstance<FlagVariable>();
            JsonUtility.FromJsonOverwrite($"{{\"_id\":\"{id}\",\"scope\":{(int)scope}}}", flag);
            return flag;
        }

        [Fact]
        public void C2_GameFlagActivatesTarget_SaveLoadRestoresIt_ProgressLossResetsEphemeral()
        {
            var flag = Flag("door-open", BlackboardScope.Game);
            var door = new GameObject("Door");
            door.SetActive(false);
            var listener = new GameObject("Listener").AddComponent<OnConditionSetActive>();
            listener.toggleTarget = OnConditionSetActive.Target.Custom;
            listener.targets = new[] { door };
            listener.simpleCondition = new Condition { targetVariable = flag, check = new FlagVariable.Check() };
            // One step lets the listener wake and apply the current condition; the flag starts
            // down, so the door stays hidden.
            Engine.Step();
            Assert.False(door.activeSelf);

            flag.Raise();
            Assert.True(door.activeSelf);

            EnterSlot(0, true);
            State.PerformPersistenceSave();
            // Resetting after the save hides the door again, so only the load can bring the flag
            // back up.
            flag.Reset();
            Assert.False(door.activeSelf);
            State.PerformLoad();
            Assert.True(flag.IsUp);

            var blackboards = BlackboardManager.Instance;
            var talked = Flag("talked", BlackboardScope.Ephemeral);
            talked.Raise();
            blackboards.OnProgressSaved();
            talked.Raise();
            blackboards.OnProgressLost();
            // The second raise came after OnProgressSaved, so OnProgressLost is expected to put
            // back the value held at that save, 1.
            Assert.Equal(1, (int)talked.RawValue);
        }

        [Fact]
        public void ScopesShadowUpward_SceneValuesDieWithTheScene()
        {
            var blackboards = BlackboardManager.Instance;
            blackboards.SetValue("hp", 5, BlackboardScope.Game);
            blackboards.SetValue("hp", 1, BlackboardScope.Scene);

            Assert.Equal(1, blackboards.GetValue<int>("hp"));
            // Searching from the Ephemeral scope upward is expected to skip the Scene value and
            // find the Game one.
            Assert.Equal(5, blackboards.GetValueOnThisScopeOrBigger<int>("hp", BlackboardScope.Ephemeral));
            Assert.Equal(7, blackboards.GetValueOrCreateDefault("lives", BlackboardScope.Ephemeral, 7));
            Assert.Equal(7, blackboards.GetValue<int>("lives", BlackboardScope.Ephemeral));

            UnityEngine.SceneManagement.SceneManager.LoadScene("Next");
            Engine.Step();
            // Loading another scene drops Scene-scoped values, so the Game value shows again.
            Assert.Equal(5, blackboards.GetValue<int>("hp"));
        }
    }
}

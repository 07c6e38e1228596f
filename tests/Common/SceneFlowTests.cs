/*
 * Checks respawning through the scene manager. Respawn loads the saved scene at its saved
 * checkpoint, or reloads the active scene when none is saved. Ephemeral flags are cleared unless a
 * checkpoint has committed them. Scene content comes from builders registered under a scene name,
 * which place checkpoints made by Checkpoint. Each fact runs 0.1 s after Respawn before reading
 * the loaded scene.
 */
using LanraRen.Blackboards;
using LanraRen.BloodlessGame;
using LanraRen.Common.Ids;
using LanraRen.GameStructure;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace LanraRen.Tests.Common
{
    public class SceneFlowTests : EngineTest
    {
        static FlagVariable EphemeralFlag(string id)
        {
            var flag = ScriptableObject.CreateInstance<FlagVariable>();
            JsonUtility.FromJsonOverwrite($"{{\"_id\":\"{id}\",\"scope\":{(int)BlackboardScope.Ephemeral}}}", flag);
            return flag;
        }

        // What the scene file holds: a checkpoint with its id, saving no persistence slot.
        static void Checkpoint(string id)
        {
            var go = new GameObject("Checkpoint " + id);
            // The object stays inactive while the id and settings are written, then activates with
            // them in place.
            go.SetActive(false);
            go.AddComponent<GuidObject>().objID = id;
            JsonUtility.FromJsonOverwrite("{\"persistenceSave\":false}", go.AddComponent<ManualCheckpoint>());
            go.SetActive(true);
        }

        [Fact]
        public void C4_RespawnLoadsSavedSceneAtCheckpoint()
        {
            SceneManager.SceneBuilders["C4Town"] = _ => { Checkpoint("cp1"); Checkpoint("cp2"); };
            var scenes = MonoSceneManager.Instance;
            var talked = EphemeralFlag("talked");
            talked.Raise();
            bool willRespawn = false, loaded = false;
            scenes.WillRespawn += () => willRespawn = true;

            scenes.SetSavedScene("C4Town", "cp1");
            // WillRespawn fires and the ephemeral flag clears before the load has run.
            scenes.Respawn(() => loaded = true);
            Assert.True(willRespawn);
            Assert.False(talked.IsUp);
            Run(0.1f);

            Assert.True(loaded);
            Assert.Equal("C4Town", SceneManager.GetActiveScene().name);
            Assert.Equal("cp1", scenes.CheckpointInstance.Id);
            var cp2 = (ManualCheckpoint)Object.FindObjectsOfType<ManualCheckpoint>()[1];
            // Saving the second checkpoint found makes it the current checkpoint instance.
            cp2.Save();
            Assert.Same(cp2, scenes.CheckpointInstance);
        }

        [Fact]
        public void WithoutCheckpointRespawnReloadsActiveScene_TouchedCheckpointCommitsProgress()
        {
            SceneManager.SceneBuilders["C4Cave"] = _ => Checkpoint("cave");
            var scenes = MonoSceneManager.Instance;
            scenes.SkipToScene("C4Cave");
            Run(0.1f);
            var talked = EphemeralFlag("talked");
            talked.Raise();
            // With no checkpoint saved, the active scene reloads, no checkpoint instance exists,
            // and the raised flag clears.
            scenes.Respawn();
            Run(0.1f);
            Assert.Equal("C4Cave", SceneManager.GetActiveScene().name);
            Assert.Null(scenes.CheckpointInstance);
            Assert.False(talked.IsUp);

            talked.Raise();
            // Saving the checkpoint commits the flag, and after respawn it reads back the
            // committed raw value of 1.
            Object.FindObjectOfType<ManualCheckpoint>().Save();
            talked.Raise();
            scenes.Respawn();
            Run(0.1f);

            Assert.Equal(1, (int)talked.RawValue);
            Assert.Equal("cave", scenes.CheckpointInstance.Id);
            // The cast to UnityEngine.Object makes == use Unity's destroyed-object check, so the
            // instance must be a live object in the reloaded scene.
            Assert.False(scenes.CheckpointInstance as Object == null);
        }
    }
}

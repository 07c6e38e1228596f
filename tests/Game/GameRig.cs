using LanraRen.Basics;
using LanraRen.BloodlessGame;
using LanraRen.BloodlessGame.Persistence;
using LanraRen.Common.Ids;
using LanraRen.GameStructure;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;

namespace LanraRen.Tests.Game
{
    /// <summary>What the game's scenes and menu hand on to these jobs, built from the project's own classes and assets.</summary>
    static class GameRig
    {
        public static PersistenceManager Persistence => MonoSingleton<PersistenceManager>.Instance;
        public static BloodlessGameStateManager State => BloodlessGameStateManager.Instance;

        /// <summary>What the menu does once a slot is picked: mode, slot, then the game state comes up.</summary>
        public static void EnterSlot(int slot, bool create, BloodlessGameMode mode = BloodlessGameMode.Regular)
        {
            Engine.Boot(typeof(BloodlessGameStateManager).Assembly);
            Persistence.SetGameMode(mode);
            if (create) Persistence.CreateNewSaveSlot(slot, BloodlessDifficultySetting.Normal);
            Persistence.SetActiveSaveSlotIndex(slot);
            _ = State;
            Engine.Step();
        }

        /// <summary>A gameplay scene as its file holds it: the scene root and the player prefab; the Yarn commands registered.</summary>
        public static PlayerCharacter IngameScene()
        {
            Engine.Boot(typeof(BloodlessGameStateManager).Assembly);
            var player = BuildIngameScene();
            Engine.Step();
            Engine.Step();
            return player;
        }

        /// <summary>What the file of a gameplay scene holds, for SceneManager.SceneBuilders.</summary>
        public static PlayerCharacter BuildIngameScene()
        {
            var root = new GameObject("Scene");
            root.SetActive(false);
            root.AddComponent<SceneStarter>();
            root.AddComponent<IngameScene>();
            root.SetActive(true);
            new GameObject("EventSystem").AddComponent<EventSystem>();
            return Object.Instantiate(Resources.Load<GameObject>("Player/Player")).GetComponent<PlayerCharacter>();
        }

        public static void Press(string actionPath)
        {
            var action = Resources.Load<InputActionReference>(actionPath).action;
            action.Press();
            Engine.Step();
            action.Release();
            Engine.Step();
        }

        /// <summary>The player reaches a checkpoint of the given scene, which saves the game.</summary>
        public static void TouchCheckpoint(string scene, string id)
        {
            SceneManager.LoadScene(scene);
            Engine.Step();
            var go = new GameObject("Checkpoint");
            go.SetActive(false);
            go.AddComponent<GuidObject>().objID = id;
            var checkpoint = go.AddComponent<Checkpoint>();
            go.SetActive(true);
            checkpoint.Save();
        }
    }
}

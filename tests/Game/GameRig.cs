using System.Collections.Generic;
using Cinemachine;
using LanraRen.Basics;
using LanraRen.Blackboards;
using LanraRen.BloodlessGame;
using LanraRen.BloodlessGame.Audio;
using LanraRen.BloodlessGame.Encounters;
using LanraRen.BloodlessGame.Persistence;
using LanraRen.BloodlessGame.PlayerItems;
using LanraRen.BloodlessGame.Roguelike;
using LanraRen.BloodlessGame.Roguelike.RoomProgression;
using LanraRen.BloodlessGame.UI;
using LanraRen.Common.Dialogue;
using LanraRen.Common.Ids;
using LanraRen.GameStructure;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using Xunit;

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

        /// <summary>What the file of a roguelike combat room holds: a gameplay scene with its camera and pickup display, whose refs name
        /// the encounter (left for the room's modifiers to fill) and the combat music; the fight's starter (0,3), the reward keeper (-3,0)
        /// and the reward's step (-3,5), the portal selector (3,-3), and the room flow joining them.</summary>
        public static void BuildRoguelikeRoom()
        {
            BuildIngameScene();
            new GameObject("Main Camera", typeof(Camera), typeof(CinemachineBrain)) { tag = "MainCamera" };
            new GameObject("PickupDisplay", typeof(SpriteRenderer), typeof(ItemPickupDisplay));
            var encounter = Place<Encounter>("Encounter", new Vector3(6, 0, 0), typeof(GuidObject));
            encounter.GetComponent<GuidObject>().objID = "room-encounter";
            encounter.skipEndingAnimation = true;
            Set(encounter, "awaitOverride", true);
            Set(encounter, "spawnPoints", new[] { new Encounter.SpawnPoint { transform = encounter.transform } });
            var music = Place<ByIdMusicPlayer>("Music", Vector3.zero, typeof(MusicEventEmitter));
            music.emitter = music.GetComponent<MusicEventEmitter>();
            var scene = Object.FindObjectOfType<IngameScene>();
            scene.isRoguelike = true;
            scene.sceneRefSets = new List<ISceneRefSet> { new RoguelikeCombatSceneRefs { Encounter = encounter, CombatMusicPlayer = music } };
            var keeper = Place<GenericInteractionInspectable>("Keeper", new Vector3(-3, 0, 0), typeof(BoxCollider2D), typeof(DialogueCharacter), typeof(BlackboardComponent));
            keeper.GetComponent<DialogueCharacter>().Id = "keeper";
            var selector = Place<RoguelikePortalSelector>("Portals", new Vector3(3, -3, 0));
            (selector.positions, selector.portalPrefab) = (new[] { selector.transform }, Resources.Load<RoguelikePortal>("Roguelike/Portal"));
            var flow = Place<RoguelikeRoomFlow>("RoomFlow", Vector3.zero);
            (flow.encounter, flow.rewardShowTrigger) = (encounter, Step("RewardStep", new Vector3(-3, 5, 0)));
            flow.introSetup = new RoguelikeCombatIntroSetup { preset = Presets(new RoguelikeCombatIntroSetup.Preset()), combatStarterTrigger = Step("CombatStarter", new Vector3(0, 3, 0)) };
            flow.rewardSetup = new RoguelikeRewardSequenceSetup
            {
                presets = Presets(new RoguelikeRewardSequenceSetup.Preset { cutscene = "RewardShown", cutsceneRewardCollected = "RewardTaken", npcInspectable = keeper }),
            };
            foreach (var c in new Component[] { encounter, music, keeper, selector, flow, flow.rewardShowTrigger, flow.introSetup.combatStarterTrigger })
                c.gameObject.SetActive(true);
        }

        /// <summary>A scene object with its components, inactive until its fields are set.</summary>
        static T Place<T>(string name, Vector3 at, params System.Type[] with) where T : Component
        {
            var go = new GameObject(name);
            go.SetActive(false);
            go.transform.position = at;
            foreach (var type in with) go.AddComponent(type);
            return go.AddComponent<T>();
        }

        static PlayerSteppedTrigger Step(string name, Vector3 at)
        {
            var step = Place<PlayerSteppedTrigger>(name, at, typeof(BoxCollider2D));
            step.GetComponent<BoxCollider2D>().isTrigger = true;
            return step;
        }

        static ChallengeDependentPreset<T> Presets<T>(T preset) => new ChallengeDependentPreset<T>
        {
            entries = new List<ChallengeDependentPreset<T>.Entry> { new ChallengeDependentPreset<T>.Entry { startChallengeLevel = -1, preset = preset } },
        };

        /// <summary>Sets a private serialized field, as the scene file does.</summary>
        static void Set(object target, string field, object value) =>
            target.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(target, value);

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
            PlaceCheckpoint(id).Save();
        }

        public static readonly Vector3 CheckpointSpot = new Vector3(4, 2, 0);

        /// <summary>A scene's checkpoint as its file holds it, at CheckpointSpot.</summary>
        public static Checkpoint PlaceCheckpoint(string id)
        {
            var checkpoint = Place<Checkpoint>("Checkpoint", CheckpointSpot, typeof(GuidObject));
            checkpoint.GetComponent<GuidObject>().objID = id;
            checkpoint.gameObject.SetActive(true);
            return checkpoint;
        }

        /// <summary>The scene has started with the player at its checkpoint: the fade is hidden.</summary>
        public static void AssertStartedAtCheckpoint()
        {
            Assert.Equal(CheckpointSpot, Object.FindObjectOfType<PlayerCharacter>().transform.position);
            Assert.True(Object.FindObjectOfType<IngameScene>().SceneStarted);
            Assert.False(FadeOutOverlay.Instance.IsShown);
        }
    }
}

/*
 * Drives encounters in a built scene. A player walking into an encounter's trigger starts its
 * waves, and defeating every spawned enemy ends it and saves its state to the local blackboard. An
 * arena runner starts the active arena fight and records a win or a retry. World and Encounter
 * build the scene pieces, and Arena adds arena progress and a shown fade on top. Each test moves
 * the player or defeats enemies, then checks event order, saved state and respawns.
 */
using System.Collections.Generic;
using System.Linq;
using Cinemachine;
using LanraRen.Blackboards;
using LanraRen.BloodlessGame;
using LanraRen.BloodlessGame.Arena;
using LanraRen.BloodlessGame.UI;
using LanraRen.GameStructure;
using LanraRen.BloodlessGame.EnemyLogic;
using LanraRen.BloodlessGame.Encounters;
using LanraRen.Common.Ids;
using UnityEngine;
using Xunit;

namespace LanraRen.Tests.Enemies
{
    public class EncounterTests : EngineTest
    {
        static PlayerCharacter World()
        {
            Rig.SceneRoot();
            var camera = new GameObject("Main Camera") { tag = "MainCamera" };
            camera.AddComponent<Camera>();
            camera.AddComponent<CinemachineBrain>();
            // The player starts away from the encounters, and the tests move it onto an encounter
            // to trigger it.
            return Rig.Player(new Vector3(-10, 0, 0));
        }

        /// <summary>An encounter as the scene holds it: id, enemy set, one spawn point, its trigger area, and one wave of a squad.</summary>
        static Encounter Encounter(string id, Enemy prefab, int squad)
        {
            // The encounter stays inactive while its fields are set, and it is activated only
            // after the trigger area exists.
            var go = Scene.Inactive("Encounter");
            go.AddComponent<GuidObject>().objID = id;
            var set = ScriptableObject.CreateInstance<EnemySet>();
            set.entries = new[] { new EnemySet.Entry { prefab = prefab, id = "grunt" } };
            var point = Scene.Child("Spawn", go).transform;
            point.localPosition = new Vector3(3, 0, 0);
            // The spawn references are left at their defaults. The set has one entry, and the
            // encounter has one spawn point.
            var wave = new EncounterWave { spawns = new[] { new Spawn { enemyCount = squad, spawnPoint = new SpawnPointReference(), enemy = new EnemyReference() } } };
            var encounter = go.AddComponent<Encounter>()
                .Set("profile", set)
                .Set("spawnPoints", new[] { new Encounter.SpawnPoint { transform = point, id = "a" } })
                .Set("waves", new[] { wave });
            encounter.skipEndingAnimation = true;
            // A 4 × 4 box trigger child carries the EncounterTrigger that the player walks into.
            Scene.Trigger<BoxCollider2D>(Scene.Child("Area", go), new Vector2(4, 4)).gameObject.AddComponent<EncounterTrigger>();
            go.SetActive(true);
            return encounter;
        }

        [Fact]
        public void E6_WaveOfTwoSpawnsFightsAndEndsWhenBothAreDefeated_StateIsSaved()
        {
            var player = World();
            var encounter = Encounter("enc-bridge", Rig.Prefab(Rig.Enemy(Rig.Config(Rig.Stance()), Vector3.zero)), squad: 2);
            var log = new List<string>();
            encounter.Triggered += e => log.Add("triggered");
            encounter.CombatStarted += e => log.Add("combat");
            encounter.WaveStarted += i => log.Add("wave " + i);
            encounter.WaveFinished += i => log.Add("wave done " + i);
            encounter.HasBeenDefeated += e => log.Add("defeated");
            encounter.EndingComplete += e => log.Add("ending");
            Engine.Step();

            player.transform.position = encounter.transform.position;
            Run(0.5f);
            // Stepping onto the encounter fires triggered, combat and the first wave in that
            // order, and the player records it as the active encounter.
            Assert.Equal(new[] { "triggered", "combat", "wave 0" }, log);
            Assert.Same(encounter, player.ActiveEncounter);
            var enemies = encounter.CurrentEnemies.ToArray();
            Assert.Equal(2, enemies.Length);
            Run(1.5f);
            Assert.All(enemies, e => Assert.Equal("EnemyCombatIdleState", e._currentStateDebug));

            enemies[0].Defeat();
            Run(0.2f);
            // With one of the two enemies still standing, no new events are logged.
            Assert.Equal(3, log.Count);
            enemies[1].Defeat();
            Run(0.5f);
            Assert.Equal(new[] { "triggered", "combat", "wave 0", "wave done 0", "defeated", "ending" }, log);
            Assert.Null(player.ActiveEncounter);
            // The state is saved under the encounter's object id in local scope, with one attempt
            // counted for this first, won fight.
            var saved = BlackboardManager.Instance.GetValue<LanraRen.BloodlessGame.Encounters.Encounter.State>("enc-bridge", BlackboardScope.Local);
            Assert.True(saved.wasDefeated);
            Assert.Equal(1, saved.attempts);
        }

        [Fact]
        public void AnotherEncounterWaitsWhileOneRuns_ASavedWinHidesANonRespawningEncounter()
        {
            var player = World();
            var prefab = Rig.Prefab(Rig.Enemy(Rig.Config(Rig.Stance()), Vector3.zero));
            var first = Encounter("enc-a", prefab, squad: 1);
            var second = Encounter("enc-b", prefab, squad: 1);
            second.transform.position = new Vector3(0, 20, 0);
            int secondTriggered = 0;
            second.Triggered += e => secondTriggered++;
            Engine.Step();

            player.transform.position = first.transform.position;
            Run(0.5f);
            player.transform.position = second.transform.position;
            Run(0.5f);
            Assert.Same(first, player.ActiveEncounter);
            // While the first encounter runs, standing in the second's trigger does not trigger
            // it.
            Assert.Equal(0, secondTriggered);

            // A won state is stored before the encounter activates, so it loads as a repeat fight.
            BlackboardManager.Instance.SetValue("enc-c", new LanraRen.BloodlessGame.Encounters.Encounter.State { wasDefeated = true, attempts = 1 }, BlackboardScope.Local);
            var go = Scene.Inactive("Won");
            go.AddComponent<GuidObject>().objID = "enc-c";
            var won = go.AddComponent<LanraRen.BloodlessGame.Encounters.Encounter>().Set("respawnsAfterDefeat", false);
            int repeat = 0;
            won.Get<UnityEngine.Events.UnityEvent>("PreviouslyAttemptedSetup").AddListener(() => repeat++);
            go.SetActive(true);
            Engine.Step();
            Assert.True(won.IsRepeatFight);
            Assert.Equal(1, repeat);
            // Because respawnsAfterDefeat is false, the saved win fires PreviouslyAttemptedSetup
            // once and deactivates the encounter's object.
            Assert.False(go.activeSelf);
        }

        /// <summary>The arena scene as it loads for the active fight: under the transition's fade, an encounter of one enemy and the runner.</summary>
        static (PlayerCharacter player, Encounter encounter, ArenaProgress progress) Arena()
        {
            var player = World();
            var progress = BloodlessGameStateManager.Instance.ArenaProgress;
            progress.OnArenaFightStarted(progress.GetAllFights().Single(f => f.Asset.name == "TrainingFight"));
            // The fade is shown at once with no transition time, as the scene would be when
            // loading under a transition.
            FadeOutOverlay.Instance.FadeShow(timeOverride: 0);
            var encounter = Encounter("enc-arena", Rig.Prefab(Rig.Enemy(Rig.Config(Rig.Stance()), Vector3.zero)), squad: 1);
            new GameObject("Runner").AddComponent<ArenaEncountersRunner>();
            return (player, encounter, progress);
        }

        [Fact]
        public void E7_RunnerStartsTheFight_WinIsRecordedAndRespawnsWithoutLoss()
        {
            var (player, encounter, progress) = Arena();
            var fight = progress.ActiveFight;
            int respawns = 0;
            MonoSceneManager.Instance.WillRespawn += () => respawns++;
            Run(1.5f);
            // Within 1.5 s the runner has started the fight, making this encounter active.
            Assert.Same(encounter, player.ActiveEncounter);

            encounter.CurrentEnemies.Single().Defeat();
            Run(2f);
            Assert.Null(progress.ActiveFight);
            Assert.True(fight.IsCompletedAny());
            // A win clears the active fight, marks it completed, respawns once and leaves no fight
            // marked for retry.
            Assert.Equal(1, respawns);
            Assert.Null(progress.RetryMarkedFight);
        }

        [Fact]
        public void DeathInTheArenaMarksTheFightForRetry_ClosingTheCheckpointPopupRespawns()
        {
            var (player, encounter, progress) = Arena();
            var fight = progress.ActiveFight;
            Run(1.5f);
            player.Health.TakeDamage(99);
            // Damage of 99 and the end of the death animation put the player through death.
            player.OnDeathAnimationOver();
            Run(1f);
            Assert.Null(progress.ActiveFight);
            Assert.Same(fight, progress.RetryMarkedFight);
            Assert.False(fight.IsCompletedAny());

            // Counting starts only after the death, so the one respawn comes from closing the
            // checkpoint popup.
            int respawns = 0;
            MonoSceneManager.Instance.WillRespawn += () => respawns++;
            Object.FindObjectOfType<CheckpointPopup>().Close();
            Run(1f);
            Assert.Equal(1, respawns);
        }
    }
}

/*
 * Runs one combat encounter from trigger to reward. When triggered, it takes the player's
 * active-encounter slot and turns on its camera. It can walk the player to a spot and play start
 * dialogue or a timeline. It then runs enemy waves, either one after another or alongside a boss,
 * and finally plays an ending and reports defeat. Whether the encounter was beaten and how often
 * it was tried are kept in the blackboard under the GuidObject id, loaded in Awake and saved after
 * each change. Wave commands are built in Start unless awaitOverride is set, in which case
 * SetupWithPreset must provide them before TryRun.
 */
using Cinemachine;
using JammerTools.Commands;
using LanraRen.Basics;
using LanraRen.BloodlessGame.EnemyLogic;
using LanraRen.BloodlessGame.PlayerLogic;
using LanraRen.BloodlessGame.Roguelike.Encounters;
using LanraRen.Blackboards;
using LanraRen.Common.Debugging;
using LanraRen.Common.Dialogue;
using LanraRen.Common.Ids;
using LanraRen.GameStructure;
using LanraRen.TimeManipulation;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;
using LanraRen.BloodlessGame.Status;

namespace LanraRen.BloodlessGame.Encounters
{
    /// <summary>
    /// GuidObject supplies the objID used as the blackboard key for this encounter's saved State.
    /// </summary>
    [RequireComponent(typeof(GuidObject))]
    public class Encounter : MonoBehaviour, IWithEnemySet, IWithSpawnPointSet
    {
        [SerializeField] private EnemySet profile;
        [SerializeField] private CinemachineVirtualCamera cam;
        [Serializable]
        public class SpawnPoint
        {
            /// <summary>
            /// The id is what IWithSpawnPointSet.spawnPoints exposes for each entry.
            /// </summary>
            public Transform transform;
            public string id;
            public float spawnRange = 0.5f;
        }
        [SerializeField]
        private SpawnPoint[] spawnPoints;

        /// <summary>
        /// Special encounters that have custom boss enemy code and possibly additioanl dialogue
        /// such as for Ghastrana
        /// </summary>
        [SerializeField] private Enemy boss;
        /// <summary>
        /// When true, Start does not call BuildWaveCommands, so the waves have to come from
        /// SetupWithPreset.
        /// </summary>
        [SerializeField] private bool awaitOverride;

        /// <summary>
        /// Saved per encounter: wasDefeated makes later loads a repeat fight, and attempts counts
        /// triggers including the one in progress.
        /// </summary>
        [Serializable]
        public struct State
        {
            public bool wasDefeated;
            public int attempts;
        }

        [Header("Waves")]
        [SerializeField] private EncounterWave[] waves;
        [SerializeField] private Transform playerTargetSpot;
        [SerializeField] bool hasDialogueAtStart;
        [SerializeField] string dialogueNode;
        [SerializeField] bool hasDialogueAtEnd;
        [SerializeField] string endDialogueNode;

        /// <summary>
        /// Skips RunEnding, which holds both the time modifier and the player animation, but
        /// EndingStartedEvent still fires.
        /// </summary>
        public bool skipEndingAnimation = false;
        [SerializeField] string repeatDialogueNode;
        [SerializeField] bool hasTimelineDialogueAtStart;
        [SerializeField] TimelineDialogue timelineDialogue;
        [SerializeField] TimelineDialogue repeatTimelineDialogue;

        [FormerlySerializedAs("StartedEvent")] [SerializeField] UnityEvent TriggeredEvent;
        [SerializeField] UnityEvent StartedFightingEvent;
        [SerializeField] UnityEvent EndingStartedEvent;
        [FormerlySerializedAs("FinishedEvent")] [SerializeField] UnityEvent FinishedEndAnimation;
        [SerializeField] UnityEvent EndingCompleteEvent;
        [SerializeField] UnityEvent HasBeenDefeatedEvent;
        [SerializeField] UnityEvent CombatFailedEvent;
        [FormerlySerializedAs("RepeatAttemptEvent")] [SerializeField] UnityEvent PreviouslyAttemptedSetup;
        /// <summary>
        /// If false, Start deactivates an encounter already beaten and fires the defeated events
        /// instead of letting it run again.
        /// </summary>
        [SerializeField] bool respawnsAfterDefeat = true;

        /// <summary>
        /// The game object to enable while the ending is playing
        /// </summary>
        [SerializeField] GameObject endingToggle;

        /// <summary>
        /// Set by the first successful TryRun, so the coroutine starts at most once for this
        /// component.
        /// </summary>
        bool hasRun;

        public event Action<Encounter> CombatStarted;
        public event Action<Encounter> Triggered;
        public event Action<Encounter> EndingAnimationFinished;
        public event Action<Encounter> EndingStarted;
        public event Action<Encounter> EndingComplete;
        public event Action<Encounter> Failed;
        public event Action<Encounter> HasBeenDefeated;
        public event Action<int> WaveStarted;
        public event Action<int> WaveFinished;

        State state;

        Transform enemiesGroup;
        public Transform EnemiesGroup => enemiesGroup;
        CinemachineBrain cinemachineBrain;

        /// <summary>
        /// Enemies placed as children in the scene. Awake disables them and BuildWaveCommands gives
        /// them to the wave with index 0.
        /// </summary>
        Enemy[] startingEnemies;

        GuidObject guidObject;
        BlackboardManager blackboardManager;

        EncounterWaveCommand bossWave;
        EncounterWaveCommand[] waveCommands;
        /// <summary>
        /// Re-evaluated on each enumeration: the alive enemies of every started wave that is still
        /// running, including the boss wave in boss fights.
        /// </summary>
        public IEnumerable<Enemy> CurrentEnemies => startedWaves.Where(w => w.IsRunning).SelectMany(w => w.AliveEnemies);
        public Vector3 LastEnemyPos { get; private set; }

        List<EncounterWaveCommand> startedWaves = new List<EncounterWaveCommand>();

        /// <summary>
        /// Indexes the array directly by the reference's id, so an id outside the array throws.
        /// </summary>
        public SpawnPoint GetSpawnPoint(SpawnPointReference spawnRef)
        {
            return spawnPoints[spawnRef.id];
        }

        public SpawnPoint RandomSpawnPoint() => spawnPoints.GetRandomItem();
        public Enemy GetEnemyPrefab(EnemyReference enemyRef) => profile.entries[enemyRef.id].prefab;

        private EncounterPresetAssetBase presetOverride;
        private RoguelikeEnemyTable presetEnemyTable;
        /// <summary>
        /// Rebuilds the wave commands at once, replacing any that Start built. It only affects a
        /// run if called before TryRun.
        /// </summary>
        public void SetupWithPreset(EncounterPresetAssetBase preset, RoguelikeEnemyTable enemyTable)
        {
            presetOverride = preset;
            presetEnemyTable = enemyTable;
            Debug.Log($"Setting up Encounter with preset{preset.name} and enemy set {enemyTable.name}");
            BuildWaveCommands();
        }

        /// <summary>
        /// Returns without effect if the encounter already ran, is disabled, or the player is
        /// already in an encounter. Otherwise it claims player.ActiveEncounter, which the coroutine
        /// clears only after a win with the player alive.
        /// </summary>
        public void TryRun()
        {
            if (hasRun || !isActiveAndEnabled)
                return;

            var player = MonoScene.Current.GetSceneComponent<PlayerCharacter>();
            if (player.ActiveEncounter != null)
                return;
            player.ActiveEncounter = this;

            hasRun = true;
            StartCoroutine(EncounterCoroutine());
        }

        /// <summary>
        /// Groups scene-placed enemies under a new "Enemies" child and disables their Enemy
        /// components until a wave runs them.
        /// </summary>
        void Awake()
        {

            enemiesGroup = new GameObject("Enemies").transform;
            enemiesGroup.transform.parent = transform;
            enemiesGroup.localPosition = Vector3.zero;

            cinemachineBrain = FindObjectOfType<CinemachineBrain>();

            startingEnemies = gameObject.GetComponentsInChildren<Enemy>();

            foreach(var enemy in startingEnemies)
            {
                enemy.enabled = false;
                enemy.transform.parent = enemiesGroup;
            }
            // The encounter camera stays off until EncounterCoroutine turns it on.
            cam?.gameObject?.SetActive(false);

            this.guidObject = GetComponent<GuidObject>();
            blackboardManager = MonoSingleton<BlackboardManager>.Instance;
            TalsaVikDebugging.DoIDAssert(this.guidObject.objID, this);
            // Loads the saved State, creating a default one (not defeated, zero attempts) on the
            // first visit.
            state = blackboardManager.GetValueOrCreateDefault(this.guidObject.objID, BlackboardScope.Local, new State());
            // EncounterReward reads IsRepeatFight to withhold rewards after the first win.
            if(state.wasDefeated)
            {
                IsRepeatFight = true;
            }
        }

        void OnValidate()
        {
            // Runs in the editor when values change and passes all three dialogue node names
            // through DialogueUtils.
            VerifyDialogue();
        }

        void VerifyDialogue()
        {
            dialogueNode = DialogueUtils.VerifyDialogueNodeName(dialogueNode);
            repeatDialogueNode = DialogueUtils.VerifyDialogueNodeName(repeatDialogueNode);
            endDialogueNode = DialogueUtils.VerifyDialogueNodeName(endDialogueNode);
        }

        void Start()
        {
            // Start runs after every Awake, so the State loaded in Awake is already available
            // here.
            if(state.attempts > 0)
            {
                PreviouslyAttemptedSetup.Invoke();
            }

            if(state.wasDefeated && !respawnsAfterDefeat)
            {
                gameObject.SetActive(false);
                HasBeenDefeated?.Invoke(this);
                HasBeenDefeatedEvent?.Invoke();
            }

            if(!awaitOverride)
                BuildWaveCommands();

            // The starting enemies get their encounter reference here, after Awake has reparented
            // them.
            foreach(var e in startingEnemies)
            {
                e.SetEncounter(this);
            }
        }

        EnemySet IWithEnemySet.profile => profile;
        /// <summary>
        /// Returns an empty array rather than null when no spawn points are set.
        /// </summary>
        string[] IWithSpawnPointSet.spawnPoints => spawnPoints?.Select(s => s.id).ToArray() ?? Array.Empty<string>();

        public bool IsRepeatFight { get; private set; }

        IEnumerator EncounterCoroutine() {
            var player = MonoScene.Current.GetSceneComponent<PlayerCharacter>();

            Triggered?.Invoke(this);
            TriggeredEvent?.Invoke();
            cam?.gameObject?.SetActive(true);
            // Counted before the dialogue choice below. On the first trigger attempts becomes 1
            // and dialogueNode is used; on the second it becomes 2 and repeatDialogueNode is used.
            state.attempts++;
            OnStateUpdated();

            // Gives the Cinemachine brain a frame to start blending to the newly enabled camera
            // before IsBlending is polled.
            yield return null;

            if (playerTargetSpot != null) {
                // Player input is blocked while MoveTo walks to the spot. Its callback clears
                // isMoving, and control returns only after the camera blend settles.
                player.AddDisableControlCondition();

                var isMoving = true;
                player.MoveTo(playerTargetSpot.position, _ => isMoving = false);
                yield return new WaitUntil(() => !isMoving);
                yield return new WaitUntil(() => !cinemachineBrain.IsBlending);

                player.RemoveDisableControlCondition();
            } else {
                yield return new WaitUntil(() => !cinemachineBrain.IsBlending);
            }

            if (hasDialogueAtStart)
            {
                var dialogueManager = MonoSingleton<DialogueManager>.Instance;
                yield return RunChat(state.attempts > 1 ? repeatDialogueNode : dialogueNode);               
            }
            if(hasTimelineDialogueAtStart)
            {
                // A missing timeline for the chosen attempt is skipped rather than waited on.
                var timeline = state.attempts > 1 ? repeatTimelineDialogue : timelineDialogue;
                if(timeline != null)
                {
                    bool cutsceneOver = false;
                    timeline.Play(() => { cutsceneOver = true; });
                    yield return new WaitUntil(() => cutsceneOver == true);
                }
            }

            StartedFightingEvent?.Invoke();
            CombatStarted?.Invoke(this);

            // A boss switches to hit-driven waves; without one, the waves run strictly in
            // sequence.
            if(boss == null)
            {
                yield return RunWavesOneByOne();
            }
            else
            {
                yield return RunByBoss();
            }

            EndingStartedEvent?.Invoke();
            if (!skipEndingAnimation)
            {
                yield return RunEnding();
            }

            // The victory steps run only if the player is still alive once the fight and ending
            // are over.
            if (player.IsAlive) {
                cam?.gameObject?.SetActive(false);
                // Only the first win writes wasDefeated, which avoids a redundant blackboard write
                // on repeat wins.
                if (!state.wasDefeated) {
                    state.wasDefeated = true;
                    OnStateUpdated();
                }
                player.ActiveEncounter = null;
                PlayerUpgrades.Instance.ResetLoseStreak();
                EndingAnimationFinished?.Invoke(this);
                FinishedEndAnimation?.Invoke();
                HasBeenDefeated?.Invoke(this);
                HasBeenDefeatedEvent?.Invoke();

                // The end dialogue and completion events wait for the end of the frame and then
                // until the player has control again.
                yield return new WaitForEndOfFrame();
                yield return new WaitUntil(() => player.HasControl);

                if(hasDialogueAtEnd)
                {
                    yield return RunChat(endDialogueNode);
                }

                Debug.Log("Triggered Encounter Ending");
                EndingCompleteEvent?.Invoke();
                EndingComplete?.Invoke(this);
            }
        }

        /// <summary>
        /// A null or empty node yields at once with no dialogue. For example, a repeat fight with
        /// no repeatDialogueNode shows nothing.
        /// </summary>
        IEnumerator RunChat(string node)
        {
            var dialogueManager = MonoSingleton<DialogueManager>.Instance;
            if (!string.IsNullOrEmpty(node)) 
            {
                dialogueManager.StartChat(node);
                yield return new WaitUntil(() => !dialogueManager.IsDialogueRunning);
            }
        }

        /// <summary>
        /// Has two waits, each of which also ends if the player dies. The first is a named
        /// time-modifier preset whose callback clears wait. The second is a one-shot player
        /// animation, during which input is blocked and endingToggle is shown. endingToggle must be
        /// assigned whenever this runs.
        /// </summary>
        IEnumerator RunEnding() {
            bool wait = true;
            var player = MonoSingleton<MonoSceneManager>.Instance.GetSceneComponent<PlayerCharacter>();

            EndingStarted?.Invoke(this);
            MonoSingleton<TimeManipulationController>.Instance.AddModifierByPreset("encounter-ending", () => wait = false);
            yield return new WaitUntil(() => !wait || !player.IsAlive);

            if (player.IsAlive) {
                wait = true;
                endingToggle.gameObject.SetActive(true);

                player.AddDisableControlCondition();
                player.body.dialogueAnimator.Play("encounter-ending", looped: false, onComplete: () => wait = false);
                yield return new WaitUntil(() => !wait || !player.IsAlive);
                endingToggle.gameObject.SetActive(false);

                player.RemoveDisableControlCondition();
            }
        }

        /// <summary>
        /// Starts the boss wave, then releases one wave per boss hit. For example, with three
        /// waves, wave 0 starts immediately, wave 1 after the first hit and wave 2 after the
        /// second. Once the boss is defeated, the remaining waves are skipped. The fight ends when
        /// the boss wave finishes, and then Disband is called on every wave command, including any
        /// that never ran.
        /// </summary>
        IEnumerator RunByBoss()
        {
            bossWave = new EncounterWaveCommand(new EncounterWave(), this, default, boss);
            bossWave.Finished += OnWaveCommandFinished;
            OnRunWaveCommand(bossWave);
            bossWave.Run();
            int hits = 0;
            if (waveCommands.Any())
            {
                foreach (var command in waveCommands)
                {
                    if(boss.WasDefeated)
                        continue;
                    command.Finished += OnWaveCommandFinished;
                    command.Run();
                    OnRunWaveCommand(command);
                    // hits is the number of waves already released, so each wait needs one more
                    // hit than the last.
                    yield return new WaitUntil(() => boss.HitsTaken > hits || boss.WasDefeated);
                    hits++;
                }
            }

            yield return new WaitUntil(() => bossWave.HasFinished);
            foreach (var command in waveCommands)
            {
                command.Disband();
            }
        }

        void OnWaveCommandFinished(Command c)
        {
            // Only commands carrying an index raise WaveFinished.
            var wc = c as EncounterWaveCommand;
            if(wc.index.HasValue)
                WaveFinished?.Invoke(wc.index.Value);
        }

        void OnRunWaveCommand(EncounterWaveCommand command)
        {
            startedWaves.Add(command);
            if (command.index.HasValue)
                WaveStarted?.Invoke(command.index.Value);
        }

        /// <summary>
        /// Each wave must finish before the next starts. Finished is subscribed before Run, so a
        /// wave that finishes immediately is still reported.
        /// </summary>
        IEnumerator RunWavesOneByOne()
        {
            if (waveCommands.Any())
            {
                foreach (var command in waveCommands)
                {
                    command.Finished += OnWaveCommandFinished;
                    command.Run();
                    OnRunWaveCommand(command);
                    yield return new WaitUntil(() => command.HasFinished);
                }
            }
        }

        /// <summary>
        /// Uses the preset's waves when a preset is set, otherwise the inspector waves, and gives
        /// an empty command array when there are none. The first wave gets index 0 and the
        /// scene-placed starting enemies; the later waves get indices from 1 and no enemies. For
        /// example, three waves give commands 0, 1 and 2, with the starting enemies only in 0.
        /// </summary>
        void BuildWaveCommands()
        {
            var waves = presetOverride == null ? this.waves : presetOverride.GetWaves(presetEnemyTable);
            if (!waves.Any())
            {
                this.waveCommands = Array.Empty<EncounterWaveCommand>();
                return;
            }
            var first = new EncounterWaveCommand(waves.Take(1).FirstOrDefault(), this, 0, startingEnemies);
            this.waveCommands = waves.Skip(1).Select((w, i) => new EncounterWaveCommand(w, this, i + 1, Array.Empty<Enemy>())).Prepend(first).ToArray();
        }

        void OnStateUpdated() {
            // Saved progress lasts only as long as the blackboard scope does.
            blackboardManager.SetValue(this.guidObject.objID, state, BlackboardScope.Local);
        }

        /// <summary>
        /// Saves a fresh State so later loads treat the encounter as untried. IsRepeatFight and
        /// hasRun on this instance are left as they are.
        /// </summary>
        public void CleanupState()
        {
            state = new State();
            OnStateUpdated();
        }

        public void OnEnemyDefeated(Enemy e)
        {
            // The last defeated enemy's position is kept for EncounterReward's LastEnemyPosition
            // drop mode.
            LastEnemyPos = e.transform.position;
        }

        public void OnPlayerDead(PlayerController player)
        {
            // Broadcasts the failure through both the C# event and the UnityEvent without changing
            // the saved State.
            Failed?.Invoke(this);
            CombatFailedEvent?.Invoke();
        }
    }
}

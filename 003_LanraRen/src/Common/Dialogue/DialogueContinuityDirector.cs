/*
 * Keeps scene objects in step with dialogue and quest progress by re-evaluating every continuity
 * path built from the attached graph. Start caches the dialogue manager and the quest runner from
 * the required `QuestContextBase`. In StartAndRefresh mode it also subscribes to chat endings and
 * to refresh events of every quest referenced by graph nodes. It then builds the paths and
 * refreshes them once. OnDestroy removes those subscriptions again.
 */
using System.Linq;
using JammerTools.Common;
using LanraRen.Basics;
using LanraRen.Common.Dialogue;
using LanraRen.Common.Quests;
using LanraRen.Common.Utils;
using LanraRen.Common.Xnode;
using UnityEngine;
using XNode;
using Debug = UnityEngine.Debug;

namespace LanraRen.Common.Dialogue {
    [RequireComponent(typeof(QuestContextBase))]
    public class DialogueContinuityDirector : SceneGraph<DialogueContinuityGraph> {

        public enum Mode
        {
            StartOnly,
            StartAndRefresh,
        }

        public Mode mode = Mode.StartAndRefresh;
        
        bool      initialized;
        DialogueManager      dialogueManager;
        ContinuityPath[] paths;

        public QuestRunner questRunner;

        void OnValidate()
        {
        }

        void Start()
        {
            initialized = true;
            dialogueManager = MonoSingleton<DialogueManager>.Instance;
            questRunner = GetComponent<QuestContextBase>().GetQuestRunner();
            if (mode == Mode.StartAndRefresh)
            {
                dialogueManager.ChatFinished += OnRefreshCondition;
                StartTrackingQuests();
            }

            // Paths follow the order returned by GetStepPaths, which sorts start nodes by their
            // vertical position in the graph.
            paths = graph.GetStepPaths().Select(p => new ContinuityPath(this, p.start, p.steps)).ToArray();

            Refresh();
            
            Debug.Log($"Start Called on {GetType().Name} ({gameObject.name})", gameObject);

        }

        private void StartTrackingQuests() {
            // Any node exposing a `QuestAsset` through `ISource` counts. Distinct registers a
            // quest shared by several nodes only once. The query is deferred, so each enumeration
            // re-reads the graph's nodes.
            trackedQuests = graph.nodes.OfType<ISource<QuestAsset>>().Select(q => q.value).Where(q => q != null).Distinct();
            foreach (var q in trackedQuests) {
                questRunner.RegisterRefreshListener(q, OnRefreshCondition);
            }
        }

        private bool refreshLocked;
        private bool refreshTriggered;
        private System.Collections.Generic.IEnumerable<QuestAsset> trackedQuests;

        /// <summary>
        /// A refresh request arriving while paths are being refreshed is only recorded, so Refresh
        /// never re-enters itself mid-loop.
        /// </summary>
        void OnRefreshCondition()
        {
            if(refreshLocked)
            {
                refreshTriggered= true;
                return;
            }
            Refresh();
        }
        
        /// <summary>
        /// If a path's refresh causes another refresh request, for example an action ending a chat,
        /// the flag is set during the loop. One full extra pass then runs afterwards, repeating
        /// until a pass triggers nothing new.
        /// </summary>
        public void Refresh()
        {
            refreshTriggered = false;
            refreshLocked                = true;
            foreach (ContinuityPath path in paths)
            {
                path.Refresh();
            }

            refreshLocked = false;

            if (refreshTriggered)
            {
                Refresh();
            }
        }

        /// <summary>
        /// The `initialized` guard skips unsubscribing when Start never ran, since
        /// `dialogueManager` and `trackedQuests` would still be unset.
        /// </summary>
        void OnDestroy()
        {
            if (mode == Mode.StartAndRefresh && initialized)
            {
                dialogueManager.ChatFinished -= OnRefreshCondition;
                foreach (var q in trackedQuests) {
                    questRunner.DeregisterRefreshListener(q, OnRefreshCondition);
                }
            }
        }
    }
}

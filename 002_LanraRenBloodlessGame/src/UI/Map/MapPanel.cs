/*
 * Builds the map screen on Start in a fixed order. Map nodes, which register themselves during
 * their Awake, are initialized first; then the player pin is placed and the node for the active
 * scene is centered and selected. After that, quest pins are spawned and the selection indicator
 * is moved to the end of its siblings. Pins and node lookups go through the pin board, keyed by
 * spot id. A focus change with GoingDown set reselects the active scene's node, and any other
 * focus change restores the last selected target.
 */
using System.Collections.Generic;
using LanraRen.BloodlessGame.UI.Map.PinBoard;
using LanraRen.BloodlessGame.UI.Map.Nodes;
using LanraRen.Common.UI;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Serialization;

namespace LanraRen.BloodlessGame.UI.Map
{
    public class MapPanel : MonoBehaviour
    {
        public enum Mode { Display, Navigate }

        public Mode mode;

        [FormerlySerializedAs("pin")] public MapPanelSelectionIndicator selectionIndicator;
        public UnityEngine.UI.ScrollRect scrollRect;
        public RectTransform scrollContent;
        public MapPinBoard pinBoard;

        private BloodlessMapProgress mapProgress;

        private FocusTarget focusTarget;
        public MapNode ActiveNode { get; private set; }

        private void Start()
        {
            Initialize();
            SpawnPlayerPin();
            SelectActiveSceneNode();
            SpawnQuestPins();
            MoveIndicatorToTop();
        }

        private void MoveIndicatorToTop()
        {
            // In Unity UI the last sibling draws on top, so the indicator renders above pins
            // spawned earlier.
            selectionIndicator.transform.SetSiblingIndex(selectionIndicator.transform.parent.childCount - 1);
        }

        private readonly List<MapNode> mapNodes = new List<MapNode>();

        public void SelectActiveSceneNode()
        {
            var activeScene = SceneManager.GetActiveScene().name;
            // The indexer throws KeyNotFoundException if no pin spot has the scene name as its id.
            var activeNode = pinBoard[activeScene];
            
            scrollRect.GetComponent<ScrollCenterer>().CenterOnItem(activeNode.Node.GetComponent<RectTransform>(), true);
            activeNode.Node.Select();
        }

        private void SpawnPlayerPin()
        {
            var sceneId = SceneManager.GetActiveScene().name;
            var fastTravelId = mapProgress.SceneAreaId;

            // An area id set by a trigger takes priority; when it is null or empty, the scene name
            // is used as the spot id.
            pinBoard.SpawnPin(string.IsNullOrEmpty(fastTravelId) ? sceneId : fastTravelId, "player");
        }

        public void RegisterNode(MapNode mapNode)
        {
            mapNodes.Add(mapNode);
        }

        public MapNode GetNodeForScene(string sceneId)
        {
            return pinBoard.GetMapNodeFor(sceneId);
        }

        private void Initialize()
        {
            mapProgress = BloodlessGameStateManager.Instance.MapProgress;
            
            foreach (var node in mapNodes)
            {
                node.Init();
            }
            
            focusTarget = GetComponent<FocusTarget>();
            focusTarget.Focused += c =>
            {
                if (c.GoingDown)
                {
                    SelectActiveSceneNode();
                }
                else
                {
                    focusTarget.ReselectLatestTarget();
                }
            };
        }

        private void SpawnQuestPins()
        {
            foreach (var q in mapProgress.ActiveQuestPinIds)
            {
                var style = "quest";
                // Main quests use the quest style, and side quests use a separate start style for
                // their starting pin.
                if (q.isSide)
                    style = (q.isStart ? "side-quest-start" : "side-quest");

                pinBoard.SpawnPin(q.placement, style);
            }
        }
    }
}
